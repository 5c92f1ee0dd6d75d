using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;

/// <summary>
/// A weapon, clothes or headwear of ti_shizhuang. Its bonuses are those of its level row plus its
/// star row (ti_shizhuang_shengji); the next rows give the upgrade costs and requirements, and a
/// star row may change the model and its rim colour. A weapon carries its skill bar.
/// </summary>
public class Fashion
{
	/// <summary>
	/// One upgrade row: the bonuses at that level or star and what reaching it takes.
	/// </summary>
	public class UpRow
	{
		public Dictionary<EnumAttrType, int> attrs = new Dictionary<EnumAttrType, int>();
		public UpNeed need;
		public UpLimit limit;
		public int iStarLimitLevel;
		public string strModel;
		public string strRimColor;
	}

	public int iId;
	public EFashionType Type;
	public string strName;
	public string strDes;
	public string strIcon;
	public string strGet;
	public byte bQuality;
	public string strWeaponFlag = "-1";
	public string strBaseModel;
	public string strBaseRimColor;
	public string strModel;
	public Color rimColor;
	public Texture2D icon;

	public SkillItem[] equipSkills;
	public SkillColdState[] equipSkillColdState;
	public float fRecordTime;

	public bool HadGet;
	public bool onStatus;
	public int iLevel = 1;
	public int iStar;
	public int iStarLimitLevel;
	public Dictionary<int, UpRow> levelRows = new Dictionary<int, UpRow>();
	public Dictionary<int, UpRow> starRows = new Dictionary<int, UpRow>();

	public List<AffectAttr> currAttrs = new List<AffectAttr>();
	public UpNeed toGetNeed;
	public UpNeed buyNeed;
	public UpNeed levelUpNeed;
	public UpNeed starUpNeed;
	public UpLimit levelUpLimit = new UpLimit(null);
	public UpLimit starUpLimit = new UpLimit(null);
	public bool existLevelUpData;
	public bool existStarUpData;
	public Dictionary<string, string> strNextLevelAttr = new Dictionary<string, string>();
	public Dictionary<string, string> strNextStarAttr = new Dictionary<string, string>();
	public bool canGet;
	public bool canBuy;
	public bool canLevelUp;
	public bool canStarUp;

	/// <summary>
	/// Refreshes bonuses, look and next-upgrade data after a level or star change.
	/// </summary>
	public void CalcCurrAttr()
	{
		UpRow level = Row(levelRows, iLevel);
		UpRow star = Row(starRows, iStar);
		UpRow nextLevel = Row(levelRows, iLevel + 1);
		UpRow nextStar = Row(starRows, iStar + 1);

		Dictionary<EnumAttrType, int> curr = Sum(level, star);
		currAttrs.Clear();
		foreach (KeyValuePair<EnumAttrType, int> kv in curr)
			currAttrs.Add(new AffectAttr(kv.Key, kv.Value));

		strModel = star != null && star.strModel != "~" ? star.strModel : strBaseModel;
		rimColor = ParseColor(star != null && star.strRimColor != "~" ? star.strRimColor : strBaseRimColor);
		iStarLimitLevel = 0;
		if (star != null)
			iStarLimitLevel = star.iStarLimitLevel;
		else
			foreach (int lv in levelRows.Keys)
				iStarLimitLevel = Mathf.Max(iStarLimitLevel, lv);

		existLevelUpData = nextLevel != null;
		levelUpNeed = nextLevel != null ? nextLevel.need : null;
		levelUpLimit = nextLevel != null ? nextLevel.limit : new UpLimit(null);
		NextAttr(strNextLevelAttr, curr, nextLevel != null ? Sum(nextLevel, star) : null);

		existStarUpData = nextStar != null;
		starUpNeed = nextStar != null ? nextStar.need : null;
		starUpLimit = nextStar != null ? nextStar.limit : new UpLimit(null);
		NextAttr(strNextStarAttr, curr, nextStar != null ? Sum(level, nextStar) : null);
	}

	/// <summary>
	/// Whether each upgrade, the unlock and the purchase can be paid for.
	/// </summary>
	public void CheckNeed()
	{
		if (HadGet)
		{
			canLevelUp = existLevelUpData && (levelUpNeed == null || levelUpNeed.Check());
			canStarUp = existStarUpData && (starUpNeed == null || starUpNeed.Check());
			levelUpLimit.Check();
			starUpLimit.Check();
		}
		else
		{
			canGet = toGetNeed != null && toGetNeed.goods != null && toGetNeed.Check();
			canBuy = buyNeed != null && buyNeed.goods != null && buyNeed.Check();
		}
	}

	public void LoadIcon(bool free)
	{
		if (free)
		{
			if (icon != null)
				Resource.FreeIcon(strIcon);
			icon = null;
		}
		else if (icon == null)
		{
			icon = Resource.GetIcon(strIcon, 60, 60);
		}
		foreach (UpNeed need in new UpNeed[] { toGetNeed, buyNeed, levelUpNeed, starUpNeed })
		{
			if (need != null)
				need.LoadIcon(free);
		}
	}

	private static UpRow Row(Dictionary<int, UpRow> rows, int key)
	{
		return rows.ContainsKey(key) ? rows[key] : null;
	}

	private static Dictionary<EnumAttrType, int> Sum(UpRow a, UpRow b)
	{
		Dictionary<EnumAttrType, int> sum = new Dictionary<EnumAttrType, int>();
		foreach (UpRow row in new UpRow[] { a, b })
		{
			if (row == null)
				continue;
			foreach (KeyValuePair<EnumAttrType, int> kv in row.attrs)
				sum[kv.Key] = (sum.ContainsKey(kv.Key) ? sum[kv.Key] : 0) + kv.Value;
		}
		return sum;
	}

	/// <summary>
	/// Each bonus with its rise shown in orange, as the pet window shows its next level; empty at the
	/// top. The list is refilled in place, so an open window showing it follows an upgrade.
	/// </summary>
	private static void NextAttr(Dictionary<string, string> show, Dictionary<EnumAttrType, int> curr, Dictionary<EnumAttrType, int> next)
	{
		show.Clear();
		if (next == null)
			return;
		foreach (KeyValuePair<EnumAttrType, int> kv in next)
		{
			int now = curr.ContainsKey(kv.Key) ? curr[kv.Key] : 0;
			string value = AffectAttr.GetAttrValue(kv.Key, now);
			if (kv.Value > now)
				value += string.Format("<color=orange>+{0}</color>", AffectAttr.GetAttrValue(kv.Key, kv.Value - now));
			show[AffectAttr.GetAttrName(kv.Key)] = value;
		}
	}

	/// <summary>
	/// "r,g,b" in 0..255; anything else gives no rim colour.
	/// </summary>
	private static Color ParseColor(string str)
	{
		string[] rgb = str != null ? str.Split(',') : new string[0];
		float r, g, b;
		if (rgb.Length < 3 || !float.TryParse(rgb[0], out r) || !float.TryParse(rgb[1], out g) || !float.TryParse(rgb[2], out b))
			return new Color(0f, 0f, 0f, 0f);
		return new Color(r / 255f, g / 255f, b / 255f);
	}
}
