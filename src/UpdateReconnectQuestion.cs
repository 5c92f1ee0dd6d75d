/*
 * Both answers to this disconnect question close the question window and quit the game.
 */
using UnityEngine;

public class UpdateReconnectQuestion : IGUIEvent//玩家通过客户端与服务器断开
{
	public UpdateReconnectQuestion()
	{

	}
	public void ProcessOK()
	{
		Control.guiManager.CloseGUI(GUIDef.GUI_QuestionGUI);
		Control.QuitGame();
	}
	public void ProcessCancel()
	{
		Control.guiManager.CloseGUI(GUIDef.GUI_QuestionGUI);
		Control.QuitGame();
	}
}
