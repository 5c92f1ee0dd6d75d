// Engine stand-in: UnityEngine.Coroutine, a running enumerator (with its nested ones) that Host steps.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object oWait;
		internal double dResume;
		internal int iYieldFrame;
		internal bool bDone;
	}
}
