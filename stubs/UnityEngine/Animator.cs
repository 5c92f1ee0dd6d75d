// Engine stand-in: Unity's Animator: keeps the parameters set on it; plays nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		Dictionary<string, bool> dictBools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { dictBools[name] = value; }
	}
}
