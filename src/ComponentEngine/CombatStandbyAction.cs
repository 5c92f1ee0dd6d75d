namespace ComponentEngine
{
	/// <summary>
	/// Standing still in combat for iKeepTime frames: attaching it stops the running move.
	/// </summary>
	public class CombatStandbyAction : ActionBase
	{
		public int iKeepTime;

		public void Init(int keep_time)
		{
			iKeepTime = keep_time;
			iExpectedFrameno = iBeginFrameno + (uint)keep_time;
		}
	}
}
