/// <summary>
/// After its delay, shows the failed-stage result.
/// </summary>
public class FubenFailedTimer : EventTimer
{
	public FubenFailedTimer(float delay, bool once) : base(delay, once)
	{
	}

	protected override void OnTimer()
	{
		ChooseFubenGUI.OpenFailedFubenGUI();
	}
}
