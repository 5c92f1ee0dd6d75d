using UnityEngine;


/// <summary>
/// Dialog handler that closes the question window and moves the Control instance into its login
/// status whichever button is pressed.
/// </summary>
public class InstallUpdateErrorQuestion : IGUIEvent
{
	private int error;
	private Control control;

	public InstallUpdateErrorQuestion(Control control, int error)
	{
		this.error	= error;
		this.control = control;
	}
	
	private void Do() {
		Control.guiManager.CloseGUI(GUIDef.GUI_QuestionGUI);
		control.IntoLoginStatus();
	}
	
	public void ProcessOK() {
		Do();
	}
	
    public void ProcessCancel() {
		Do();
	}
}
