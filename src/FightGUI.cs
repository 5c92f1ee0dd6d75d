using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;

/// <summary>
/// The fight HUD (Control.fightGUI): skill buttons with cooldowns, HP and energy bars, the time
/// limit, stage and special warnings, auto-fight, pause, weapon and pet swap. It is not in the
/// GUIManager stack: GUIManager draws it while a stage runs and Control calls Action every frame.
/// The joystick is its own object (InputManager.moveJoystick).
/// Layout "FightGUI" (1280×720, anchored by Utils.GetFightRect): rects 1-6 skill slots, 10 auto,
/// 11 pause, 12 weapon swap, 13-14 reserve pets, 15 time, 16 HP bar, 17 energy bar, 18 combo,
/// 20 stage warning, 21 special warning; images 8 locked slot, 9 combo mask, 10/11 auto off/on,
/// 12 weapon swap, 15 bar frame, 16 HP, 17 energy, 20 + CheckpointType, 30 + WarningType.
/// </summary>
public class FightGUI : IGUI
{
	private const int SLOT_RECT = 1;
	private const int EVENT_AUTO = 10;
	private const int EVENT_PAUSE = 11;
	private const int EVENT_WEAPON = 12;
	private const int EVENT_PET = 13;
	// Reach of the player's AI while auto-fighting, as checkpoint monsters use.
	private const float AUTO_FIGHT_RANGE = 200f;
	private const float COMBO_KEEP_TIME = 2f;

	private GuiData gdata;
	private GUIResource guiRes;

	private List<SkillItem> skillItems = new List<SkillItem>();
	private List<SkillMark> skillMarks = new List<SkillMark>();
	private List<bool> hasUseNeed = new List<bool>();

	// Shown only outside the guide stage; Config turns it back on when the guide is switched off.
	public bool showAiAndPause = true;

	private float fLimitTime;
	private float fFightTime;
	private int iLastCheckSecond;

	private CheckpointType bossWarning;
	private float fBossWarningTime;
	private WarningType specialWarning;
	private float fSpecialWarningTime;

	private int iComboHits;
	private float fLastHitTime;

	/// <summary>
	/// Seconds the stage allows, 0 for none. Set when the stage starts, so it also restarts the
	/// fight clock.
	/// </summary>
	public float LimitTime
	{
		get { return fLimitTime; }
		set
		{
			fLimitTime = value;
			fFightTime = 0f;
			iLastCheckSecond = 0;
		}
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.id = GUIDef.GUI_FightGUI;
		gdata.isShow = true;
		gdata.isFocus = true;
		gdata.width = Screen.width;
		gdata.height = Screen.height;
		guiRes = new GUIResource("FightGUI", true, 0, 0, true);
	}

	public void Open()
	{
		gdata.isShow = true;
	}

	public void Close()
	{
		gdata.isShow = false;
	}

	/// <summary>
	/// Runs every frame of the game loop: cooldowns, warnings, the fight clock that feeds the time
	/// conditions, the combo count and auto-fight.
	/// </summary>
	public void Action()
	{
		if (!PlayerManager.IsInFuben || Control.IsPause)
		{
			return;
		}
		for (int i = 0; i < skillMarks.Count; i++)
		{
			skillMarks[i].Update();
		}
		fBossWarningTime -= Time.deltaTime;
		fSpecialWarningTime -= Time.deltaTime;
		if (Time.time - fLastHitTime > COMBO_KEEP_TIME)
		{
			iComboHits = 0;
		}
		if (SceneManager.hadFinishFuben || !SceneManager.hadFinishSceneStartCloseup)
		{
			return;
		}
		// Whole seconds fought go to the time conditions; a fail condition answers to its finish
		// type plus 100 (DomeSceneCore.CheckCondition), so one check serves both.
		fFightTime += Time.deltaTime;
		if ((int)fFightTime > iLastCheckSecond)
		{
			iLastCheckSecond = (int)fFightTime;
			Control.sceneManager.CheckCondition(EConditionType.EInTime, new double[] { iLastCheckSecond });
		}
		// While auto-fight is on, the player's unit stays under AI, also after a revive.
		DomeUnitCore player = PlayerManager.playerState;
		if (PlayerManager.currRecord.canAutoFight && showAiAndPause && player != null && !player.IsDead && !player.IsAiControl)
		{
			player.StartAiControl(AUTO_FIGHT_RANGE);
		}
	}

	public void Draw()
	{
		if (!PlayerManager.IsInFuben || !gdata.isShow)
		{
			return;
		}
		DrawBars();
		for (int i = 0; i < skillItems.Count; i++)
		{
			if (!guiRes.rects.ContainsKey(SLOT_RECT + i))
			{
				break;
			}
			Rect rect = guiRes.rects[SLOT_RECT + i];
			if (skillItems[i].iState <= 0)
			{
				GUI.DrawTexture(rect, guiRes.images[8]);
				continue;
			}
			skillMarks[i].Draw(rect, skillItems[i].texPicture, guiRes.images[9]);
			if (skillItems[i].useNeed != null)
			{
				GUI.Label(rect, PropsManager.GetPropsCount(skillItems[i].useNeed.iPropId).ToString(),
					CommonText.str16lowerrightStyles[hasUseNeed[i] ? 0 : 7]);
			}
			if (GUI.Button(rect, string.Empty, GUIStyle.none))
			{
				GUIEvent(i);
			}
		}
		if (showAiAndPause)
		{
			bool auto = PlayerManager.playerState != null && PlayerManager.playerState.IsAiControl;
			if (IconButton(guiRes.rects[10], guiRes.images[auto ? 11 : 10]))
			{
				GUIEvent(EVENT_AUTO);
			}
			if (GUI.Button(guiRes.rects[11], string.Empty, CommonStyle.pauseBtnStyle))
			{
				GUIEvent(EVENT_PAUSE);
			}
		}
		Fashion weapon = PlayerManager.CanEquipWeapon;
		if (weapon != null && weapon.icon != null)
		{
			GUI.DrawTexture(guiRes.rects[12], weapon.icon);
		}
		if (IconButton(guiRes.rects[12], guiRes.images[12]))
		{
			GUIEvent(EVENT_WEAPON);
		}
		DrawPets();
		DrawInfo();
	}

	private bool IconButton(Rect rect, Texture tex)
	{
		GUI.DrawTexture(rect, tex);
		return GUI.Button(rect, string.Empty, GUIStyle.none);
	}

	private void DrawBars()
	{
		CombatPartComponent attr = PlayerManager.playerFightAttr;
		if (attr == null)
		{
			return;
		}
		DrawBar(guiRes.rects[16], guiRes.images[16], attr.iCurrHp, attr.iMaxHp);
		DrawBar(guiRes.rects[17], guiRes.images[17], attr.iCurrEnergy, attr.iMaxEnergy);
	}

	private void DrawBar(Rect rect, Texture2D bar, int curr, int max)
	{
		GUI.DrawTexture(rect, guiRes.images[15]);
		Rect fill = rect;
		fill.width = max > 0 ? rect.width * Mathf.Clamp01((float)curr / max) : 0f;
		GUI.DrawTexture(fill, bar);
		GUI.Label(rect, string.Format("{0}/{1}", curr, max), CommonText.str16middleStyles[0]);
	}

	/// <summary>
	/// Reserve pets (PetManager.pets[1..]) fill rects 13 and 14; tapping a living one swaps it in
	/// once the active pet has its unit.
	/// </summary>
	private void DrawPets()
	{
		if (PetManager.pets == null || PetManager.pets.Count == 0 || PetManager.pets[0].unitCore == null)
		{
			return;
		}
		for (int i = 1; i < PetManager.pets.Count && guiRes.rects.ContainsKey(EVENT_PET + i - 1); i++)
		{
			BattlePet pet = PetManager.pets[i];
			Rect rect = guiRes.rects[EVENT_PET + i - 1];
			if (pet.isDead)
			{
				Graphics.DrawGrayTexture(rect, pet.texPhoto);
			}
			else if (IconButton(rect, pet.texPhoto))
			{
				GUIEvent(EVENT_PET + i - 1);
			}
		}
	}

	private void DrawInfo()
	{
		if (fLimitTime > 0)
		{
			MyGUI.Label(guiRes.rects[15], Utils.GetTimeFormat(Mathf.Max(0f, fLimitTime - fFightTime), 2),
				CommonText.str24middleStyles[fLimitTime - fFightTime < 10f ? 7 : 0]);
		}
		if (iComboHits > 1)
		{
			MyGUI.Label(guiRes.rects[18], string.Format(S._("{0} 连击"), iComboHits), CommonText.str30middleStyles[17], 2);
		}
		if (fBossWarningTime > 0)
		{
			GUI.DrawTexture(guiRes.rects[20], guiRes.images[20 + (int)bossWarning]);
		}
		if (fSpecialWarningTime > 0)
		{
			GUI.DrawTexture(guiRes.rects[21], guiRes.images[30 + (int)specialWarning]);
		}
	}

	public void GUIEvent(int eventType)
	{
		if (!Control.inputManager.GetState() || !Control.myGuideManager.CanTriggerUiEvent())
		{
			return;
		}
		if (eventType < skillItems.Count)
		{
			UseSkill(eventType);
			return;
		}
		Control.audioManager.PlaySound("ui/anjian", 0f, 0f);
		switch (eventType)
		{
		case EVENT_AUTO:
			DomeUnitCore player = PlayerManager.playerState;
			if (player == null)
			{
				return;
			}
			// Action keeps the AI running while the flag is on.
			PlayerManager.currRecord.canAutoFight = !player.IsAiControl;
			if (player.IsAiControl)
			{
				player.EndAiControl();
			}
			break;
		case EVENT_PAUSE:
			Control.guiManager.OpenGUI(new PauseGUI());
			break;
		case EVENT_WEAPON:
			Control.playerManager.ChangeEquipWeapon();
			break;
		default:
			PetManager.ChangeCurrBattlePet(eventType - EVENT_PET + 1);
			break;
		}
	}

	/// <summary>
	/// Sends the slot's skill to the battle core unless it is locked, cooling down, short of
	/// energy or short of the item it uses up; that item is taken on use.
	/// </summary>
	private void UseSkill(int slot)
	{
		SkillItem item = skillItems[slot];
		if (item.iState <= 0 || skillMarks[slot].ColdDown || SceneManager.sceneCore == null)
		{
			return;
		}
		if (item.useNeed != null)
		{
			if (!hasUseNeed[slot])
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(2f, string.Format(S._("{0}不足"), item.useNeed.strName)));
				return;
			}
			PropsManager.HandleUseProps(item.useNeed.iPropId, item.useNeed.NeedCount);
		}
		SceneManager.sceneCore.ReceiveAttackInput(item.iBaseSkillID, slot);
	}

	/// <summary>
	/// The tutorial casts a skill by its base id, whatever its button shows.
	/// </summary>
	public void GuideUseSkill(int skill_id)
	{
		if (SceneManager.sceneCore != null)
		{
			int slot = skillItems.FindIndex(item => item.iBaseSkillID == skill_id);
			SceneManager.sceneCore.ReceiveAttackInput(skill_id, Mathf.Max(slot, 0));
		}
	}

	/// <summary>
	/// Battle core callback (DomeSceneCore.localPlayAttackDelegate) for skill slot
	/// <paramref name="skill_id"/>: type 0 starts a cooldown of cold_time seconds, type 1 opens a
	/// follow-up window. The energy check sends 1 (enough energy) or -1 (too little) with type 0.
	/// </summary>
	public void ColdSkill(int skill_id, float cold_time, int type)
	{
		if (skill_id < 0 || skill_id >= skillMarks.Count)
		{
			return;
		}
		SkillMark mark = skillMarks[skill_id];
		if (type == 1)
		{
			mark.SetSecAttackTime(cold_time);
		}
		else if (cold_time == 1f || cold_time == -1f)
		{
			mark.ConsumeCold(cold_time < 0);
		}
		else
		{
			mark.SetColdTime(cold_time);
		}
	}

	/// <summary>
	/// Battle core callback: one hit landed by the player; hits less than two seconds apart count
	/// as a combo.
	/// </summary>
	public void LocalPlayerHitDelegate(int value)
	{
		iComboHits += value;
		fLastHitTime = Time.time;
	}

	/// <summary>
	/// Adds the next skill button. A saved cooldown resumes with the time passed since
	/// fRecordTime, when the weapon holding it was put away.
	/// </summary>
	public void AddCurrSkillItem(SkillItem skillItem, SkillColdState state, float fRecordTime)
	{
		if (skillItem.texPicture == null)
		{
			skillItem.texPicture = Resource.GetIcon(skillItem.strIcon);
		}
		SkillMark mark = new SkillMark(0f);
		if (state != null && state.fRecordProgress >= 0)
		{
			float progress = state.fRecordProgress + Time.time - fRecordTime;
			if (progress < state.fRecordColdTime)
			{
				mark.SetColdTime(state.fRecordColdTime, progress);
			}
		}
		skillItems.Add(skillItem);
		skillMarks.Add(mark);
		hasUseNeed.Add(false);
		ResetSkillUseNeed();
	}

	/// <summary>
	/// Writes each button's running cooldown (seconds elapsed, or -1 when ready) into states,
	/// creating entries as needed.
	/// </summary>
	public void GetSkillSurColdTime(ref SkillColdState[] states)
	{
		for (int i = 0; i < states.Length && i < skillMarks.Count; i++)
		{
			if (states[i] == null)
			{
				states[i] = new SkillColdState();
			}
			states[i].fRecordProgress = skillMarks[i].fColdDownProgress;
			states[i].fRecordColdTime = skillMarks[i].fColdDuration;
		}
	}

	public void ResetCurrSkillItem()
	{
		foreach (SkillItem item in skillItems)
		{
			Resource.FreeIcon(item.strIcon);
		}
		skillItems.Clear();
		skillMarks.Clear();
		hasUseNeed.Clear();
	}

	/// <summary>
	/// Rechecks, after the bag changed, which buttons have the items their skill uses up.
	/// </summary>
	public void ResetSkillUseNeed()
	{
		for (int i = 0; i < skillItems.Count; i++)
		{
			Goods need = skillItems[i].useNeed;
			hasUseNeed[i] = need == null || PropsManager.GetPropsCount(need.iPropId) >= need.NeedCount;
		}
	}

	/// <summary>
	/// Unlocks (state &gt; 0) or locks a skill's button; a level is given for a trial skill.
	/// </summary>
	public void SetSkillState(int skill_id, int state, int level = -1)
	{
		foreach (SkillItem item in skillItems)
		{
			if (item.iBaseSkillID == skill_id)
			{
				item.iState = state;
				if (level >= 0)
				{
					item.iCurrLevel = level;
				}
			}
		}
	}

	/// <summary>
	/// Shows the banner of a stage type (stage start, boss arrival, towers) for time seconds.
	/// </summary>
	public void SetBossWarning(CheckpointType type, float time)
	{
		bossWarning = type;
		fBossWarningTime = time;
	}

	public void SetSpecialWarning(WarningType type, int time)
	{
		specialWarning = type;
		fSpecialWarningTime = time;
	}

	/// <summary>
	/// Clears what belonged to the last stage; called when a stage is entered or restarted.
	/// </summary>
	public void FreeScene()
	{
		ResetCurrSkillItem();
		fBossWarningTime = 0f;
		fSpecialWarningTime = 0f;
		iComboHits = 0;
		LimitTime = 0f;
		showAiAndPause = !Config.EnableGuide || SceneManager.sceneCore == null ||
			SceneManager.sceneCore.iBaseId != ChooseFubenGUI.iGuideScene;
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
