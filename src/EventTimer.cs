using UnityEngine;

/// <summary>
/// A delayed action of a stage, run by EventTimerManager. Its time is real time
/// (Time.realtimeSinceStartup), so slow motion does not stretch it. After fDelay seconds OnTimer
/// runs; a timer made with bOnce false then starts again. Stop runs when the manager drops a timer
/// that has not finished.
/// </summary>
public abstract class EventTimer
{
	public float fDelay;
	public bool bOnce;
	private float fStartTime;

	public EventTimer(float delay, bool once)
	{
		fDelay = delay;
		bOnce = once;
		fStartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Returns true when the timer has fired for the last time.
	/// </summary>
	public bool Tick()
	{
		if (Time.realtimeSinceStartup - fStartTime < fDelay)
		{
			return false;
		}
		fStartTime = Time.realtimeSinceStartup;
		OnTimer();
		return bOnce;
	}

	protected abstract void OnTimer();

	public virtual void Stop()
	{
	}
}
