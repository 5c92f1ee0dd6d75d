using UnityEngine;

/// <summary>
/// The quit confirmation. GUIManager calls Draw on every GUI event after all windows: the back key
/// (Escape) opens the question, or closes it when it is open. The SDK's exit flow opens it too.
/// OK saves and quits through Control.QuitGame; Cancel closes it.
/// </summary>
public class ExitGameGUI : IGUIEvent
{
	private static ExitGameGUI instance;
	private QuestionGUI question;

	public static ExitGameGUI Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ExitGameGUI();
			}
			return instance;
		}
	}

	public void Draw()
	{
		Event e = Event.current;
		if (e.type != EventType.KeyDown || e.keyCode != KeyCode.Escape)
		{
			return;
		}
		e.Use();
		if (Control.guiManager.IsHasOpenGUI(question))
		{
			ProcessCancel();
		}
		else
		{
			Open();
		}
	}

	public void Open()
	{
		if (Control.guiManager.IsHasOpenGUI(question))
		{
			return;
		}
		question = new QuestionGUI(S._("确定要退出游戏吗？"), this);
		Control.guiManager.OpenGUI(question);
	}

	public void ProcessOK()
	{
		Control.guiManager.CloseGUI(question);
		Control.QuitGame();
	}

	public void ProcessCancel()
	{
		Control.guiManager.CloseGUI(question);
	}
}
