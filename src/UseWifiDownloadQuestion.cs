using UnityEngine;

/// <summary>
/// OK closes the question window and starts the update with false as the first flag; Cancel closes
/// it and quits.
/// </summary>
public class UseWifiDownloadQuestion : IGUIEvent
{
	public UseWifiDownloadQuestion()
	{

	}
	public void ProcessOK()
	{
		Control.guiManager.CloseGUI(GUIDef.GUI_QuestionGUI);
		Control.updateManager.DoUpdate(false, true);
	}
	public void ProcessCancel()
	{
		Control.guiManager.CloseGUI(GUIDef.GUI_QuestionGUI);
		Control.QuitGame();
	}
}
