// Engine stand-in: Unity's AudioSource: keeps what plays, from when, how loud; plays no sound.
// The play position follows Time.time, so no frame hook is needed.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public float maxDistance = 500f;
		bool bPlaying;
		float fStartTime;	// Time.time at which the clip's position was 0

		float Elapsed { get { return Time.time - fStartTime; } }

		public bool isPlaying
		{
			get { return bPlaying && clip != null && (loop || Elapsed < clip.length); }
		}

		public float time
		{
			get
			{
				if (!isPlaying || clip.length <= 0f) return 0f;
				return loop ? Elapsed % clip.length : Elapsed;
			}
			set { fStartTime = Time.time - value; }
		}

		public void Play() { bPlaying = true; fStartTime = Time.time; }
		public void Stop() { bPlaying = false; }
	}
}
