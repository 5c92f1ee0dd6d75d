/*
 * Action counts down a 1.5 second start delay, then grows one clipping group at a time until it
 * covers its line image, then counts down 5 seconds and sends the close event itself. Draw only
 * reads the group rectangles and sword frame index that Action updates. The close event, sent by
 * the countdown or the close button, closes the screen, marks the game as begun and passes the
 * scene type and name from SceneManager.sceneCore to DeviceInterface.ToLevel.
 */
using System;
using UnityEngine;

/// <summary>
/// English variant of the story screen. It uses the same resource and timing but reveals six lines
/// left to right by width, plays no voice clips, and uses GUI_StoryGUI_EN.
/// </summary>
public class StoryGUI_EN : IGUI
{
	private const float WORD_SPEED = 2.5f;
	
	private const float SWORD_SPEED = 1f;
	
	private const float AUTO_CLOSE_TIME = 5f;
	
	private const int SWORD_TEX_COUNT = 3;
	
	private GuiData gdata;
	
	private GUIResource guiRes;
	
	/// <summary>
	/// Clipping groups whose width starts at 0; the grown width decides how much of each line is
	/// visible.
	/// </summary>
	private Rect[] groupRect;
	
	/// <summary>
	/// Same rectangles with x and y zeroed, since drawing inside a group is relative to its corner.
	/// </summary>
	private Rect[] wordRect;
	
	private Texture2D[] wordTex;
	
	/// <summary>
	/// -1 before the first line, 0..5 while revealing, 6 once all are shown and the countdown runs.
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
	/// Negative until the last line is shown; set to 0 when it fires, so the close event is sent
	/// once.
	/// </summary>
	private float fToCloseTime = -1;
	
	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUIDef.GUI_StoryGUI_EN;
		guiRes = new GUIResource("StoryGUI", true, 0, 0, false);
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
		gdata.ForceShowScene = true;
		groupRect = new Rect[6];
		groupRect[0] = guiRes.rects[10];
		groupRect[1] = guiRes.rects[11];
		groupRect[2] = guiRes.rects[12];
		groupRect[3] = guiRes.rects[13];
		groupRect[4] = guiRes.rects[14];
		groupRect[5] = guiRes.rects[15];
		wordRect = new Rect[6];
		wordRect[0] = guiRes.rects[10];
		wordRect[1] = guiRes.rects[11];
		wordRect[2] = guiRes.rects[12];
		wordRect[3] = guiRes.rects[13];
		wordRect[4] = guiRes.rects[14];
		wordRect[5] = guiRes.rects[15];
		// Zero-width groups draw nothing until Action widens them.
		for (int i = 0; i < groupRect.Length; i++)
		{
			groupRect[i].width = 0;
			wordRect[i].x = 0;
			wordRect[i].y = 0;
		}
		
		wordTex = new Texture2D[6];
		wordTex[0] = guiRes.images[10];
		wordTex[1] = guiRes.images[11];
		wordTex[2] = guiRes.images[12];
		wordTex[3] = guiRes.images[13];
		wordTex[4] = guiRes.images[14];
		wordTex[5] = guiRes.images[15];
		
		swordTex = new Texture2D[SWORD_TEX_COUNT];
		swordTex[0] = guiRes.images[7];
		swordTex[1] = guiRes.images[8];
		swordTex[2] = guiRes.images[9];
		iSwordIndex = 0;
		
		iWordIndex = -1;
		fWordStart = 1.5f;
		
		bigCloudRect = guiRes.rects[5];
		bigCloudRect.width = Screen.width;
		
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
		Control.audioManager.SetSceneMusics(null, null, EMUSIC_PLAY_MODE.EMUSIC_PLAY_RANDOM, 0);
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
					// Widths grow at 2.5 times rects[21].width per second. Example: with
					// rects[21].width 200 and a 300 wide line, growth is 500 per second and the
					// line is complete after 0.6 s.
					groupRect[iWordIndex].width += guiRes.rects[21].width * Time.deltaTime * WORD_SPEED;
					if(groupRect[iWordIndex].width >= wordRect[iWordIndex].width)
					{
						WordIndexAdd();
					}
				}
			}
			
			fSwordInter += Time.deltaTime * SWORD_SPEED;
			// Whole seconds modulo 3 pick the frame: at 7.2 seconds, 7 % 3 selects frame 1.
			iSwordIndex = (int)fSwordInter % SWORD_TEX_COUNT;
			
			if(fToCloseTime > 0)
			{
				// This counts down only once WordIndexAdd has set it to AUTO_CLOSE_TIME.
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
		
		// Only the step past the last line has an effect here; earlier steps just move the index,
		// since no clips are played.
		if(iWordIndex == wordRect.Length)
		{
			fToCloseTime = AUTO_CLOSE_TIME;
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
		GUI.DrawTexture(new Rect(0, 0, Screen.width + 10, Screen.height + 10),
			guiRes.images[(int)STORY_TEXTURE.TEX_BG]);
		
		// Each cloud uses its own material, so the two get the different _Speed values set in
		// Init.
		Graphics.DrawTexture(guiRes.rects[4], guiRes.images[(int)STORY_TEXTURE.TEX_CLOUD2], smallClundMaterial);
		Graphics.DrawTexture(guiRes.rects[5], guiRes.images[(int)STORY_TEXTURE.TEX_CLOUD1], bigClundMaterial);
		
		GUI.DrawTexture(guiRes.rects[6], guiRes.images[(int)STORY_TEXTURE.TEX_PLAYER]);
		GUI.DrawTexture(guiRes.rects[7], swordTex[iSwordIndex]);
		GUI.DrawTexture(new Rect(0, 0, Screen.width + 10, Screen.height + 10),
			guiRes.images[(int)STORY_TEXTURE.TEX_FADE]);
		// Each line draws inside its clipping group, so only the part already widened is visible.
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
		// This is set before the focus and guide checks, so it also records events that are then
		// ignored.
		Control.guiManager.currentEventType = eventType;
		if(gdata.isFocus == false)
		{
			return ;
		}
		
		if(Control.myGuideManager.CanTriggerUiEvent(false) == false)
		{
			return;
		}
		
		// Event values below CLICK_GOTOWORLDMAP_START_VALUE play the click sound.
		if(eventType < (int)GUIEVENT.CLICK_GOTOWORLDMAP_START_VALUE)
		{
			Control.audioManager.PlaySound("ui/anjian",0f,0f);
		}
		
		switch(eventType)
		{
		case (int)GUIEVENT.CLICK_CLOSE_BUTTON:
			// Besides closing, this sets isHadBeginGame, hands SceneManager.sceneCore's type and
			// name to DeviceInterface.ToLevel and finishes the scene load.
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
