using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;

/// <summary>
/// Stage result (副本完成界面). A win scores the stage (SceneManager.CalcCompleteReward: stars,
/// unlocks), grants the clear reward and, at three stars the first time, the first-clear reward,
/// both doubled while double drop is on; the drops picked up are granted when the player moves
/// on, since they may still arrive while the window is open. A loss offers ways to get stronger.
/// Either way the player can retry or leave; a win also offers the next open stage.
/// Layout "CompleteFubenGUI": rect/image 2 background, 17 title; rects 51-53 stars (image 51 lit,
/// 50 dim); 54-56 conditions; 60/62/64 labels and 61/63/65 first item cell of the first-clear,
/// clear and drop rows (the cell width is the step); buttons 11 next, 12 retry, 13 leave,
/// 14 raise power.
/// </summary>
public class CompleteFubenGUI : IGUI
{
	private const int MAX_STAR = 3;

	private GUIResource guiRes;
	private GuiData gdata;
	private bool isWin;
	private int iStar;
	private EFirstAwardState firstState = EFirstAwardState.ECannotget;
	private List<Props> firstReward = new List<Props>();
	private List<Props> completeReward = new List<Props>();
	private Scene currScene;
	private Scene nextScene;
	private bool hadGetDrops;

	public CompleteFubenGUI(bool win)
	{
		isWin = win;
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUIDef.GUI_CompleteFubenGUI;
		gdata.isShowBlack = true;
		gdata.ForceShowScene = true;
		guiRes = new GUIResource("CompleteFubenGUI", true, -1, -1);
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;

		ChooseFubenGUI.allScenesData.TryGetValue(SceneManager.sceneCore.iBaseId, out currScene);
		if (isWin)
		{
			Control.sceneManager.CalcCompleteReward(ref firstState, ref firstReward, ref completeReward);
			foreach (BaseCondition condition in Control.sceneManager.CurrCondition)
			{
				if (condition.IsDone)
				{
					iStar++;
				}
			}
			int times = PlayerManager.currRecord.doubleDrop ? 2 : 1;
			if (firstState == EFirstAwardState.ECanget)
			{
				GetProps(firstReward, times, true);
			}
			GetProps(completeReward, times, true);
			nextScene = FindNextScene();
		}
		LoadIcons(false);
	}

	/// <summary>
	/// The stage after this one in its chapter, or the first of the next chapter, once open.
	/// </summary>
	private Scene FindNextScene()
	{
		bool found = false;
		foreach (Chapter chapter in ChooseFubenGUI.allChapters)
		{
			if (chapter.checkpoints == null)
			{
				continue;
			}
			foreach (Scene scene in chapter.checkpoints)
			{
				if (found)
				{
					return scene.iApp >= 0 ? scene : null;
				}
				found = scene == currScene;
			}
		}
		return null;
	}

	private void GetProps(List<Props> props, int times, bool tips)
	{
		foreach (Props prop in props)
		{
			int count = prop.iCurrStack * times;
			if (prop.iTempleteId == PropsManager.PROPS_EXP && PlayerManager.currRecord.doubleExp)
			{
				count *= 2;
			}
			PropsManager.HandleGetProps(prop.iTempleteId, count);
		}
		if (tips)
		{
			GetPropsTipsGUI.Instance.SetShowProps(props);
		}
	}

	private void LoadIcons(bool free)
	{
		foreach (List<Props> list in new List<Props>[] { firstReward, completeReward, Control.sceneManager.DropProps })
		{
			foreach (Props prop in list)
			{
				prop.LoadIcon(free);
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
		MyGUI.Label(guiRes.rects[17], isWin ? S._("挑战成功") : S._("挑战失败"), CommonText.str30middleStyles[isWin ? 17 : 7], 2);
		for (int i = 0; i < MAX_STAR; i++)
		{
			GUI.DrawTexture(guiRes.rects[51 + i], guiRes.images[i < iStar ? 51 : 50]);
		}
		BaseCondition[] conditions = Control.sceneManager.CurrCondition;
		for (int i = 0; conditions != null && i < conditions.Length && i < MAX_STAR; i++)
		{
			GUI.Label(guiRes.rects[54 + i], conditions[i].strComplete, CommonText.str18leftStyles[conditions[i].IsDone ? 1 : 9]);
		}
		if (isWin)
		{
			string first = firstState == EFirstAwardState.EHadget ? S._("首通奖励：(已领取)") :
				firstState == EFirstAwardState.ECanget ? S._("首通奖励：") : S._("首通奖励：(三星可领取)");
			DrawProps(60, first, firstReward);
			DrawProps(62, S._("通关奖励："), completeReward);
			DrawProps(64, S._("拾取物品："), Control.sceneManager.DropProps);
		}

		if (isWin && nextScene != null && MyGUI.Button(guiRes.rects[11], S._("下一关"), CommonStyle.bigGreenSquareBtnStyle))
		{
			GUIEvent(1);
		}
		if (!isWin && MyGUI.Button(guiRes.rects[14], S._("提升战力"), CommonStyle.bigBlueSquareBtnStyle))
		{
			GUIEvent(4);
		}
		if (MyGUI.Button(guiRes.rects[12], S._("再战"), CommonStyle.orangeSquareBtnStyle))
		{
			GUIEvent(2);
		}
		if (MyGUI.Button(guiRes.rects[13], S._("离开副本"), CommonStyle.orangeSquareBtnStyle))
		{
			GUIEvent(3);
		}
	}

	/// <summary>
	/// A labelled row of item cells from rect labelRect + 1, one cell width apart.
	/// </summary>
	private void DrawProps(int labelRect, string label, List<Props> props)
	{
		GUI.Label(guiRes.rects[labelRect], label, CommonText.str20leftStyles[(int)TextStyle.yellow_20]);
		Rect cell = guiRes.rects[labelRect + 1];
		foreach (Props prop in props)
		{
			GUI.DrawTexture(cell, CommonTexture2.PropsColorBGSquare[prop.iQuality]);
			if (prop.icon != null)
			{
				GUI.DrawTexture(cell, prop.icon);
			}
			GUI.Label(cell, prop.iCurrStack.ToString(), CommonText.str16lowerrightStyles[0]);
			cell.x += cell.width;
		}
	}

	public void GUIEvent(int eventType)
	{
		if (!gdata.isFocus || !Control.inputManager.GetState() || !Control.myGuideManager.CanTriggerUiEvent())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian", 0f, 0f);
		// Leaving or retrying clears the drops, so a win's drops are granted first; the ticker
		// showed them when they were picked up.
		if (isWin && !hadGetDrops && eventType != 4)
		{
			hadGetDrops = true;
			GetProps(Control.sceneManager.DropProps, 1, false);
		}
		switch (eventType)
		{
		case 1:
			Control.sceneManager.LoginScene(nextScene);
			break;
		case 2:
			Control.sceneManager.ResetFuben();
			break;
		case 3:
			Control.sceneManager.ExitFuben();
			break;
		case 4:
			Control.guiManager.OpenGUI(new RaiseForceGUI(currScene));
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
