// Engine stand-in: UnityEngine.MonoBehaviour, the base of game scripts; Host calls its messages by name.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool bAwoken, bStarted;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.lInvokes.Add(new Host.Invocation { owner = this, strMethod = methodName, dTime = Host.dTime + time, fRepeat = repeatRate });
		}
	}
}
