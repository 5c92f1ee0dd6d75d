using System;
using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;

/// <summary>
/// Every weapon, clothes and headwear (ti_shizhuang, ti_shizhuang_shengji), which ones the player
/// owns and wears, and the bonuses they add. sumAttrList counts everything worn (stats and score);
/// sumRealAttrList counts only the main weapon of the weapons, as a stage starts with it.
/// Saved as "id,worn,level,star|…" in FASHION_STATE, worn 2 for the main weapon.
/// </summary>
public static class FashionManagr
{
	public static List<AffectAttr> sumAttrList = new List<AffectAttr>();
	public static List<AffectAttr> sumRealAttrList = new List<AffectAttr>();

	private static List<Fashion> allFashions = new List<Fashion>();
	private static Dictionary<EFashionType, List<AffectAttr>> typeAttrs = new Dictionary<EFashionType, List<AffectAttr>>();
	private static int iSavedMainWeapon = -1;

	/// <summary>
	/// Reads both tables and the save. Needs the items and skills loaded, and must run before
	/// PlayerManager.LoadRecordData, which restores the skills these weapons carry.
	/// </summary>
	public static void LoadAllFashionFromDat()
	{
		allFashions.Clear();
		FileIO file = new FileIO("ti_shizhuang.dat");
		if (file.CheckFile())
		{
			try
			{
				int count = file.GetShort();
				Debuger.Log("ti_shizhuang = " + count);
				for (int i = 0; i < count; i++)
				{
					Fashion fashion = new Fashion();
					fashion.iId = file.GetInt();
					fashion.Type = (EFashionType)file.GetByte();
					fashion.strName = file.GetString();
					fashion.strIcon = Resource.GetResourceName(file.GetInt());
					fashion.strDes = file.GetString();
					fashion.bQuality = file.GetByte();
					fashion.strBaseModel = file.GetString();
					fashion.strBaseRimColor = file.GetString();
					fashion.strWeaponFlag = file.GetString();
					InitSkills(fashion, file.GetString());
					fashion.toGetNeed = new UpNeed();
					fashion.toGetNeed.InitGoods(file.GetString());
					fashion.buyNeed = new UpNeed();
					fashion.buyNeed.InitGoods(file.GetString());
					fashion.strGet = file.GetString();
					allFashions.Add(fashion);
				}
			}
			catch (Exception e)
			{
				Debuger.Log(e.ToString());
			}
			file.Close();
		}

		file = new FileIO("ti_shizhuang_shengji.dat");
		if (file.CheckFile())
		{
			try
			{
				int count = file.GetShort();
				Debuger.Log("ti_shizhuang_shengji = " + count);
				for (int i = 0; i < count; i++)
				{
					Fashion fashion = GetFashion(file.GetInt());
					byte kind = file.GetByte();
					int value = file.GetShort();
					Fashion.UpRow row = new Fashion.UpRow();
					foreach (string one in file.GetString().Split('|'))
					{
						string[] kv = one.Split(',');
						int type, add;
						if (kv.Length >= 2 && int.TryParse(kv[0], out type) && int.TryParse(kv[1], out add))
							row.attrs[(EnumAttrType)type] = add;
					}
					row.need = new UpNeed();
					row.need.InitGoods(file.GetString());
					row.limit = new UpLimit(file.GetString());
					row.iStarLimitLevel = file.GetShort();
					row.strModel = file.GetString();
					row.strRimColor = file.GetString();
					if (fashion != null)
						(kind == 1 ? fashion.levelRows : fashion.starRows)[value] = row;
				}
			}
			catch (Exception e)
			{
				Debuger.Log(e.ToString());
			}
			file.Close();
		}

		iSavedMainWeapon = -1;
		if (Control.isHadRecord)
		{
			foreach (string one in PlayerPrefs.GetString(RecordId.FASHION_STATE).Split('|'))
			{
				string[] kv = one.Split(',');
				int id, worn, level, star;
				if (kv.Length < 4 || !int.TryParse(kv[0], out id) || !int.TryParse(kv[1], out worn)
					|| !int.TryParse(kv[2], out level) || !int.TryParse(kv[3], out star))
					continue;
				Fashion fashion = GetFashion(id);
				if (fashion == null)
					continue;
				fashion.HadGet = true;
				UnlockSkills(fashion);
				fashion.onStatus = worn > 0;
				fashion.iLevel = level;
				fashion.iStar = star;
				if (worn == 2)
					iSavedMainWeapon = id;
			}
		}
		foreach (Fashion fashion in allFashions)
			fashion.CalcCurrAttr();
	}

	public static void SaveFashionState()
	{
		string state = string.Empty;
		foreach (Fashion fashion in allFashions)
		{
			if (!fashion.HadGet)
				continue;
			int worn = fashion == PlayerManager.player.mainWeapon ? 2 : (fashion.onStatus ? 1 : 0);
			if (state != string.Empty)
				state += "|";
			state += string.Format("{0},{1},{2},{3}", fashion.iId, worn, fashion.iLevel, fashion.iStar);
		}
		PlayerPrefs.SetString(RecordId.FASHION_STATE, state);
	}

	public static Fashion GetFashion(int id)
	{
		return allFashions.Find(fashion => fashion.iId == id);
	}

	public static List<Fashion> GetFashionAttr(EFashionType type)
	{
		return allFashions.FindAll(fashion => fashion.Type == type);
	}

	/// <summary>
	/// The summed bonuses of what is worn of the type.
	/// </summary>
	public static AffectAttr[] GetFashionAffectAttr(EFashionType type)
	{
		return typeAttrs.ContainsKey(type) ? typeAttrs[type].ToArray() : new AffectAttr[0];
	}

	/// <summary>
	/// Dresses the player in what the save wears (the main weapon last, so it stays main) and sums
	/// the bonuses.
	/// </summary>
	public static void InitFashionAttr()
	{
		Fashion main = PlayerManager.player.mainWeapon ?? GetFashion(iSavedMainWeapon);
		foreach (Fashion fashion in allFashions)
		{
			if (fashion.onStatus && fashion != main)
				Control.playerManager.ModifyCharacterElement(fashion);
		}
		if (main != null && main.onStatus)
			Control.playerManager.ModifyCharacterElement(main);
		foreach (EFashionType type in new EFashionType[] { EFashionType.EWeapon, EFashionType.ECloth, EFashionType.EHead })
			CalcSingleFashionSumAttr(type);
		SumAllFashionSumAttr();
	}

	public static void CalcSingleFashionSumAttr(EFashionType type)
	{
		typeAttrs[type] = Merge(allFashions.FindAll(fashion => fashion.Type == type && fashion.onStatus));
	}

	public static void SumAllFashionSumAttr()
	{
		List<Fashion> worn = allFashions.FindAll(fashion => fashion.onStatus);
		sumAttrList = Merge(worn);
		worn.RemoveAll(fashion => fashion.Type == EFashionType.EWeapon && fashion != PlayerManager.player.mainWeapon);
		sumRealAttrList = Merge(worn);
	}

	/// <summary>
	/// Moves a weapon swap's bonus difference onto the fighting unit; a current-HP bonus counts as
	/// maximum HP, as at the start of the stage.
	/// </summary>
	public static void HandleChangeFashionAttr(Fashion preWeapon, Fashion currWeapon, DomeUnitCore playerState)
	{
		if (playerState == null)
			return;
		foreach (AffectAttr attr in Merge(new List<Fashion> { preWeapon }))
			playerState.CombatPart.ChangeAttribute(attr.eAttrType == EnumAttrType.iCurrHp ? EnumAttrType.iMaxHp : attr.eAttrType, -attr.AffectValue);
		foreach (AffectAttr attr in Merge(new List<Fashion> { currWeapon }))
			playerState.CombatPart.ChangeAttribute(attr.eAttrType == EnumAttrType.iCurrHp ? EnumAttrType.iMaxHp : attr.eAttrType, attr.AffectValue);
	}

	/// <summary>
	/// The player gets the fashion; it is worn at once when nothing of its type is.
	/// </summary>
	public static void HandleGetFashion(ref Fashion fashion, bool tips)
	{
		if (fashion == null || fashion.HadGet)
			return;
		fashion.HadGet = true;
		UnlockSkills(fashion);
		fashion.CalcCurrAttr();
		RewardManager.CheckAchieveMiisionCondition(AchievementType.EEquipmentCount, 1f);
		RewardManager.CheckAchieveMiisionCondition(fashion.Type == EFashionType.EWeapon ? AchievementType.EWeaponCount
			: (fashion.Type == EFashionType.ECloth ? AchievementType.EClothCount : AchievementType.EHeadCount), 1f);
		EFashionType type = fashion.Type;
		if (!allFashions.Exists(one => one.Type == type && one.onStatus))
		{
			fashion.onStatus = true;
			Control.playerManager.ModifyCharacterElement(fashion);
			CalcSingleFashionSumAttr(type);
			SumAllFashionSumAttr();
		}
		if (tips)
			Control.guiManager.OpenGUI(new TipsInfoGUI(2f, string.Format(S._("获得{0}"), fashion.strName)));
		fashion.CheckNeed();
	}

	/// <summary>
	/// Rechecks every cost and marks the hub buttons (61 clothes, 62 weapons, 63 headwear) that
	/// have something to unlock or star up. A fashion whose unlock item is a token of the normal
	/// way (ids 11 to 999) is unlocked as soon as the token is owned.
	/// </summary>
	public static void CheckAllFashionNeed()
	{
		Dictionary<EFashionType, bool> marks = new Dictionary<EFashionType, bool>();
		foreach (Fashion one in allFashions)
		{
			Fashion fashion = one;
			if (!fashion.HadGet && fashion.toGetNeed != null && fashion.toGetNeed.goods != null
				&& fashion.toGetNeed.goods.iPropId > 10 && fashion.toGetNeed.goods.iPropId < 1000 && fashion.toGetNeed.Check())
			{
				fashion.toGetNeed.HandleUseGoods();
				HandleGetFashion(ref fashion, true);
			}
			fashion.CheckNeed();
			bool mark = fashion.HadGet ? fashion.canStarUp && fashion.starUpLimit.isMeetConditions : fashion.canGet;
			marks[fashion.Type] = (marks.ContainsKey(fashion.Type) && marks[fashion.Type]) || mark;
		}
		foreach (KeyValuePair<EFashionType, bool> kv in marks)
		{
			MainGUI.ModifySystemState(kv.Key == EFashionType.EWeapon ? 62 : (kv.Key == EFashionType.ECloth ? 61 : 63), kv.Value);
		}
	}

	public static bool IsHadFashion(EFashionType type, byte quality, int level, int star)
	{
		return allFashions.Exists(fashion => fashion.Type == type && fashion.bQuality == quality && fashion.HadGet
			&& (level == -1 || fashion.iLevel >= level) && (star == -1 || fashion.iStar >= star));
	}

	public static bool IsDressFashion(EFashionType type, byte quality)
	{
		return allFashions.Exists(fashion => fashion.Type == type && fashion.bQuality == quality && fashion.onStatus);
	}

	/// <summary>
	/// A weapon's skill bar: "skillId[,state]|…" (state 0 locked, 1 usable, the default), one per
	/// slot. Skills shared by weapons are one item (SkillGUI.AddSkill).
	/// </summary>
	private static void InitSkills(Fashion fashion, string str)
	{
		List<SkillItem> list = new List<SkillItem>();
		foreach (string one in str.Split('|'))
		{
			string[] kv = one.Split(',');
			int id, state = 1;
			if (!int.TryParse(kv[0], out id))
				continue;
			if (kv.Length > 1)
				int.TryParse(kv[1], out state);
			SkillItem skill = new SkillItem(id);
			skill.iTargetSkill = id;
			skill.iState = state;
			skill.iPosition = list.Count;
			skill.strOrigionWeapon = fashion.strName;
			skill.strUnLockTip = fashion.strName;
			Control.skillManager.GetStrenNeedAndPro(ref skill, true);
			SkillGUI.AddSkill(skill, ref list);
		}
		fashion.equipSkills = list.ToArray();
	}

	/// <summary>
	/// A weapon's skills can be upgraded once any weapon carrying them is owned.
	/// </summary>
	private static void UnlockSkills(Fashion fashion)
	{
		foreach (SkillItem skill in fashion.equipSkills)
			skill.isLock = false;
	}

	private static List<AffectAttr> Merge(List<Fashion> fashions)
	{
		Dictionary<EnumAttrType, int> sum = new Dictionary<EnumAttrType, int>();
		foreach (Fashion fashion in fashions)
		{
			if (fashion == null)
				continue;
			foreach (AffectAttr attr in fashion.currAttrs)
				sum[attr.eAttrType] = (sum.ContainsKey(attr.eAttrType) ? sum[attr.eAttrType] : 0) + attr.AffectValue;
		}
		List<AffectAttr> list = new List<AffectAttr>();
		foreach (KeyValuePair<EnumAttrType, int> kv in sum)
			list.Add(new AffectAttr(kv.Key, kv.Value));
		return list;
	}
}
