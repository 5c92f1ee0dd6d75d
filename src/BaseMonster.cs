using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;

/// <summary>
/// Monster template, a row of ti_guaiwu.
/// </summary>
public class BaseMonster
{
	public int iTemplateID;
	public string strName;
	public string strIcon;
	public string strModel;
	public short iLevel;
	public EMonsterType Type;
	public bool isHaveSlowMotion;
	public int iCamp;

	public int iMaxHp;
	public int iMaxEnergy;
	public int iAttack;
	public int iDefense;
	public int iPoFang;
	public int iHit;
	public int iDodge;
	public int iCrit;
	public int iTenacity;
	public int fRecoveryHp;
	public int fRecoveryEnergy;
	public int fAttackRecHp;
	public int fAttackRecEnergy;
	public int fHarmAddRate;
	public int fHarmRedRate;
	public int fCritHurtRate;
	public int fMoveSpeed;
	public int fReduceSkillCold;
	public int fAttackInterval;
	public int iDefenseNeed;
	public int iCritNeed;
	public int iDodgeNeed;
	public int iMaxArmor;
	public float fArmorRecovery;
	public float fAlertRange;
	public float fChaseRange;

	public string strAiScript;
	public int[] iEvent;
	public string strDes;
	public float fVisualScale;
	public int[] skills;
	public string[] skins;
	public float fScale;
	public string strSkinTex;
	public int iBlindVisual;
	public int iBornVisual;
	public int iBornAction;
	public int iHitVisual;
	public int iNormalDeathVisual;
	public int iCritDeathVisual;
	public Color skilColor;

	// Drop reward ids by how often the stage has been cleared, ascending.
	private int[] dropTimes;
	private int[] dropIds;

	/// <summary>
	/// "times,rewardId|…": the reward with the highest times not above the stage's clear count
	/// applies, so "0,101|1,102" drops 101 until the first clear and 102 after. "~" or "" drops
	/// nothing.
	/// </summary>
	public void SetDropData(string str)
	{
		List<int> times = new List<int>();
		List<int> ids = new List<int>();
		if (str != null)
		{
			foreach (string one in str.Split('|'))
			{
				string[] kv = one.Split(',');
				int t, id;
				if (kv.Length < 2 || !int.TryParse(kv[0], out t) || !int.TryParse(kv[1], out id))
					continue;
				int pos = 0;
				while (pos < times.Count && times[pos] <= t)
					pos++;
				times.Insert(pos, t);
				ids.Insert(pos, id);
			}
		}
		dropTimes = times.ToArray();
		dropIds = ids.ToArray();
	}

	/// <summary>
	/// Reward id for a stage cleared curr_time times; 0 when no entry applies.
	/// </summary>
	public int GetDropId(int curr_time)
	{
		int id = 0;
		for (int i = 0; dropTimes != null && i < dropTimes.Length && dropTimes[i] <= curr_time; i++)
		{
			id = dropIds[i];
		}
		return id;
	}

	/// <summary>
	/// Skill ids separated by ',' or '|'; entries that are not numbers are skipped.
	/// </summary>
	public void SetSkill(string str)
	{
		List<int> list = new List<int>();
		if (str != null)
		{
			foreach (string one in str.Split(',', '|'))
			{
				int id;
				if (int.TryParse(one, out id))
					list.Add(id);
			}
		}
		skills = list.ToArray();
	}
}
