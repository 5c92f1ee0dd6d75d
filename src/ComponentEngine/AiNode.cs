/*
 * Pairs an ActionBase with the behavior-tree node it belongs to.
 */
namespace ComponentEngine
{
    public sealed class AiNode
    {
        public ActionBase linkAction;
        public BTNode btNode;
    }
}
