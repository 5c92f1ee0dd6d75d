using UnityEngine;

/// <summary>
/// Slow motion at the end of a fight: from its creation the game runs at SLOW_SCALE, and after
/// the delay (real seconds) normal speed returns; when the stage was finished, the result screen
/// opens.
/// </summary>
public class FubenSlowMotionTimer : EventTimer
{
	public const float SLOW_SCALE = 0.25f;

	private bool bFinish;

	public FubenSlowMotionTimer(bool finish, float delay, bool once) : base(delay, once)
	{
		bFinish = finish;
		SceneManager.isSlowMotion = true;
		SceneManager.fSlowMotionStartTime = Time.time;
		Time.timeScale = SLOW_SCALE;
	}

	protected override void OnTimer()
	{
		Stop();
		if (bFinish)
		{
			ChooseFubenGUI.OnCompleteFubenGUI();
		}
	}

	public override void Stop()
	{
		SceneManager.isSlowMotion = false;
		Time.timeScale = 1.0f;
	}
}
