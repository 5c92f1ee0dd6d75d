// Engine stand-in: UnityEngine.AsyncOperation; the stand-in's loads finish at once.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}
}
