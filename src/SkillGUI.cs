/*
 * Runs the skill panel: a sliding row of upgradable skills, details of the selected skill, its
 * upgrade cost, and a 3D preview of the player model. Every skill lives in the static allSkills
 * list. AddSkill fills it and merges entries that share a base skill ID. HandleGetSkill,
 * SavePlayerSkillData, LoadSkillRecord and CheckAllNeed read and change that shared list whether
 * or not a panel is open. An instance indexes into allSkills through iSelectSkill and iClickSkill,
 * recounts the visible items each Draw, and uses that count the next frame to decide whether the
 * row can slide.
 */
using UnityEngine;
using System.Collections.Generic;
using ComponentEngine;

public class SkillGUI : IGUI,IPropModify 
{
    /// <summary>
    /// Shared by every instance and by the static helpers; selection indexes refer to positions in
    /// this list, including entries that are not drawn.
    /// </summary>
    private static List<SkillItem> allSkills = new List<SkillItem>();
	
	private GuiData gdata;
	private GUIResource	guiRes;
	private	Goods goods;
	
	private Slide 	skillSlide;
	private int 	iMaxShowSkillCount;
	private int		iClickSkill;
	private int  	iSelectSkill;
	private SkillItem	selectSkill;
	private Goods		clickGoods;
	private ModelView	modelView;
	private GameObject 	player;
	/// <summary>
	/// Uses modelView, so it can only be called after Init has created it; the object is destroyed
	/// in Free when the panel closes.
	/// </summary>
	public void SetModel(GameObject ob)
	{
		player	=	ob;
		modelView.SetModel(ob,0.5f,1.5f,0.0f);	
	}
	public void Init()
	{
		gdata	=	new GuiData();
		gdata.isShow	=	false;
		gdata.id	=	GUIDef.GUI_SkillGUI;
		guiRes	=	new GUIResource("SkillGUI",true);
		
		gdata.width	=	guiRes.width;
		gdata.height=	guiRes.height;
		gdata.isDrawEconomic	=	true;
		skillSlide	=	new Slide(
			guiRes.rects[89],
			Control.inputManager,
			-1,
			SlideType.LeftRight,
			1000
		);
		modelView	=	new ModelView(
			guiRes.rects[91],null,0.5f,1.5f,ViewMode.RenderBufferMode,
			0.7f,512,512
		);
		// A first estimate; DrawAllSkill resets MaxLength every frame from the number of skills it
		// actually draws.
		skillSlide.MaxLength	=	guiRes.rects[2].width*allSkills.Count;
		// With two or more skills the entry at index 1 starts selected; with fewer, selectSkill
		// stays null and no detail panel is drawn until the player taps a skill.
		if(allSkills.Count > 1)
		{
			iSelectSkill	=	1;
			SetCurrSkill();
		}
		ModelViewSync mvs	=	new ModelViewSync();
		mvs.strName	=	PlayerManager.player.strName;
		mvs.strModelName	=	PlayerManager.player.strBaseModel;
		mvs.elements = PlayerManager.player.elements;
		mvs.iInGUI	=	gdata.id;
		mvs.fSize	=	1.35f;
		Control.assetManager.SetActorBornAsset(mvs);
		
		// Icons are loaded only when missing, and each skill's upgrade requirement is checked once
		// on opening.
		foreach(SkillItem item in allSkills)
		{
			if(item.texPicture == null)
				item.texPicture	=	Resource.GetIcon(item.strIcon);
			if(item.levelUpNeed != null)
			{
				item.levelUpNeed.LoadIcon(false);
				item.canLevelUp	=	item.levelUpNeed.Check();
			}
		}
	}
	/// <summary>
	/// When a skill with the same base ID already exists, that existing entry is added to the
	/// caller's list and gets the new weapon and unlock tip appended. For example, weapon "A" plus
	/// a new "B" becomes "A,B". Otherwise the new skill is added to both lists.
	/// </summary>
	public static void AddSkill(SkillItem skill,ref List<SkillItem> list)
	{
		for(int i=0;i<allSkills.Count;++i)
		{
			if(allSkills[i].iBaseSkillID == skill.iBaseSkillID) // 相同技能的双职业专属技能名称拼接
			{
				list.Add(allSkills[i]);
				if(allSkills[i].strOrigionWeapon!=null&&allSkills[i].strOrigionWeapon!=string.Empty)
					allSkills[i].strOrigionWeapon	+=	string.Format(",{0}",skill.strOrigionWeapon);
				else
					allSkills[i].strOrigionWeapon	=	skill.strOrigionWeapon;
				if(allSkills[i].strUnLockTip !=null&&allSkills[i].strUnLockTip != string.Empty)
					allSkills[i].strUnLockTip	+=	" 或者 " + skill.strUnLockTip;
				else
					allSkills[i].strUnLockTip	=	skill.strUnLockTip;
				return; //退出函数
			}
		}
		// 没有相同技能 加入技能列表/全部技能表中
		list.Add(skill);
		allSkills.Add(skill);
	}
	
	/// <summary>
	/// 开启,或点击购买,关闭技能.state1:开启,0:关闭
	/// </summary>
	/// <param name="skill_id">技能id.</param>
	/// <param name="state">开启则为1,关闭为0.</param>
	public static void HandleGetSkill(int skill_id,int state=1)
	{
		if(allSkills!=null)
		{
			for(int i=0;i<allSkills.Count;++i)
			{
				if(allSkills[i].iBaseSkillID == skill_id)
				{
					// The skill is registered with the player's fight state only when it goes from
					// off to on, is on the current quick item, and a player state exists; iPos is
					// the skill's index in allSkills.
					if(allSkills[i].iState <= 0 &&state>0 
                       && Control.playerManager.IsSkillCurrQuickItem(skill_id)
                       && PlayerManager.playerState!=null)
                    {
                        SkillData data  =   new SkillData();
                        data.iBaseSkillId   =   allSkills[i].iBaseSkillID;
                        data.iRealSkillId   =   allSkills[i].iTargetSkill;
                        data.iPos           =   i;
                        data.fColdTime      =   allSkills[i].fColdTime;
                        FightManager.Instance.GetSkillRange(data.iBaseSkillId,ref data.fMinAttackRange,ref data.fMaxAttackRange);
                        PlayerManager.playerState.AddSkillData(data);
                    }
                    // The state and the fight panel are updated for the first matching skill even
                    // when no skill data was added.
                    allSkills[i].iState   =   state;
                    Control.fightGUI.SetSkillState(allSkills[i].iBaseSkillID,
                                                    allSkills[i].iState);
					break;
				}
			}
		}
	}
	/// <summary>
	/// Writes "id,state,level" per skill, joined by "|". For example, skills (101,1,3) and
	/// (102,0,1) give "101,1,3|102,0,1"; null entries are skipped without leaving a stray
	/// separator.
	/// </summary>
	public static void SavePlayerSkillData()
	{
		if(!Control.isHadRecord)
			return;
		string recordState	=	string.Empty;
        
		for(int i=0;i<allSkills.Count;++i)
		{
            if(allSkills[i] == null)
                continue;
			if(recordState != string.Empty)
			{
				recordState	+=	"|";
			}
			recordState	+=	string.Format("{0},{1},{2}",allSkills[i].iBaseSkillID,allSkills[i].iState,allSkills[i].iCurrLevel);
		}
		PlayerPrefs.SetString(RecordId.SKILL_STATE,recordState);
	}
	/// <summary>
	/// Only updates skills already present in allSkills, so it must run after they are added;
	/// record IDs with no matching skill are ignored.
	/// </summary>
	public static void LoadSkillRecord()
	{
		string recordState	=	PlayerPrefs.GetString(RecordId.SKILL_STATE);
		if(recordState == null || recordState == string.Empty)
		{
			return;
		}
		string[] info	=	recordState.Split(new char[]{'|'});
		if(info == null || info.Length <= 0)
		{
			return;
		}
		foreach(string item in info)
		{
			if(item == null)
				continue;
			string[] detail	=	item.Split(new char[]{','});
			// Entries with fewer than three fields are skipped; the fields are in the order ID,
			// state, level, as written by SavePlayerSkillData.
			if(detail == null || detail.Length <= 2)
			{
				continue;
			}
			// A parse error is swallowed for this entry alone, so the other entries still load.
			try{
				int skillId	=	int.Parse(detail[0]);
				int skillLevel	=	int.Parse(detail[2]);
				int	skillState	=	int.Parse(detail[1]);
#pragma warning disable
				SkillItem data	=	null;
				for(int j=0;j<allSkills.Count;++j)
				{
					if(allSkills[j].iBaseSkillID == skillId)
					{
						allSkills[j].iCurrLevel	=	skillLevel;
						allSkills[j].iState		=	skillState;
						data	=	allSkills[j];
						break;
					}
				}
				if(data != null)
				{
					// Refreshes the matched skill's strengthen requirements for its restored
					// level.
					Control.skillManager.GetStrenNeedAndPro(ref data);
				}
#pragma warning restore
			}
			catch(System.Exception)
			{
			}
		}
	}
	
	/// <summary>
	/// Refreshes canLevelUp for every skill and lights the menu badge for GUI_SkillGUI when at least one
	/// unlocked skill can level up.
	/// </summary>
	public static void CheckAllNeed()
	{
		if(allSkills == null)
		{
			return;
		}
		int canLevelUpCount	=	0;
		foreach(SkillItem item in allSkills)
		{
			if(item.levelUpNeed != null)
			{
				item.levelUpNeed.LoadIcon(false);
				item.canLevelUp	=	item.levelUpNeed.Check();
				canLevelUpCount +=	item.canLevelUp&&!item.isLock?1:0;
			}	
		}
		MainGUI.ModifySystemState(GUIDef.GUI_SkillGUI,canLevelUpCount>0);
	}
	/// <summary>
	/// LoadIcon(true) is the counterpart of the LoadIcon(false) calls made in Init and
	/// CheckAllNeed.
	/// </summary>
	private void Free()
	{
		if(modelView != null)
		{
			modelView.Free();
			modelView	=	null;
		}
		if(player != null)
		{
			Object.Destroy(player);
		}
		foreach(SkillItem item in allSkills)
		{
			if(item.levelUpNeed != null)
			{
				item.levelUpNeed.LoadIcon(true);
			}
		}
	}
	public void Open()
	{
		gdata.isShow	=	true;
	}
	public void Close()
	{
		gdata.isShow	=	false;
		Free();
		gdata 	=	null;
		if(guiRes != null)
		{
			guiRes.Free();
			guiRes	=	null;
		}
	}
	public void Action()
	{
		if(gdata != null && gdata.isShow && gdata.isFocus)
		{
			if(modelView != null)
			{
				modelView.Update();
			}
			// Slide input is processed only when more than four skills were drawn in the previous
			// frame.
			if(iMaxShowSkillCount > 4)
			{
				skillSlide.Update();
			}
		}
	}
	public void Draw()
	{
		if(gdata.isShow)
		{
			GUI.BeginGroup(new Rect(gdata.x,gdata.y,gdata.width,gdata.height));
			Window(gdata.id);
			GUI.EndGroup();
		}
	}
	private void Window(int windowId)
	{
		GUI.DrawTexture(guiRes.rects[17],guiRes.images[17]);
		DrawAllSkill(allSkills);
		if(selectSkill != null)
		{
			GUI.Label(guiRes.rects[22],selectSkill.strName,CommonText.str18leftStyles[4]);
			GUI.Label(guiRes.rects[23],string.Format("Lv.{0}",selectSkill.iCurrLevel),CommonText.str18middleStyles[0]);
			GUI.Label(guiRes.rects[60],string.Format("{0}专属技能",selectSkill.strOrigionWeapon),CommonText.str18middleStyles[0]);
			DrawLevelData();
		}
		if(modelView.RenderTarget != null)
		{
			GUI.DrawTexture(guiRes.rects[91],modelView.RenderTarget);
		}
		if(GUI.Button(guiRes.rects[87],string.Empty,CommonStyle.closeBtnStyle))
		{
			GUIEvent(0);
		}
	}
	private void DrawAllSkill(List<SkillItem> allSkills)
	{
		if(allSkills == null ||allSkills.Count <= 0)
		{
			return;
		}
		// A list that does not slide never updates its slide, so every tap on it is a click.
		bool canSlide	=	iMaxShowSkillCount > 4;
		// The count is rebuilt during this pass and stays available for the next frame's canSlide
		// and Action.
		iMaxShowSkillCount	=	0;
		// Item positions are relative to the slide offset, so a CurrSlidePos of -150 with items
		// 100 wide moves the first item 150 pixels left of its layout position.
		Vector2	skillPos	=	new Vector2(skillSlide.CurrSlidePos - guiRes.rects[2].x, -guiRes.rects[2].y);
		GUI.BeginGroup(guiRes.rects[89]);
		for(int i=0;i<allSkills.Count;++i)
		{
			// Only skills flagged as upgradable are drawn, but i remains an index into the whole
			// list.
			if(!allSkills[i].isLevelUpSkill)
				continue;
			Rect skillBg	=	Slide.OffsetRect(guiRes.rects[3] , skillPos);
			GUI.DrawTexture(skillBg,guiRes.images[3]);
			GUI.DrawTexture(skillBg,allSkills[i].texPicture);
			if(allSkills[i].iState == 0)
			{
				GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[21],skillPos),guiRes.images[21]);
			}
			// The selection highlight takes precedence over the can-upgrade badge on the same
			// item.
			if(i==iSelectSkill)
			{
				GUI.DrawTexture(skillBg,guiRes.images[8]);
			}
			else if(allSkills[i].canLevelUp&&!allSkills[i].isLock)
			{
				GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[30],skillPos),guiRes.images[30]);
			}
			// While the row can slide, a tap counts only when the slide reports a click, so a drag
			// does not change the selection.
			if(GUI.Button(skillBg,string.Empty,GUIStyle.none) && (skillSlide.IsClick || !canSlide))
			{
				iClickSkill	=	i;
				GUIEvent(1);
			}
			skillPos.x	+=	guiRes.rects[2].width;
			iMaxShowSkillCount	++;
		}
		GUI.EndGroup();
		// For example, six drawn items 100 wide give a MaxLength of 600.
		skillSlide.MaxLength	=	guiRes.rects[2].width*iMaxShowSkillCount;
		// The left arrow appears once the row has moved left of its start; event 4 moves it back
		// by one item width.
		if(skillSlide.CurrSlidePos < 0)
			if(GUI.Button(guiRes.rects[34],string.Empty,CommonStyle.leftPageBtnStyle))
			{
				GUIEvent(4);
			}
		// The right arrow stays while the end of the row reaches or passes the right edge of the
		// group; event 5 moves the row left by one item.
		if(skillSlide.CurrSlidePos + guiRes.rects[2].width*iMaxShowSkillCount >= guiRes.rects[89].width)
			if(GUI.Button(guiRes.rects[31],string.Empty,CommonStyle.rightPageBtnStyle))
			{
				GUIEvent(5);
			}
	}
	private void DrawLevelData()
	{
		// A skill not yet unlocked shows how to get it, in addition to the level details below.
		if(selectSkill.iState == 0)
		{
			//技能未开启
			GUI.Label(guiRes.rects[24],selectSkill.strGet,CommonText.str16middleStyles[0]);
		}
		if(selectSkill.existLevelUpData)
		{
			GUI.Label(guiRes.rects[70],string.Format("Lv.{0}",(selectSkill.iCurrLevel+1)),CommonText.str20middleStyles[13]);
			GUI.Label(guiRes.rects[6],S._("属性:"),CommonText.str18rightStyles[16]);
			GUI.DrawTexture(guiRes.rects[11],guiRes.images[11]);
			GUI.Label(guiRes.rects[12],selectSkill.strDes,CommonText.str18leftStyles[0]);
			GUI.DrawTexture(guiRes.rects[20],guiRes.images[20]);
			GUI.Label(guiRes.rects[14],S._("属性:"),CommonText.str18rightStyles[16]);
			GUI.DrawTexture(guiRes.rects[16],guiRes.images[11]);
			GUI.Label(guiRes.rects[18],selectSkill.strNextDes,CommonText.str18leftStyles[0]);
			
			GUI.Label(guiRes.rects[39],S._("升级消耗:"),CommonText.str16middleStyles[0]);
			// The upgrade button appears when the requirement check passes; otherwise a get button
			// opens the way to obtain the required item.
			if(selectSkill.levelUpNeed != null && selectSkill.levelUpNeed.goods != null)
			{
				goods	=	selectSkill.levelUpNeed.goods;
				GUI.DrawTexture(guiRes.rects[82],CommonTexture2.PropsColorBGSquare[goods.bQuality]);
				GUI.DrawTexture(guiRes.rects[82],goods.icon);
				GUI.DrawTexture(guiRes.rects[84],guiRes.images[84]);
				
				GUI.Label(guiRes.rects[85],goods.strCount,CommonText.str18middleStyles[0]);
				if(selectSkill.canLevelUp)
				{
					if(MyGUI.Button(guiRes.rects[77],S._("升   级"),CommonStyle.bigBlueSquareBtnStyle))
					{
						GUIEvent(2);
					}
					// The badge beside the upgrade button also requires the skill to be unlocked;
					// a locked skill still shows the button but gets a tip when tapped.
					if(!selectSkill.isLock)
					{
						GUI.DrawTexture(guiRes.rects[69],guiRes.images[69]);
					}
				}
				else
				{
					if(MyGUI.Button(guiRes.rects[77],S._("获   取"),CommonStyle.bigBlueSquareBtnStyle))
					{
						clickGoods	=	selectSkill.levelUpNeed.goods;
						GUIEvent(3);
					}
				}
				if(GUI.Button(guiRes.rects[82],string.Empty,GUIStyle.none))
				{
					clickGoods = goods;
					GUIEvent(7);
				}
			}
		}
		else
		{
			GUI.Label(guiRes.rects[70],string.Format("Lv.{0}",selectSkill.iCurrLevel),
			         CommonText.str20middleStyles[13]);
			GUI.Label(guiRes.rects[25],S._("属性:"),CommonText.str18rightStyles[16]);
			GUI.DrawTexture(guiRes.rects[26],guiRes.images[11]);
			GUI.Label(guiRes.rects[27],selectSkill.strDes,CommonText.str18leftStyles[0]);
			// The grey max-level button is drawn for looks only; its click is ignored.
			GUI.Button(guiRes.rects[77],S._("已满级"),CommonStyle.buttonGrayStyle);
		}
	}
	
	
	
	public int CurrentClickButton()
	{
		return -1;
	}
	public void DrawHintBox(Rect targetposition,bool showme,HintType type)
	{
	}
	public 	GuiData GetGUIData()
	{
		return	gdata;	
	}
	
	public void SetCurrSkill()
	{
		selectSkill				=	allSkills[iSelectSkill];
	}
	public void GUIEvent(int eventType)
	{
		// Stored before the focus check, so ignored events still update currentEventType.
		Control.guiManager.currentEventType	=	eventType;
		if(!gdata.isFocus)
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
		case 1:
			// iClickSkill was set during drawing just before this event was raised; a tap on the
			// skill already selected changes nothing.
			if(iClickSkill != iSelectSkill)
			{
				iSelectSkill	=	iClickSkill;
				SetCurrSkill();
			}
			break;
		case 2:
			if(selectSkill != null)
			{
				// A locked skill shows its unlock tip and leaves the switch without trying to
				// upgrade.
				if(selectSkill.isLock)
				{
					Control.guiManager.OpenGUI(new TipsInfoGUI(2,string.Format("尚未解锁{0},暂不能升级",selectSkill.strUnLockTip),false,null));
					break;
				}
				// The skill manager receives the selection by ref and reports success; on success
				// the icon is reloaded and every skill's upgrade flag and the menu badge are
				// refreshed.
				if(Control.skillManager.StrengthenSkill(ref selectSkill))
				{
					if(selectSkill.levelUpNeed != null)
						selectSkill.levelUpNeed.LoadIcon(false);
					Control.audioManager.PlaySound("ui/shengjichenggong2");
					Control.guiManager.OpenGUI(new TipsInfoGUI(2,S._("升级成功"),false,null));
					CheckAllNeed();
				}
			}
			break;
		case 3:
			if(selectSkill != null)
			{
				selectSkill.levelUpNeed.HandleToGetGoods(gdata.id);
			}
			break;
		case 4:
			skillSlide.SlideTo(skillSlide.CurrSlidePos + guiRes.rects[2].width);
			break;
		case 5:
			skillSlide.SlideTo(skillSlide.CurrSlidePos - guiRes.rects[2].width);
			break;
		case 7:
			if(clickGoods != null)
			{
				Control.guiManager.OpenGUI(new PropsInfoGUI(clickGoods.icon,
				                                            clickGoods.strDes,
				                                            clickGoods.strName,
				                                            clickGoods.bQuality));
			}
			break;
		}
	}
	
	public void SetFoucs(bool ok)
	{
		gdata.isFocus	=	ok;
		// Turning the slide off together with focus stops drag input while another panel is on
		// top.
		skillSlide.Enable	=	ok;
	}
	public void SetGUIResourceList()
	{
	}
	
	#region IPropModify
	/// <summary>
	/// Unlike CheckAllNeed, this recomputes canLevelUp without reloading icons or updating the menu
	/// badge.
	/// </summary>
	public void PropModifyEvent()
	{
		foreach(SkillItem item in allSkills)
		{
			if(item.levelUpNeed != null)
			{
				item.canLevelUp	=	item.levelUpNeed.Check();
			}
		}
	}
	#endregion
}
