/*
 * Plays a timed story screen over a full-screen backdrop. After a 1.5 second delay, Action reveals
 * eleven text images one at a time by growing the height of their clipping groups, and starts a
 * voice clip where a line has one. Draw reads the same groupRect array each frame. Once the last
 * line is done, a 5 second countdown sends the close event, which the close button can also send
 * early; that event hands the scene type and name from SceneManager.sceneCore to
 * DeviceInterface.ToLevel.
 */
using System;
using UnityEngine;

public class StoryGUI : IGUI
{
	private const float WORD_SPEED = 2.5f;
	
	private const float SWORD_SPEED = 1f;
	
	private const float AUTO_CLOSE_TIME = 5f;
	
	private const int SWORD_TEX_COUNT = 3;
	
	private GuiData gdata;
	
	private GUIResource guiRes;
	
	/// <summary>
	/// Clipping groups, one per line; their heights start at 0 and grow in Action, revealing each
	/// line from the top.
	/// </summary>
	private Rect[] groupRect;
	
	/// <summary>
	/// Line image sizes with x and y zeroed, because drawing inside GUI.BeginGroup is relative to
	/// the group's corner.
	/// </summary>
	private Rect[] wordRect;
	
	private string[] wordAudio;
	
	private Texture2D[] wordTex;
	
	/// <summary>
	/// -1 before the first line, 0..10 while revealing, 11 once all are shown.
	/// </summary>
	private int iWordIndex;
	
	private float fWordStart;
	
	public Rect bigCloudRect;
	
	private Rect smallCloudRect;
	
	private Texture2D[] swordTex;
	
	private int iSwordIndex;
	
	private float fSwordInter;
	
	private Material bigClundMaterial;
	
	private Material smallClundMaterial;
	
	private int iCurrSoundIndex = 0;
	
	/// <summary>
	/// Negative until the last line is shown; clamped to 0 when it fires, so the close event is
	/// sent once.
	/// </summary>
	private float fToCloseTime = -1;
	
	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUIDef.GUI_StoryGUI;
		guiRes = new GUIResource("StoryGUI", true, 0, 0, false);
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
		gdata.ForceShowScene = true;
		groupRect = new Rect[11];
		groupRect[0] = guiRes.rects[10];
		groupRect[1] = guiRes.rects[11];
		groupRect[2] = guiRes.rects[12];
		groupRect[3] = guiRes.rects[13];
		groupRect[4] = guiRes.rects[14];
		groupRect[5] = guiRes.rects[15];
		groupRect[6] = guiRes.rects[16];
		groupRect[7] = guiRes.rects[17];
		groupRect[8] = guiRes.rects[18];
		groupRect[9] = guiRes.rects[19];
		groupRect[10] = guiRes.rects[20];
		
		wordRect = new Rect[11];
		wordRect[0] = guiRes.rects[10];
		wordRect[1] = guiRes.rects[11];
		wordRect[2] = guiRes.rects[12];
		wordRect[3] = guiRes.rects[13];
		wordRect[4] = guiRes.rects[14];
		wordRect[5] = guiRes.rects[15];
		wordRect[6] = guiRes.rects[16];
		wordRect[7] = guiRes.rects[17];
		wordRect[8] = guiRes.rects[18];
		wordRect[9] = guiRes.rects[19];
		wordRect[10] = guiRes.rects[20];
		
		wordAudio = new string[11];
		wordAudio[0] = "piantou1";
		wordAudio[1] = string.Empty;
		wordAudio[2] = "piantou2";
		wordAudio[3] = string.Empty;
		wordAudio[4] = string.Empty;
		wordAudio[5] = string.Empty;
		wordAudio[6] = string.Empty;
		wordAudio[7] = string.Empty;
		wordAudio[8] = "piantou3";
		wordAudio[9] = string.Empty;
		wordAudio[10] = string.Empty;
		
		for (int i = 0; i < groupRect.Length; i++)
		{
			groupRect[i].height = 0;
			wordRect[i].x = 0;
			wordRect[i].y = 0;
		}
		
		wordTex = new Texture2D[11];
		wordTex[0] = guiRes.images[10];
		wordTex[1] = guiRes.images[11];
		wordTex[2] = guiRes.images[12];
		wordTex[3] = guiRes.images[13];
		wordTex[4] = guiRes.images[14];
		wordTex[5] = guiRes.images[15];
		wordTex[6] = guiRes.images[16];
		wordTex[7] = guiRes.images[17];
		wordTex[8] = guiRes.images[18];
		wordTex[9] = guiRes.images[19];
		wordTex[10] = guiRes.images[20];
		
		swordTex = new Texture2D[SWORD_TEX_COUNT];
		swordTex[0] = guiRes.images[7];
		swordTex[1] = guiRes.images[8];
		swordTex[2] = guiRes.images[9];
		iSwordIndex = 0;
		
		iWordIndex = -1;
		fWordStart = 1.5f;
		
		bigCloudRect = guiRes.rects[5];
		bigCloudRect.width = Screen.width;
		
		// Both cloud materials share one shader and differ only in their _Speed vector.
		bigClundMaterial = new Material(Shader.Find("TalraLia/UI Effect/Repeat"));
		bigClundMaterial.SetVector("_Speed", new Vector3(0.25f, 0, 1.0f));
		smallClundMaterial = new Material(Shader.Find("TalraLia/UI Effect/Repeat"));
		smallClundMaterial.SetVector("_Speed", new Vector3(-0.1f, 0, 1.0f));
	}
	
	private void Free()
	{
		UnityEngine.Object.Destroy(bigClundMaterial);
		UnityEngine.Object.Destroy(smallClundMaterial);
	}
	
	public void Open()
	{
		gdata.isShow = true;
		Control.sceneManager.SetBgMusic();
	}
	
	public void Close()
	{
		gdata.isShow = false;
		Free();
		gdata = null;
		if(guiRes != null)
		{
			guiRes.Free();
			guiRes = null;
		}
	}
	
	public void Action()
	{
		if(gdata != null && gdata.isShow == true)
		{
			if(fWordStart > 0)
			{
				fWordStart -= Time.deltaTime;
			}
			else if(iWordIndex < wordRect.Length)
			{
				if(iWordIndex == -1)
				{
					WordIndexAdd();
				}
				else
				{
					// Example: if rects[21].height is 40 and the line is 40 tall, it grows 100
					// units per second and is fully shown after 0.4 s.
					groupRect[iWordIndex].height += guiRes.rects[21].height * Time.deltaTime * WORD_SPEED;
					if(groupRect[iWordIndex].height >= wordRect[iWordIndex].height)
					{
						WordIndexAdd();
					}
				}
			}
			
			fSwordInter += Time.deltaTime * SWORD_SPEED;
			// The cast binds before the modulo: 4.7 becomes 4, and 4 % 3 selects frame 1, so
			// frames change once per second.
			iSwordIndex = (int)fSwordInter % SWORD_TEX_COUNT;
			
			if(fToCloseTime > 0)
			{
				fToCloseTime -= Time.deltaTime;
				if(fToCloseTime <= 0)
				{
					fToCloseTime = 0;
					GUIEvent((int)GUIEVENT.CLICK_CLOSE_BUTTON);
				}
			}
		}
	}
	
	private void WordIndexAdd()
	{
		iWordIndex ++;
		
		// Reaching the length means all lines are shown; Action's index check then stops growth,
		// and the close countdown starts.
		if(iWordIndex == wordRect.Length)
		{
			fToCloseTime = AUTO_CLOSE_TIME;
		}
		else
		{
			if(wordAudio[iWordIndex] != string.Empty)
			{
				// Only the newest handle is kept, so closing stops only the latest clip.
				iCurrSoundIndex = Control.audioManager.PlaySound(wordAudio[iWordIndex], 0, 0);
			}
		}
	}
	
	public void Draw()
	{
		if(gdata.isShow == true)
		{
			GUI.BeginGroup(new Rect(0, 0, Screen.width + 10, Screen.height + 10));
			Window(gdata.id);
			GUI.EndGroup();
		}
	}
	
	private void Window(int windowId)
	{
		// Layers paint in call order: backdrop, clouds, player, sword frame, fade overlay, then
		// the text lines and close button on top.
		GUI.DrawTexture(new Rect(0, 0, Screen.width + 10, Screen.height + 10),
			guiRes.images[(int)STORY_TEXTURE.TEX_BG]);
		
		Graphics.DrawTexture(guiRes.rects[4], guiRes.images[(int)STORY_TEXTURE.TEX_CLOUD2], smallClundMaterial);
		Graphics.DrawTexture(guiRes.rects[5], guiRes.images[(int)STORY_TEXTURE.TEX_CLOUD1], bigClundMaterial);
		
		GUI.DrawTexture(guiRes.rects[6], guiRes.images[(int)STORY_TEXTURE.TEX_PLAYER]);
		GUI.DrawTexture(guiRes.rects[7], swordTex[iSwordIndex]);
		GUI.DrawTexture(new Rect(0, 0, Screen.width + 10, Screen.height + 10),
			guiRes.images[(int)STORY_TEXTURE.TEX_FADE]);
		for(int i = 0; i < wordTex.Length; i++)
		{
			GUI.BeginGroup(groupRect[i]);
			GUI.DrawTexture(wordRect[i], wordTex[i]);
			GUI.EndGroup();
		}
		
		if(GUI.Button(guiRes.rects[(int)STORY_REC.REC_CLOSE],string.Empty,CommonStyle.closeBtnStyle))
		{
			GUIEvent((int)GUIEVENT.CLICK_CLOSE_BUTTON);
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
		return gdata;
	}
	
	public void GUIEvent(int eventType)
	{
		// This is recorded before the focus and guide checks, so it is set even for an event that
		// is then ignored.
		Control.guiManager.currentEventType = eventType;
		if(gdata.isFocus == false)
		{
			return ;
		}
		
		if(Control.myGuideManager.CanTriggerUiEvent(false) == false)
		{
			return;
		}
		
		if(eventType < (int)GUIEVENT.CLICK_GOTOWORLDMAP_START_VALUE)
		{
			Control.audioManager.PlaySound("ui/anjian",0f,0f);
		}
		
		switch(eventType)
		{
		case (int)GUIEVENT.CLICK_CLOSE_BUTTON:
			// Closing also starts the game: it sets isHadBeginGame, passes
			// SceneManager.sceneCore's type and name to DeviceInterface.ToLevel and finishes the
			// scene load.
			Control.guiManager.CloseGUI(gdata.id);
			Control.isHadBeginGame = true;
			DeviceInterface.ToLevel((int)SceneManager.sceneCore.eSceneType, SceneManager.sceneCore.strName);
			Control.audioManager.soundVolume = Control.audioManager.soundVolume;
			Control.sceneManager.FinishSceneLoad();
			Control.audioManager.StopSound(iCurrSoundIndex);
			break;
		}
	}
	
	public void SetFoucs(bool ok)
	{
		gdata.isFocus = ok;
	}
	
	public void SetGUIResourceList()
	{
		
	}
}
