/*
 * Draws a reward window with three tabs, each a scrolling list with one row per entry of the
 * chosen RewardManager list: description, progress, award cells and a claim button. Init builds
 * the layout, the slide and the icons of all three tabs, and must run before Open. Close frees the
 * icons and the layout and nulls gdata, which stops both Draw and Action. Clicks pass through
 * GUIEvent, which drops them unless the window has focus and both input and the guide allow it. A
 * claim hands the clicked entry, held in clickInfo, to RewardManager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewards screen (奖励界面): three tabs, daily missions, achievements and login days, each a
/// scrolling list from RewardManager. A finished entry's reward is claimed with its button.
/// Layout "AwardGUI": rect/image 2 background, 17 title, 3 tab bar, 21 list area; rects 22 (row,
/// also image 22), 23 text, 24 progress, 25 first award cell (the cell width is the step) and
/// 26 claim button make the first row, the next rows follow one row height apart; 87 close.
/// </summary>
public class AwardGUI : IGUI
{
	private GUIResource guiRes;
	private GuiData gdata;
	private Slide slide;
	private int iTab;
	/// <summary>
	/// Set by the row whose claim button was pressed, and read by event 4 right after.
	/// </summary>
	private RewardInfo clickInfo;

	/// <summary>
	/// Tab 0 is the daily missions, 1 the achievements, and any other value the login awards.
	/// </summary>
	private List<RewardInfo> CurrList
	{
		get
		{
			if (iTab == 0)
			{
				return RewardManager.dayMissions;
			}
			return iTab == 1 ? RewardManager.achieveMissions : RewardManager.loginAwards;
		}
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUIDef.GUI_AwardGUI;
		gdata.isDrawEconomic = true;
		guiRes = new GUIResource("AwardGUI", true, 0, 0);
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
		slide = new Slide(guiRes.rects[21], Control.inputManager, -1, SlideType.UpDown, 1000);
		LoadIcons(false);
	}

	/// <summary>
	/// Walks all three lists, not only the shown tab, so switching tabs loads nothing. With free
	/// set, each held icon is released by name and cleared; otherwise a 60 by 60 icon is loaded for
	/// each award.
	/// </summary>
	private void LoadIcons(bool free)
	{
		foreach (List<RewardInfo> list in new List<RewardInfo>[] { RewardManager.dayMissions, RewardManager.achieveMissions, RewardManager.loginAwards })
		{
			foreach (RewardInfo info in list)
			{
				foreach (AwardShow show in info.allAwardShows ?? new AwardShow[0])
				{
					if (free && show.icon != null)
					{
						Resource.FreeIcon(show.strIcon);
					}
					show.icon = free ? null : Resource.GetIcon(show.strIcon, 60, 60);
				}
			}
		}
	}

	public void Open()
	{
		gdata.isShow = true;
	}

	public void Close()
	{
		LoadIcons(true);
		if (guiRes != null)
		{
			guiRes.Free();
			guiRes = null;
		}
		gdata = null;
	}

	public void Action()
	{
		if (gdata != null && gdata.isFocus)
		{
			slide.Update();
		}
	}

	public void Draw()
	{
		if (gdata != null && gdata.isShow)
		{
			GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
			Window(gdata.id);
			GUI.EndGroup();
		}
	}

	private void Window(int windowID)
	{
		GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
		GUI.DrawTexture(guiRes.rects[17], guiRes.images[17]);
		int tab = MyGUI.SelectionGrid(guiRes.rects[3], iTab,
			new string[] { S._("每日任务"), S._("成就"), S._("登录奖励") }, 3, CommonStyle.leftSelecGridBtnStyle);
		// The grid's pick becomes iTab only through GUIEvent, so while its guard refuses the click
		// the old tab stays selected.
		if (tab != iTab)
		{
			GUIEvent(1 + tab);
		}
		DrawList();
		if (GUI.Button(guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
		{
			GUIEvent(0);
		}
	}

	private void DrawList()
	{
		List<RewardInfo> list = CurrList;
		Rect row = guiRes.rects[22];
		// The scroll length is one row height per entry: 10 entries of 80-pixel rows give 800.
		slide.MaxLength = row.height * list.Count;
		// The templates use window coordinates: with rects[21] at y 100 and the row at y 120, the
		// first row sits at y 20 in the group, plus the scroll position.
		GUI.BeginGroup(guiRes.rects[21]);
		// Row templates are moved into the list area and down one row height per entry.
		Vector2 offset = new Vector2(-guiRes.rects[21].x, slide.CurrSlidePos - guiRes.rects[21].y);
		foreach (RewardInfo info in list)
		{
			GUI.DrawTexture(Slide.OffsetRect(row, offset), guiRes.images[22]);
			GUI.Label(Slide.OffsetRect(guiRes.rects[23], offset), info.strDes, CommonText.str20leftStyles[0]);
			string progress = iTab == 2 ? string.Format(S._("第{0}天"), info.iType) :
				string.Format("{0}/{1}", info.iProgress, info.iTarget);
			GUI.Label(Slide.OffsetRect(guiRes.rects[24], offset), progress, CommonText.str18leftStyles[(int)TextStyle.yellow_20]);
			Rect cell = Slide.OffsetRect(guiRes.rects[25], offset);
			foreach (AwardShow show in info.allAwardShows ?? new AwardShow[0])
			{
				GUI.DrawTexture(cell, CommonTexture2.PropsColorBGSquare[show.iQuality]);
				if (show.icon != null)
				{
					GUI.DrawTexture(cell, show.icon);
				}
				GUI.Label(cell, show.iCount.ToString(), CommonText.str16lowerrightStyles[0]);
				cell.x += cell.width;
			}
			Rect button = Slide.OffsetRect(guiRes.rects[26], offset);
			// State 1 can be claimed. State 2 shows as already claimed and any other value as
			// unfinished, both on gray buttons whose press is ignored.
			if (info.iState == 1)
			{
				if (MyGUI.Button(button, S._("领  取"), CommonStyle.greenSquareBtnStyle) && slide.IsClick)
				{
					clickInfo = info;
					GUIEvent(4);
				}
			}
			else
			{
				MyGUI.Button(button, info.iState == 2 ? S._("已领取") : S._("未完成"), CommonStyle.buttonGrayStyle);
			}
			offset.y += row.height;
		}
		GUI.EndGroup();
	}

	public void GUIEvent(int eventType)
	{
		if (!gdata.isFocus || !Control.inputManager.GetState() || !Control.myGuideManager.CanTriggerUiEvent())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian", 0f, 0f);
		switch (eventType)
		{
		case 0:
			Control.guiManager.CloseGUI(gdata.id);
			break;
		case 1:
		case 2:
		case 3:
			// Events 1 to 3 pick tabs 0 to 2 and scroll the new list back to its top.
			iTab = eventType - 1;
			slide.MoveToTop();
			break;
		case 4:
			RewardManager.GetMissionAward(clickInfo);
			break;
		}
	}

	public void SetFoucs(bool ok)
	{
		gdata.isFocus = ok;
		slide.Enable = ok;
	}

	public int CurrentClickButton()
	{
		return 0;
	}

	public void DrawHintBox(Rect targetposition, bool showme, HintType type)
	{
	}

	public GuiData GetGUIData()
	{
		return gdata;
	}

	public void SetGUIResourceList()
	{
	}
}
