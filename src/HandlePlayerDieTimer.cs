/// <summary>
/// After the local player falls and the delay passes: a tutorial for the death (guide trigger
/// EPlayerDie, parameter the stage id) takes over if one applies; otherwise the revive dialog
/// opens while revives are left, and the stage fails when none are.
/// </summary>
public class HandlePlayerDieTimer : EventTimer
{
	private int iReliveTime;
	private int iMaxReliveTime;

	public HandlePlayerDieTimer(int reliveTime, int maxReliveTime, float delay, bool once) : base(delay, once)
	{
		iReliveTime = reliveTime;
		iMaxReliveTime = maxReliveTime;
	}

	protected override void OnTimer()
	{
		if (Control.myGuideManager.TriggerGuide(MyGuide.ETrigger.EPlayerDie, SceneManager.sceneCore.iBaseId.ToString()))
		{
			return;
		}
		if (iReliveTime < iMaxReliveTime)
		{
			Control.guiManager.OpenGUI(new ReliveGUI());
		}
		else
		{
			Control.sceneManager.DisplayFailedFuben();
		}
	}
}
