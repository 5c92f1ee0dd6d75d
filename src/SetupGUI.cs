/*
 * Builds the settings panel: the player ID, music and sound toggles, gift-code redemption, notice
 * and exit buttons, plus contact details and two extra link buttons depending on language and
 * channel. LoadSetupInfo fills the static text fields from a data file, so until it runs the
 * notice, about text and contact labels show empty strings. Init reads the audio flags and device
 * ID from Config. Draw renders through Window each frame while the panel is shown. Every button
 * sends a numeric code to GUIEvent, which checks focus, input and guide state before acting.
 */
using UnityEngine;

public class SetupGUI : IGUI 
{
	private GuiData gData;
	private GUIResource guiRes = null;
	static string strPlayerId;
	static bool isSound;
	private string strExchangeNum;
	/// <summary>
	/// Like isSound, this is static, so it outlives Close and is reloaded from Config on every
	/// Init.
	/// </summary>
	static bool isMuise = true;
	static private string strNotice 			=	string.Empty;
	static private string strStatement		=	string.Empty;
	static string strPhoneNumber		=	string.Empty;
	static string strQQ					=	string.Empty;
	private float fTime					=	2.0f;
	public static void LoadSetupInfo()
	{
		FileIO reader	=	new FileIO("ti_youxi_peizhi.dat",true);
		if(reader.CheckFile())
		{
			try	
			{
				// A short count comes before the records, and each record overwrites the same
				// statics, so when there are several records only the last one's values remain.
				int nCounts = reader.GetShort();
				Debuger.Log("ti_youxi_peizhi count = " + nCounts);
				for(int i=0; i<nCounts; ++i)
				{
					int type =	reader.GetInt();
					strPhoneNumber 	=	reader.GetString();
					strQQ			=	reader.GetString();
					strStatement		=	reader.GetString();
					strNotice 	=	reader.GetString();
					StoreManager.VIP_GIFT				=	reader.GetInt();
					StoreManager.CHAOSHENG_GIFT			=	reader.GetInt();
					ChooseFubenGUI.iGuideScene			=	reader.GetInt();
					ChooseFubenGUI.iDxLBScene			=	reader.GetInt();
					StoreGUI.strShowInfo				=	reader.GetString();
				}
			}
			
			catch(System.Exception ex)
			{
				// A read failure is only logged: fields assigned before it keep their new values
				// and the rest keep their old ones.
				Debuger.Log(ex.ToString());
			}
		}
		// Runs whether or not the file check passed and whether or not reading threw.
		reader.Close();
	}
	public void Init()
	{
		gData =	new GuiData();
		gData.isShow	=	false;
		gData.id	=	GUIDef.GUI_SetupGUI;
		guiRes	=	new GUIResource("SetupGUI",true,-1,-1,false);
		gData.x	=	(int)guiRes.ox;
		gData.y	=	(int)guiRes.oy;
		gData.width	=	guiRes.width;
		gData.height	=	guiRes.height;
		isMuise	=	Config.GetIsMusic();
		isSound	=	Config.GetIsSoundEffect();
		strPlayerId	=	Config.DEVICE_ID;
		strExchangeNum	=	string.Empty;
	}
	public void Open()
	{
		gData.isShow	=	true;
	}
	public void Close()
	{
		gData.isShow	=	false;
		gData 	=	null;
		if(guiRes != null)
		{
			guiRes.Free();
			guiRes	=	null;
		}
	}
	public void Action()
	{
		
	}
	public void Draw()
	{
		if(gData != null && gData.isShow)
		{
			GUI.BeginGroup(new Rect(gData.x,gData.y,gData.width,gData.height));
			Window(gData.id);
			GUI.EndGroup();
		}
	}
	private void Window(int windowId)
	{
		Graphics.DrawTextureWithPixBorder(guiRes.rects[2],guiRes.images[2],60);
		GUI.DrawTexture(guiRes.rects[24],guiRes.images[24]);
		Graphics.DrawTextureWithPixBorder(guiRes.rects[3],guiRes.images[3],10);
		GUI.Label(guiRes.rects[42], S._("我的ID："), CommonText.str16rightStyles[16]);
		GUI.Label(guiRes.rects[10],strPlayerId,CommonText.str16leftStyles[16]);
		//关于 和 更多游戏
		if(Config.language != Config.LANGUAGES[1])
		{
			if(Config.CHANNEL_ID == Config.CHANNEL_DX)
			{
				if(MyGUI.Button(guiRes.rects[4],S._("关于"),CommonStyle.blueSquareBtnStyle))
				{
					GUIEvent(6);
				}
				if(MyGUI.Button(guiRes.rects[33],S._("更多游戏"),CommonStyle.blueSquareBtnStyle))
				{
					GUIEvent(16);
				}
			}
			GUI.Label(guiRes.rects[27],S._("客服电话："),CommonText.str16rightStyles[16]);
			GUI.Label(guiRes.rects[28],S._("客服QQ："),CommonText.str16rightStyles[16]);
			GUI.Label(guiRes.rects[29],strPhoneNumber,CommonText.str16leftStyles[16]);
			GUI.Label(guiRes.rects[31],strQQ,CommonText.str16leftStyles[16]);
		}
		GUI.Label(guiRes.rects[7],S._("游戏音乐："),CommonText.str16rightStyles[16]);
		GUI.Label(guiRes.rects[8],S._("游戏音效："),CommonText.str16rightStyles[16]);
		// Image 12 is the box drawn at both rects 12 and 14; image 13 is the check mark, drawn at
		// rects 13 and 15 only while the matching flag is on.
		GUI.DrawTexture(guiRes.rects[12],guiRes.images[12]);
		if(isMuise)
		{
			GUI.DrawTexture(guiRes.rects[13],guiRes.images[13]);
		}
		
		GUI.DrawTexture(guiRes.rects[14],guiRes.images[12]);
		if(isSound)
		{
			GUI.DrawTexture(guiRes.rects[15],guiRes.images[13]);
		}
		
		// These invisible toggle buttons reuse the check-mark rects 13 and 15, so a tap where the
		// mark sits flips the setting whether or not the mark is drawn.
		if(GUI.Button(guiRes.rects[13],string.Empty,GUIStyle.none))
		{
			GUIEvent(1);
		}
		if(GUI.Button(guiRes.rects[15],string.Empty,GUIStyle.none))
		{
			GUIEvent(2);
		}
		
		Graphics.DrawTextureWithPixBorder(guiRes.rects[16],guiRes.images[3],10);
		GUI.Label(guiRes.rects[17],S._("兑换码："),CommonText.str16rightStyles[16]);
		GUI.DrawTexture(guiRes.rects[30], guiRes.images[30]);
		// TextField returns the edited text every frame, and assigning it back is what keeps typed
		// characters.
		strExchangeNum	=	GUI.TextField(guiRes.rects[32],strExchangeNum,CommonText.str16leftStyles[0]);
		if(GUI.Button(guiRes.rects[18],S._("兑   换"),CommonStyle.greenSquareBtnStyle))
		{
			GUIEvent(3);
		}
		if(GUI.Button(guiRes.rects[20],S._("游戏公告"),CommonStyle.bigGreenSquareBtnStyle))
		{
			GUIEvent(4);
		}
		if(GUI.Button(guiRes.rects[22],S._("退出游戏"),CommonStyle.bigGrayBtnStyle))
		{
			GUIEvent(5);
		}
		
		if(GUI.Button(guiRes.rects[76],string.Empty,CommonStyle.closeBtnStyle))
		{
			GUIEvent(0);
		}
		
	}
	public int CurrentClickButton()
	{
		return -1;
	}
	public void DrawHintBox(Rect targetposition,bool showme,HintType type)
	{
	}
	public GuiData GetGUIData()
	{
		return gData;
	}
	public void GUIEvent(int eventType)
	{
		// Stored before the focus and guide checks, so even an event that is ignored updates
		// currentEventType.
		Control.guiManager.currentEventType = eventType;
		if(!gData.isFocus||!Control.inputManager.enabled)
		{
			return;
		}
		if(!Control.myGuideManager.CanTriggerUiEvent(false))
		{
			return;
		}
		// Codes below 101 play the click sound, and every code this panel sends is below that.
		if(eventType<101)
			Control.audioManager.PlaySound("ui/anjian");
		// GUI_TipsInfoGUI is closed on every accepted event before the event is handled.
		Control.guiManager.CloseGUI(GUIDef.GUI_TipsInfoGUI);
		switch(eventType)
		{
		case 0:
			Control.guiManager.CloseGUI(gData.id);
			break;
		case 1:
			// Flips the static flag and saves it through Config; case 2 does the same for sound
			// effects.
			isMuise	=	!isMuise;
			Config.SetIsMusic(isMuise);
			break;
		case 2:
			isSound	=	!isSound;
			Config.SetIsSoundEffect(isSound);
			break;
		case 3:
			// A null or empty code opens a two-second tip instead of sending the network request.
			if(strExchangeNum == null || strExchangeNum == string.Empty)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(2.0f,S._("输入内容不能为空"),false,null));
			}
			else
			{
				Control.netManager.ExchangeGiftCode(strExchangeNum);
			}
			break;
		case 4:
			Control.guiManager.OpenGUI(new ShowDesGUI(S._("游戏公告"),strNotice,CommonText.str20leftStyles[16]));
			break;
		case 5:
			DeviceInterface.ExitSDK();
			break;
		case 6:
			Control.guiManager.OpenGUI(new ShowDesGUI(S._("关于"),strStatement,CommonText.str20leftStyles[16]));
			break;
		case 16:
			DeviceInterface.MoreGames();
			break;
		}
	}
	public void SetFoucs(bool ok)
	{
		gData.isFocus	=	ok;
	}
	public void SetGUIResourceList()
	{
		Control.guiManager.guiResources.Add(guiRes);
	}
	
}
