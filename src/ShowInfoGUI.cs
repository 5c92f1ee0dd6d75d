/*
 * Shows a message dialog centred on the screen with a single confirm button. When a handler has
 * been set through SetGUIEvent, confirm and cancel are passed to it; otherwise the dialog closes
 * itself. Both constructors store only the content string.
 */
using UnityEngine;

public class ShowInfoGUI : IGUI
{
	private GUIResource guiRes	=	null;
	private GuiData gdata;
	private IGUIEvent guiEvent;
	private string strContent;
	public ShowInfoGUI(Texture2D theimg,string content,string title)
	{
		strContent = content;
	}
	public ShowInfoGUI(bool isSuccess,string content,string title)
	{
		strContent	=	content;
	}
	public void Init()
	{
		gdata	=	new GuiData();
		gdata.isShow	=	false;
		gdata.id	=	GUIDef.GUI_ShowInfoGUI;
		guiRes	=	new GUIResource("ShowInfoGUI",true);
		gdata.width	=	guiRes.width;
		gdata.height=	guiRes.height;
		// Centres the panel on the screen: with a screen 1280 wide and a panel 400 wide, x = (1280
		// - 400) / 2 = 440.
		gdata.x	=	(Screen.width - gdata.width)/2f;
		gdata.y	=	(Screen.height - gdata.height)/2f;
	}
	public void Open()
	{
		gdata.isShow	=	true;
	}
	public void Close()
	{
		if(guiRes != null)
		{
			guiRes.Free();
			guiRes	=	null;
		}
		gdata	=	null;
		guiEvent = null;

	}
	public void Action()
	{
	
	}
	public void Draw()
	{
		if(gdata != null && gdata.isShow)
		{
			GUI.BeginGroup(new Rect(gdata.x,gdata.y,gdata.width,gdata.height));
			Window(gdata.id);
			GUI.EndGroup();
		}
	}
	private void Window(int windowID)
	{
		if(gdata == null)
			return;
		Graphics.DrawTextureWithPixBorder(guiRes.rects[2],guiRes.images[2],20);
		if(GUI.Button(guiRes.rects[3],S._("确定"),CommonStyle.greenSquareBtnStyle))
		{
			GUIEvent(2);
			// Returning here skips drawing the label in the frame in which confirm was handled.
			return;
		}
		GUI.Label(guiRes.rects[11],strContent,CommonText.str24middleStyles[16]);
	}
	public void SetGUIEvent(IGUIEvent events)
	{
		guiEvent = events;
	}
	public void GUIEvent(int eventType)
	{
		if(!gdata.isFocus||!Control.inputManager.GetState())
		{
			return;
		}
		if(!Control.myGuideManager.CanTriggerUiEvent(false))
		{
			return;
		}
		if(eventType < 101)
			Control.audioManager.PlaySound("ui/anjian");
		if(eventType == 1)//取消
		{
			// A handler set through SetGUIEvent takes over completely, so closing the dialog is up
			// to it; without one, either button just closes the dialog.
			if(guiEvent != null)
				guiEvent.ProcessCancel();
			else
				Control.guiManager.CloseGUI(gdata.id);
		}
		else if(eventType == 2)//确定
		{
			if(guiEvent != null)
				guiEvent.ProcessOK();
			else
				Control.guiManager.CloseGUI(gdata.id);
		}
	}
	
	
	public void SetFoucs(bool ok)
	{
		gdata.isFocus	=	ok;
	}
	public int CurrentClickButton()
	{
		return 0;
	}
	
	public void DrawHintBox(Rect targetposition,bool showme,HintType type)
	{
	}
	public	GuiData GetGUIData()
	{
		return	gdata;	
	}
	public void SetGUIResourceList()
	{
	}
}
