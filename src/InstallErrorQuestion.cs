/*
 * Dialog handler that closes the question window and quits the game on either button.
 */
using UnityEngine;

public class InstallErrorQuestion : IGUIEvent
{
	public InstallErrorQuestion()
	{
	}

	public void ProcessOK() {
		Do();
	}
	
    public void ProcessCancel() {
		Do();
	}
	
	private void Do()
	{
		Control.guiManager.CloseGUI(GUIDef.GUI_QuestionGUI);
		Control.QuitGame();
	}
}
