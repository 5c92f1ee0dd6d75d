/*
 * PushStack leaves its message list untouched, and PackFrame always returns -1 without reading the
 * scene.
 */
namespace ComponentEngine
{
    public class DomeMessageFrameBase
    {
        public DomeMessageFrameBase()
        {

        }

        public void PushStack(System.Collections.Generic.List<DomeMessageFrameEvent> msgque)
        {
        }

        public int PackFrame(DomeSceneCore scene)
        {
            return -1;
        }
    }
}
