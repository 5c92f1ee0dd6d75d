using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewards (ti_jiangli) and what earns them (ti_renwu): daily missions, reset each day;
/// achievements; and login days, one award per day logged in. A finished entry waits for
/// GetMissionAward; the hub marks its reward button (GUI_AwardGUI) while one waits.
/// </summary>
public static class RewardManager
{
	public const byte KIND_DAY = 1;
	public const byte KIND_ACHIEVE = 2;
	public const byte KIND_LOGIN = 3;

	public static List<RewardInfo> dayMissions = new List<RewardInfo>();
	public static List<RewardInfo> achieveMissions = new List<RewardInfo>();
	/// <summary>
	/// One per login day, iType the day number (1 = first day).
	/// </summary>
	public static List<RewardInfo> loginAwards = new List<RewardInfo>();
	public static int iLoginDays;

	private static Dictionary<int, RewardInfo> allRewards = new Dictionary<int, RewardInfo>();

	private static string Today
	{
		get { return DateTime.Now.ToString("yyyyMMdd"); }
	}

	/// <summary>
	/// Reads both tables and the saved progress, and counts today's login. Needs the item table
	/// and must run before the stage tables, which name rewards.
	/// </summary>
	public static void LoadAllRewardFromDat()
	{
		allRewards.Clear();
		dayMissions.Clear();
		achieveMissions.Clear();
		loginAwards.Clear();
		FileIO file = new FileIO("ti_jiangli.dat");
		if (file.CheckFile())
		{
			try
			{
				int count = file.GetShort();
				Debuger.Log("ti_jiangli = " + count);
				for (int i = 0; i < count; i++)
				{
					RewardInfo reward = new RewardInfo();
					reward.iId = file.GetInt();
					reward.InitAward(file.GetString());
					allRewards[reward.iId] = reward;
				}
			}
			catch (Exception e)
			{
				Debuger.Log(e.ToString());
			}
			file.Close();
		}

		file = new FileIO("ti_renwu.dat");
		if (file.CheckFile())
		{
			try
			{
				int count = file.GetShort();
				Debuger.Log("ti_renwu = " + count);
				for (int i = 0; i < count; i++)
				{
					int id = file.GetInt();
					byte kind = file.GetByte();
					int type = file.GetInt();
					string des = file.GetString();
					int target = file.GetInt();
					RewardInfo reward = GetRewardInfo(file.GetInt());
					RewardInfo info = reward != null ? reward.Clone() : new RewardInfo();
					info.iId = id;
					info.iType = type;
					info.strDes = des;
					info.iTarget = target;
					if (kind == KIND_DAY)
						dayMissions.Add(info);
					else if (kind == KIND_ACHIEVE)
						achieveMissions.Add(info);
					else if (kind == KIND_LOGIN)
						loginAwards.Add(info);
				}
			}
			catch (Exception e)
			{
				Debuger.Log(e.ToString());
			}
			file.Close();
		}

		string[] login = new string[0];
		if (Control.isHadRecord)
		{
			string[] day = PlayerPrefs.GetString(RecordId.DAY_MISSION_STATE).Split('#');
			if (day.Length > 1 && day[0] == Today)
				LoadState(dayMissions, day[1]);
			LoadState(achieveMissions, PlayerPrefs.GetString(RecordId.ACHIEVE_MISSION_STATE));
			login = PlayerPrefs.GetString(RecordId.LOGIN_STATE).Split('#');
		}
		iLoginDays = 0;
		if (login.Length > 2)
		{
			int.TryParse(login[1], out iLoginDays);
			foreach (string one in login[2].Split(','))
			{
				foreach (RewardInfo info in loginAwards)
				{
					if (info.iType.ToString() == one)
						info.iState = 2;
				}
			}
		}
		if (login.Length < 1 || login[0] != Today)
			iLoginDays++;
		foreach (RewardInfo info in loginAwards)
		{
			if (info.iState == 0 && info.iType <= iLoginDays)
				info.iState = 1;
		}
	}

	public static RewardInfo GetRewardInfo(int id)
	{
		return allRewards.ContainsKey(id) ? allRewards[id] : null;
	}

	/// <summary>
	/// Adds value to the unfinished daily missions of the type; the hero's level-up also brings the
	/// level achievements up to date.
	/// </summary>
	public static void CheckDayMiisionCondition(DayMissionType type, int value)
	{
		foreach (RewardInfo info in dayMissions)
		{
			if (info.iType == (int)type && info.iState == 0)
				AddProgress(info, value);
		}
		if (type == DayMissionType.ELevelUpPlayer)
			CheckAllAwardState();
		RefreshMark();
	}

	/// <summary>
	/// EFinishCheckpoint finishes the achievement whose target is the stage id in value; player
	/// level (value), equipment level and star (param) keep the highest value reached; every other
	/// type adds value up.
	/// </summary>
	public static void CheckAchieveMiisionCondition(AchievementType type, float value, float param = 0)
	{
		foreach (RewardInfo info in achieveMissions)
		{
			if (info.iType != (int)type || info.iState != 0)
				continue;
			switch (type)
			{
			case AchievementType.EFinishCheckpoint:
				if ((int)value == info.iTarget)
					AddProgress(info, info.iTarget);
				break;
			case AchievementType.EPlayerLevel:
				AddProgress(info, (int)value - info.iProgress);
				break;
			case AchievementType.EEquipmentLevel:
			case AchievementType.EEquipmentStar:
				AddProgress(info, Mathf.Max(0, (int)param - info.iProgress));
				break;
			default:
				AddProgress(info, (int)value);
				break;
			}
		}
		RefreshMark();
	}

	public static bool IsGetDayLoginAward(int days)
	{
		foreach (RewardInfo info in loginAwards)
		{
			if (info.iType == days)
				return info.iState == 2;
		}
		return false;
	}

	/// <summary>
	/// Brings the level achievements up to date and marks the hub's reward button.
	/// </summary>
	public static void CheckAllAwardState()
	{
		if (PlayerManager.player != null)
			CheckAchieveMiisionCondition(AchievementType.EPlayerLevel, PlayerManager.player.Level);
		RefreshMark();
	}

	/// <summary>
	/// Grants a finished entry's reward and marks it claimed; false when it is not ready.
	/// </summary>
	public static bool GetMissionAward(RewardInfo info)
	{
		if (info == null || info.iState != 1)
			return false;
		info.iState = 2;
		List<Props> props = info.GetAward();
		foreach (Props prop in props)
		{
			PropsManager.HandleGetProps(prop.iTempleteId, prop.iCurrStack);
		}
		GetPropsTipsGUI.Instance.SetShowProps(props);
		RefreshMark();
		return true;
	}

	/// <summary>
	/// "yyyyMMdd#id,progress,state|…", kept for the day only.
	/// </summary>
	public static void SaveDayMissionData()
	{
		PlayerPrefs.SetString(RecordId.DAY_MISSION_STATE, Today + "#" + SaveState(dayMissions));
	}

	/// <summary>
	/// "id,progress,state|…".
	/// </summary>
	public static void SaveAchieveMissionData()
	{
		PlayerPrefs.SetString(RecordId.ACHIEVE_MISSION_STATE, SaveState(achieveMissions));
	}

	/// <summary>
	/// "yyyyMMdd#days logged in#claimed day,claimed day…".
	/// </summary>
	public static void SaveLoginData()
	{
		List<string> claimed = new List<string>();
		foreach (RewardInfo info in loginAwards)
		{
			if (info.iState == 2)
				claimed.Add(info.iType.ToString());
		}
		PlayerPrefs.SetString(RecordId.LOGIN_STATE, string.Format("{0}#{1}#{2}", Today, iLoginDays, string.Join(",", claimed.ToArray())));
	}

	private static void AddProgress(RewardInfo info, int value)
	{
		info.iProgress += value;
		if (info.iProgress >= info.iTarget)
		{
			info.iProgress = info.iTarget;
			info.iState = 1;
		}
	}

	private static void RefreshMark()
	{
		bool ready = false;
		foreach (List<RewardInfo> list in new List<RewardInfo>[] { dayMissions, achieveMissions, loginAwards })
		{
			ready |= list.Exists(info => info.iState == 1);
		}
		MainGUI.ModifySystemState(GUIDef.GUI_AwardGUI, ready);
	}

	private static string SaveState(List<RewardInfo> list)
	{
		List<string> state = new List<string>();
		foreach (RewardInfo info in list)
		{
			if (info.iProgress > 0 || info.iState > 0)
				state.Add(string.Format("{0},{1},{2}", info.iId, info.iProgress, info.iState));
		}
		return string.Join("|", state.ToArray());
	}

	private static void LoadState(List<RewardInfo> list, string str)
	{
		foreach (string one in str.Split('|'))
		{
			string[] kv = one.Split(',');
			int id, progress, state;
			if (kv.Length < 3 || !int.TryParse(kv[0], out id) || !int.TryParse(kv[1], out progress) || !int.TryParse(kv[2], out state))
				continue;
			RewardInfo info = list.Find(item => item.iId == id);
			if (info != null)
			{
				info.iProgress = progress;
				info.iState = state;
			}
		}
	}
}
