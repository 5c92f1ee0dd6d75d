using UnityEngine;

/// <summary>
/// Dialog handler for an update prompt: OK closes the window and starts the update, passing whether
/// the client itself is updated, while Cancel goes to login.
/// </summary>
public class UpdateClientResourceQuestion : IGUIEvent
{
	public bool 	  isUpdateClient;
	private Control	  control;

	public UpdateClientResourceQuestion(Control control, bool client)
	{
		isUpdateClient	= client;
		this.control	= control;
	}
	
	public void ProcessOK () {
		Control.guiManager.CloseGUI(GUIDef.GUI_QuestionGUI);
		Control.updateManager.DoUpdate (isUpdateClient, true);
	}
	
	public void ProcessCancel () {
		Control.guiManager.CloseGUI(GUIDef.GUI_QuestionGUI);
		control.IntoLoginStatus();
	}
}
