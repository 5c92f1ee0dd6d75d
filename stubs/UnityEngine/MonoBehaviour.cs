// Engine stand-in: UnityEngine.MonoBehaviour, the base of game scripts; Host calls its messages by name.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool bAwoken, bStarted;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
	}
}
