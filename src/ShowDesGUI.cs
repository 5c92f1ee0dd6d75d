/*
 * Shows a closable dialog with a title and a block of text, used by the settings panel for its
 * notice and about screens. The constructor only stores its arguments; Init builds the layout and
 * resource, and Draw renders through Window while the dialog is shown. Close frees the resource
 * and drops gdata, after which Draw does nothing.
 */
using UnityEngine;

public class ShowDesGUI : IGUI
{
	private GUIResource guiRes	=	null;
	private GuiData gdata;
	
	private	string strTitle;
	private	string strContent;
	private GUIStyle contentStyle = null;
	
	
	public ShowDesGUI(string title,string content,GUIStyle contentStyle=null)
	{
		strContent	=	content;
		strTitle	=	title; 
		this.contentStyle	=	contentStyle;
	}
	public void Init()
	{
		gdata	=	new GuiData();
		gdata.isShow	=	false;
		gdata.id	=	GUIDef.GUI_ShowDesGUI;
		guiRes	=	new GUIResource("ShowDesGUI",true);
		gdata.width	=	guiRes.width;
		gdata.height=	guiRes.height;
		gdata.x	=	guiRes.ox;
		gdata.y	=	guiRes.oy;
		
		// Callers that pass no style get the centred 20-point text style.
		if(contentStyle == null)
		{
			contentStyle	=	CommonText.str20middleStyles[16];
		}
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
		Graphics.DrawTextureWithPixBorder(guiRes.rects[2],guiRes.images[2],60);
		GUI.Label(guiRes.rects[3],strTitle,CommonText.str24middleStyles[16]);
		
		GUI.Label(guiRes.rects[89],strContent,contentStyle);
		if(GUI.Button(guiRes.rects[18],string.Empty,CommonStyle.closeBtnStyle))
		{
			GUIEvent(0);
		}

	}
	public void SetGUIEvent(IGUIEvent events)
	{
	}
	public void GUIEvent(int eventType)
	{
		// Input is accepted only while the dialog has focus and input is active, and only if the
		// guide allows UI events; code 0 is the only one handled.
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
		switch(eventType)
		{
		case 0:
			Control.guiManager.CloseGUI(gdata.id);
			break; 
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
	public 	GuiData GetGUIData()
	{
		return	gdata;	
	}
	public void SetGUIResourceList()
	{
		Control.guiManager.guiResources.Add(guiRes);
	}
}
