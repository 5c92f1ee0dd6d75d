/*
 * Shows a list of reward goods in a five-column scrolling grid and reveals them one by one, each
 * with a short frame animation before its icon, count and name appear. The constructor or
 * ResetGoods supplies the goods and an optional present, and the present opens a DigPresentGUI.
 * Goods at or above blue quality get a highlight material, which Action animates and DrawAward
 * uses. Action advances the reveal and the Slide, and DrawAward reads the resulting index to
 * decide how each cell looks. The dig buttons stay gray until every item is revealed; after that
 * they send one-dig or ten-dig events to DigManager.
 */
using System;
using UnityEngine;

public class TenDigAwardGUI : IGUI
{
	/// <summary>
	/// Base animation frames per second; lower-quality items play at twice this rate.
	/// </summary>
	private const float DIG_SPEED = 5.0f;
	
	private const int DIG_TEX_COUNT = 5;
	
	private const int MIN_COUNT = 10;
	
	private const int COUNT_PER_LINE = 5;
	
	private GUIResource guiRes;
	private GuiData gdata;
	
	private Goods tenDigPresent;
	
	/// <summary>
	/// Reward items in display order; digMaterials runs parallel to it, with null entries for items
	/// below blue quality.
	/// </summary>
	private Goods[] digProps;
	private Material[] digMaterials;
	
	private bool finishShow;
	
	/// <summary>
	/// Frame time for the current item; its whole part modulo DIG_TEX_COUNT is the frame shown.
	/// </summary>
	private float fShowInter;
	
	private int iShowTexIndex;
	
	/// <summary>
	/// Item being animated: -1 when there is no list, earlier indices are revealed and later ones
	/// hidden; reaching digProps.Length ends the reveal.
	/// </summary>
	private int iShowDigIndex;
	
	private Slide slide;
	
	/// <summary>
	/// Set each time the reveal moves to a new item; it halves the animation rate and plays the
	/// special sound.
	/// </summary>
	private bool isHighQualityProp;
	
	private Color color;
	
	private Goods currGoods;
	
	public TenDigAwardGUI(Goods[] props, Goods present)
	{
		digProps = props;
		tenDigPresent = present;
		
		if(digProps != null && digProps.Length > 0)
		{
			color = new Color(0.858823538f,0.83137256f,0.02745098f, 1);
			digMaterials = new Material[digProps.Length];
			for(int i = 0; i < digProps.Length; i ++)
			{
				// Lower-quality items keep a null material and are drawn with plain
				// GUI.DrawTexture.
				if(digProps[i].bQuality < (int)QUALITY_TYPE.QUALITY_BLUE)
				{
					continue ;
				}
				digMaterials[i] = new Material(Shader.Find("TalraLia/UI Effect/HighLight"));
				digMaterials[i].SetFloat("_LightWidth", 0.5f);
				digMaterials[i].SetFloat("_LightPower", 1.5f);
				digMaterials[i].SetFloat("_LightAngel", -30.2f);
				digMaterials[i].SetColor("_LightColor", color);
			}
		}
	}
	
	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUIDef.GUI_TenDigAwardGUI;
		guiRes = new GUIResource("TenDigAwardGUI", true, 0, 0, false);
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
		iShowDigIndex = -1;
		// Vertical scroll over the award area; DrawAward sets its MaxLength each frame from the
		// row count.
		slide = new Slide(guiRes.rects[21],Control.inputManager,-1f,SlideType.UpDown,
			1000f);
		Props[] offsetProps = null;
		if(digProps != null)
		{
			for(int i = 0; i < digProps.Length; i ++)
			{
				// LoadIcon(false) here is paired with LoadIcon(true) in Close and ResetGoods for
				// the same items.
				digProps[i].LoadIcon(false);
				digProps[i].HandleGetGoods(ref offsetProps, 1, false);
			}
			// With a null list the index stays -1, so Action never animates.
			iShowDigIndex = 0;
		}
	}
	
	public void Open()
	{
		gdata.isShow = true;
		if(tenDigPresent != null)
		{
			// The present screen opens as a separate GUI on top of this one.
			Control.guiManager.OpenGUI(new DigPresentGUI(tenDigPresent));
		}
	}
	
	public void Close()
	{
		if(guiRes != null)
		{
			guiRes.Free();
			guiRes = null;
		}
		gdata = null;
		if(digProps != null)
		{
			for(int i = 0; i < digProps.Length; i ++)
			{
				digProps[i].LoadIcon(true);
			}
		}
		if(digMaterials != null)
		{
			for(int i = 0; i < digMaterials.Length; i ++)
			{
				if(digMaterials[i] != null)
				{
					UnityEngine.Object.DestroyImmediate(digMaterials[i]);
				}
			}
		}
	}
	
	public void Action()
	{
		// Updates only while focused, so the reveal and scrolling pause whenever this screen lacks
		// focus.
		if(gdata != null && gdata.isFocus == true)
		{
			slide.Update();
			if(finishShow == false && iShowDigIndex != -1)
			{
				// Example: a lower-quality item advances 10 units per second and finishes its 5
				// frames in 0.5 s; a blue or better item takes 1 s.
				fShowInter += Time.deltaTime * (DIG_SPEED * (isHighQualityProp ? 1 : 2));
				iShowTexIndex = (int)fShowInter % DIG_TEX_COUNT;
				// After the last frame the reveal moves to the next item; fShowInter resets only
				// when such an item exists.
				if((int)fShowInter >= DIG_TEX_COUNT)
				{
					iShowDigIndex ++;
					if(iShowDigIndex < digProps.Length)
					{
						fShowInter = 0;
						isHighQualityProp = digProps[iShowDigIndex].bQuality >= (int)QUALITY_TYPE.QUALITY_BLUE;
						if(isHighQualityProp == true)
						{
							Control.audioManager.PlaySound("ui/wabao_huode_gaopin", 0, 0);
						}
					}
					else
					{
						// This stops the animation until ResetGoods clears it, and makes Window
						// draw the working dig buttons.
						finishShow = true;
					}
				}
			}
			if(digMaterials != null)
			{
				for(int i = 0; i < digMaterials.Length; i ++)
				{
					if(digMaterials[i] != null)
					{
						// Every highlight material gets the same time-based _LightPos, so all of
						// them shine in step.
						digMaterials[i].SetFloat("_LightPos", Time.time * 0.5f);
					}
				}
			}
		}
	}
	
	public void Draw()
	{
		if(gdata != null && gdata.isShow == true)
		{
			GUI.BeginGroup(new Rect(gdata.x,gdata.y,gdata.width,gdata.height));
			Window(gdata.id);
			GUI.EndGroup();		
		}
	}
	
	private void Window(int windowID)
	{
		GUI.DrawTexture(guiRes.rects[(int)TENDIG_RECTS.REC_BG],guiRes.images[(int)TENDIG_TEXS.TEX_BG]);
		GUI.DrawTexture(guiRes.rects[(int)TENDIG_RECTS.REC_TITLE],guiRes.images[(int)TENDIG_TEXS.TEX_TITLE]);
		if(GUI.Button(guiRes.rects[(int)TENDIG_RECTS.REC_CLOSE],string.Empty,CommonStyle.closeBtnStyle))
		{
			GUIEvent((int)GUIEVENT.CLICK_CLOSE_BUTTON);
		}
		GUI.DrawTexture(guiRes.rects[(int)TENDIG_RECTS.REC_TITLE_BG],guiRes.images[(int)TENDIG_TEXS.TEX_TITLE_BG]);
		GUI.DrawTexture(guiRes.rects[(int)TENDIG_RECTS.REC_SHORT_LINE],guiRes.images[(int)TENDIG_TEXS.TEX_SHORT_LINE]);
		DrawAward();
		// During the reveal the buttons are drawn gray and their results are ignored, so clicks do
		// nothing.
		if(finishShow == true)
		{
			// While iOneDigTime has reached iFreeOneDigTime, the button shows the money icon and
			// price; below it, the button shows the S._ label and no price.
			if(DigManager.iOneDigTime >= DigManager.iFreeOneDigTime)
			{
				if(GUI.Button(guiRes.rects[(int)TENDIG_RECTS.REC_ONE_DIG],string.Empty,CommonStyle.orangeSquareBtnStyle))
				{
					GUIEvent((int)GUIEVENT.CLICK_ONE_DIG_BUTTON);
				}
				GUI.DrawTexture(guiRes.rects[(int)TENDIG_RECTS.REC_ONE_DIG_SLIVER],guiRes.images[(int)TENDIG_TEXS.TEX_DIG_MONEY]);
				GUI.Label(guiRes.rects[(int)TENDIG_RECTS.REC_ONE_DIG_PRICE],DigManager.iOneDigPrice.ToString(),
					CommonText.str30rightStyles[0]);
			}
			else
			{
				if(GUI.Button(guiRes.rects[(int)TENDIG_RECTS.REC_ONE_DIG],S._("免费"),CommonStyle.orangeSquareBtnStyle))
				{
					GUIEvent((int)GUIEVENT.CLICK_ONE_DIG_BUTTON);
				}
			}
			if(DigManager.iTenDigTime >= DigManager.iFreeTenDigTime)
			{
				if(GUI.Button(guiRes.rects[(int)TENDIG_RECTS.REC_TEN_DIG],string.Empty,CommonStyle.bigGreenSquareBtnStyle))
				{
					GUIEvent((int)GUIEVENT.CLICK_TEN_DIG_BUTTON);
				}
				GUI.DrawTexture(guiRes.rects[(int)TENDIG_RECTS.REC_TEN_DIG_SLIVER],guiRes.images[(int)TENDIG_TEXS.TEX_DIG_MONEY]);
				GUI.Label(guiRes.rects[(int)TENDIG_RECTS.REC_TEN_DIG_PRICE],DigManager.iTenDigPrice.ToString(),
					CommonText.str30rightStyles[0]);
				GUI.DrawTexture(guiRes.rects[(int)TENDIG_RECTS.REC_TEN_SPECIAL],guiRes.images[(int)TENDIG_TEXS.TEX_SPECIAL]);
			}
			else
			{
				if(GUI.Button(guiRes.rects[(int)TENDIG_RECTS.REC_TEN_DIG],S._("免费"),CommonStyle.bigGreenSquareBtnStyle))
				{
					GUIEvent((int)GUIEVENT.CLICK_TEN_DIG_BUTTON);
				}
			}
		}
		else
		{
			GUI.Button(guiRes.rects[(int)TENDIG_RECTS.REC_ONE_DIG],string.Empty,CommonStyle.bigGrayBtnStyle);
			GUI.DrawTexture(guiRes.rects[(int)TENDIG_RECTS.REC_ONE_DIG_SLIVER],guiRes.images[(int)TENDIG_TEXS.TEX_DIG_MONEY]);
			GUI.Label(guiRes.rects[(int)TENDIG_RECTS.REC_ONE_DIG_PRICE],DigManager.iOneDigPrice.ToString(),
				CommonText.str30rightStyles[0]);
			
			GUI.Button(guiRes.rects[(int)TENDIG_RECTS.REC_TEN_DIG],string.Empty,CommonStyle.bigGrayBtnStyle);
			GUI.DrawTexture(guiRes.rects[(int)TENDIG_RECTS.REC_TEN_DIG_SLIVER],guiRes.images[(int)TENDIG_TEXS.TEX_DIG_MONEY]);
			GUI.Label(guiRes.rects[(int)TENDIG_RECTS.REC_TEN_DIG_PRICE],DigManager.iTenDigPrice.ToString(),
				CommonText.str30rightStyles[0]);
			GUI.DrawTexture(guiRes.rects[(int)TENDIG_RECTS.REC_TEN_SPECIAL],guiRes.images[(int)TENDIG_TEXS.TEX_SPECIAL]);
		}
		// These captions draw after the buttons, so they stay on top in every state.
		GUI.Label(guiRes.rects[(int)TENDIG_RECTS.REC_ONE_DIG_STR],S._("挖宝一次"),
			CommonText.str24middleStyles[0]);
		GUI.Label(guiRes.rects[(int)TENDIG_RECTS.REC_TEN_DIG_STR],S._("挖宝十次"),
			CommonText.str24middleStyles[0]);
	}
	
	private void DrawAward()
	{
		// With no items, ten placeholder cells are drawn in the same 5-wide grid.
		if(digProps == null || digProps.Length <= 0)
		{
			GUI.BeginGroup(guiRes.rects[(int)TENDIG_RECTS.REC_AWARD_GROUP]);
			Rect propsRect = new Rect(guiRes.rects[(int)TENDIG_RECTS.REC_UNKNOW_PROPS]);
			for(int i = 0; i < MIN_COUNT; i ++)
			{
				// Example: i = 7 gives column 7 % 5 = 2 and row 7 / 5 = 1, shifted by the current
				// scroll position.
				propsRect.x = i % COUNT_PER_LINE * guiRes.rects[(int)TENDIG_RECTS.REC_HIDE_PROPS_BG].width;
				propsRect.y = i / COUNT_PER_LINE * guiRes.rects[(int)TENDIG_RECTS.REC_HIDE_PROPS_BG].height
					+ slide.CurrSlidePos;
				GUI.DrawTexture(propsRect,guiRes.images[(int)TENDIG_TEXS.TEX_UNKNOW_PROPS]);
			}
			// Two rows of placeholders, matching MIN_COUNT / COUNT_PER_LINE.
			slide.MaxLength = guiRes.rects[(int)TENDIG_RECTS.REC_HIDE_PROPS_BG].height * 2;
			GUI.EndGroup();
			return ;
		}
		// This offset and each cell's column and row offsets are combined by Slide.OffsetRect for
		// every rectangle drawn below.
		Vector2 slidePosOffset = new Vector2(
			-guiRes.rects[(int)TENDIG_RECTS.REC_HIDE_PROPS_BG].x,
			slide.CurrSlidePos - guiRes.rects[(int)TENDIG_RECTS.REC_HIDE_PROPS_BG].y);
		float lineOffset = 0f;
		float lineYOffset = 0f;
		GUI.BeginGroup(guiRes.rects[(int)TENDIG_RECTS.REC_AWARD_GROUP]);
		Rect propsRectNew = guiRes.rects[(int)TENDIG_RECTS.REC_UNKNOW_PROPS];
		for(int i = 0; i < digProps.Length; i ++)
		{
			lineOffset =  i % COUNT_PER_LINE * guiRes.rects[(int)TENDIG_RECTS.REC_HIDE_PROPS_BG].width;
			lineYOffset = i / COUNT_PER_LINE * guiRes.rects[(int)TENDIG_RECTS.REC_HIDE_PROPS_BG].height;
			// Each cell has one of three states, set by its position relative to iShowDigIndex:
			// animating, revealed, or still hidden.
			if(i == iShowDigIndex)
			{
				GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[(int)TENDIG_RECTS.REC_SHOW_PROPS_BG],
					slidePosOffset,lineOffset,lineYOffset),
					CommonTexture2.DigShowTexs[iShowTexIndex]);
			}
			else if(i < iShowDigIndex)
			{
				propsRectNew = Slide.OffsetRect(guiRes.rects[(int)TENDIG_RECTS.REC_UNKNOW_PROPS],
					slidePosOffset,lineOffset,lineYOffset);
				GUI.DrawTexture(propsRectNew,CommonTexture2.PropsColorBGSquare[digProps[i].bQuality]);
				if(digMaterials[i] == null)
				{
					GUI.DrawTexture(propsRectNew,digProps[i].icon);
				}
				else
				{
					Graphics.DrawTexture(propsRectNew,digProps[i].icon,digMaterials[i]);
				}
				GUI.DrawTexture(propsRectNew,guiRes.images[(int)TENDIG_TEXS.TEX_SQUARE]);
				GUI.Label(Slide.OffsetRect(guiRes.rects[(int)TENDIG_RECTS.REC_PROPS_NUM],
					slidePosOffset,lineOffset,lineYOffset),
					digProps[i].NeedCount.ToString(),CommonText.str16middleStyles[0]);
				GUI.Label(Slide.OffsetRect(guiRes.rects[(int)TENDIG_RECTS.REC_PROPS_NAME],
					slidePosOffset,lineOffset,lineYOffset),
					digProps[i].strName,
					CommonText.str16middleStyles[(int)digProps[i].bQuality]);
				// A press counts only when slide.IsClick also holds.
				if(GUI.Button(propsRectNew,string.Empty,GUIStyle.none) &&
					slide.IsClick == true)
				{
					// Stored before the event, so the handler opens the info screen for this item.
					currGoods = digProps[i];
					GUIEvent((int)GUIEVENT.CLICK_PROPS_ICON);
				}
			}
			else
			{
				GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[(int)TENDIG_RECTS.REC_SHOW_PROPS_BG],
					slidePosOffset,lineOffset,lineYOffset),
					guiRes.images[(int)TENDIG_TEXS.TEX_SHOW_PROPS_BG]);
			}
		}
		// This gives ceil(Length / 5) row heights, e.g. 10 items → 2 rows, 11 items → 3 rows.
		slide.MaxLength = (digProps.Length / COUNT_PER_LINE + (digProps.Length % COUNT_PER_LINE > 0 ? 1 : 0))
			* guiRes.rects[(int)TENDIG_RECTS.REC_HIDE_PROPS_BG].height;
		GUI.EndGroup();
	}
	
	public void GUIEvent(int eventType)
	{
		// Events are ignored while the screen is unfocused or when the input manager's GetState
		// returns false.
		if(gdata.isFocus == false || Control.inputManager.GetState() == false)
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
			Control.guiManager.CloseGUI(gdata.id);
			break;
		case (int)GUIEVENT.CLICK_ONE_DIG_BUTTON:
			// A single dig closes this screen, while the ten-dig case leaves it open.
			DigManager.OneDig();
			Control.guiManager.CloseGUI(gdata.id);
			break;
		case (int)GUIEVENT.CLICK_TEN_DIG_BUTTON:
			DigManager.TenDig();
			break;
		case (int)GUIEVENT.CLICK_PROPS_ICON:
			if(currGoods != null)
			{
				Control.guiManager.OpenGUI(new PropsInfoGUI(currGoods.icon,currGoods.strDes,
					currGoods.strName,currGoods.bQuality));
			}
			break;
		}
	}
	
	public void SetFoucs(bool ok)
	{
		gdata.isFocus = ok;
	}
	
	public int CurrentClickButton()
	{
		return 0;
	}
	
	public void DrawHintBox(Rect targetposition,bool showme,HintType type)
	{
	}
	
	public GuiData GetGUIData()
	{
		return gdata;
	}
	
	public void SetGUIResourceList()
	{
	}
	
	/// <summary>
	/// Replaces the shown items and restarts the reveal on the same screen; the old items get
	/// LoadIcon(true) before the new ones are loaded.
	/// </summary>
	public void ResetGoods(Goods[] awards,Goods present)
	{
		if(digProps != null)
		{
			for(int i = 0; i < digProps.Length; i ++)
			{
				digProps[i].LoadIcon(true);
			}
		}
		digProps = awards;
		tenDigPresent = present;
		if(digProps != null)
		{
			Props[] offsetProps = null;
			for(int i = 0; i < digProps.Length; i ++)
			{
				digProps[i].LoadIcon(false);
				digProps[i].HandleGetGoods(ref offsetProps, 1, false);
			}
		}
		if(tenDigPresent != null)
		{
			Control.guiManager.OpenGUI(new DigPresentGUI(tenDigPresent));
		}
		finishShow = false;
		fShowInter = 0f;
		// A null list leaves the reveal at -1; an empty one starts at 0 and sets finishShow after
		// one animation cycle.
		iShowDigIndex = digProps != null ? 0 : -1;
		// Old materials are destroyed before new ones are built to match the new list's length and
		// qualities.
		if(digMaterials != null)
		{
			for(int i = 0; i < digMaterials.Length; i ++)
			{
				if(digMaterials[i] != null)
				{
					UnityEngine.Object.DestroyImmediate(digMaterials[i]);
				}
			}
			digMaterials = null;
		}
		if(digProps != null && digProps.Length > 0)
		{
			digMaterials = new Material[digProps.Length];
			for(int i = 0; i < digProps.Length; i ++)
			{
				if(digProps[i].bQuality < (int)QUALITY_TYPE.QUALITY_BLUE)
				{
					continue ;
				}
				digMaterials[i] = new Material(Shader.Find("TalraLia/UI Effect/HighLight"));
				digMaterials[i].SetFloat("_LightWidth", 0.5f);
				digMaterials[i].SetFloat("_LightPower", 1.5f);
				digMaterials[i].SetFloat("_LightAngel", -30.2f);
				digMaterials[i].SetColor("_LightColor", color);
			}
		}
	}
}
