// Engine stand-in: Unity's legacy Animation: keeps which clip plays and for how long, and
// fires the clips' events; Step advances it once a frame (called by Host). No pose is computed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		static List<Animation> lAll = new List<Animation>();

		public AnimationClip clip;
		public AnimationCullingType cullingType;
		public AnimationClip[] animations = new AnimationClip[0];	// the clips a prefab brings
		Dictionary<string, AnimationState> dictStates;	// built on first use, so a copy builds its own
		WrapMode eWrapMode;

		public Animation() { lAll.Add(this); }

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (dictStates == null)
				{
					dictStates = new Dictionary<string, AnimationState>();
					foreach (AnimationClip c in animations) AddClip(c, c.name);
					if (clip != null && !dictStates.ContainsKey(clip.name)) AddClip(clip, clip.name);
				}
				return dictStates;
			}
		}

		public WrapMode wrapMode
		{
			get { return eWrapMode; }
			set { eWrapMode = value; foreach (AnimationState s in States.Values) s.wrapMode = value; }
		}

		public AnimationState this[string name]
		{
			get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; }
		}
		public bool isPlaying { get { foreach (AnimationState s in States.Values) if (s.enabled) return true; return false; } }
		public IEnumerator GetEnumerator() { return new List<AnimationState>(States.Values).GetEnumerator(); }

		public void AddClip(AnimationClip c, string name)
		{
			States[name] = new AnimationState { name = name, clip = c, wrapMode = eWrapMode };
		}

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null) return false;
			foreach (AnimationState s in States.Values)
			{
				if (s != state) { s.enabled = false; s.time = 0f; }
			}
			state.enabled = true;
			return true;
		}
		public void CrossFade(string name) { Play(name); }
		public void Stop() { foreach (AnimationState s in States.Values) { s.enabled = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in States.Values) s.time = 0f; }
		// would pose the model at the states' times: there is no pose in the stand-in
		public void Sample() { }

		// every live Animation's frame (Host calls it after Update, before LateUpdate)
		public static void StepAll()
		{
			lAll.RemoveAll(a => !a);
			foreach (Animation a in lAll.ToArray())
				if (a && a.gameObject.activeInHierarchy) a.Step(Time.deltaTime);
		}

		// one frame: advance the playing states, fire the events passed, stop a finished Once
		void Step(float dt)
		{
			if (!enabled || dictStates == null) return;
			foreach (AnimationState s in new List<AnimationState>(dictStates.Values))
			{
				if (!s.enabled) continue;
				float len = s.clip.length, prev = s.time;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip.wrapMode;
				bool loops = mode == WrapMode.Loop || mode == WrapMode.PingPong;
				s.time += dt * s.speed;
				if (!loops && s.time > len) s.time = len;
				if (len > 0f)
				{
					foreach (AnimationEvent e in s.clip.lEvents.ToArray())
					{
						int n = Mathf.FloorToInt((s.time - e.time) / len) - Mathf.FloorToInt((prev - e.time) / len);
						if (!loops && (e.time <= prev || e.time > s.time)) n = 0;
						for (int i = 0; i < n; i++) gameObject.SendMessage(e.functionName, e.intParameter, SendMessageOptions.DontRequireReceiver);
					}
				}
				if (!loops && mode != WrapMode.ClampForever && s.time >= len)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
		}
	}
}
