// Engine stand-in: UnityEngine.Time, the clock that Host advances by a fixed step each frame.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = Host.FRAME_TIME;
		public static float deltaTime { get { return Host.bInFixed ? fixedDeltaTime : Host.FRAME_TIME * timeScale; } }
		public static float time { get { return (float)(Host.bInFixed ? Host.dFixedTime : Host.dTime); } }
		public static float realtimeSinceStartup { get { return (float)Host.dRealTime; } }
	}
}
