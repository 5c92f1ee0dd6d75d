// Engine stand-in: UnityEngine.YieldInstruction, the base of what a coroutine may wait for.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
