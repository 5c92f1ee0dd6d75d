// Engine stand-in: Unity's AnimationClip: a name, a length and its events; no curves.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		internal List<AnimationEvent> lEvents = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt) { lEvents.Add(evt); }
	}
}
