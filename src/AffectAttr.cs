/*
 * Turns an attribute type and its integer value into a label and a value text for display. The
 * constructor works both out once and stores them beside the raw pair, and the two static helpers
 * can also be called alone.
 */
using ComponentEngine;

/// <summary>
/// One attribute bonus of a fashion, with its label and shown value. Stats kept in tenths of a
/// percent (defence, crit, rates) show as percent: 250 shows as "25%".
/// </summary>
public class AffectAttr
{
	public EnumAttrType eAttrType;
	public int AffectValue;
	public string strAffectAttr;
	public string strAffectValue;

	public AffectAttr(EnumAttrType type, int value)
	{
		eAttrType = type;
		AffectValue = value;
		strAffectAttr = GetAttrName(type);
		strAffectValue = GetAttrValue(type, value);
	}

	public static string GetAttrName(EnumAttrType type)
	{
		switch (type)
		{
		case EnumAttrType.iCurrHp:
		case EnumAttrType.iMaxHp: return S._("生    命:");
		case EnumAttrType.iMaxEnergy: return S._("能    量:");
		case EnumAttrType.iAttack: return S._("攻    击:");
		case EnumAttrType.iDefense: return S._("防    御:");
		case EnumAttrType.iCrit: return S._("暴    击:");
		case EnumAttrType.iDodge: return S._("闪    避:");
		case EnumAttrType.iHit: return S._("命    中:");
		case EnumAttrType.iTenacity: return S._("韧    性:");
		case EnumAttrType.iPoFang: return S._("破    防:");
		case EnumAttrType.fRecoveryHp: return S._("生命恢复:");
		case EnumAttrType.fRecEnergy: return S._("能量恢复:");
		case EnumAttrType.fAttackRecHp: return S._("攻击吸血:");
		case EnumAttrType.fAttackRecEnergy: return S._("攻击聚能:");
		case EnumAttrType.fHarmAddRate: return S._("伤害加成:");
		case EnumAttrType.fHarmRedRate: return S._("伤害减免:");
		case EnumAttrType.fCritHurtRate: return S._("暴击伤害:");
		case EnumAttrType.fMoveSpeed: return S._("移动速度:");
		case EnumAttrType.fReduceSkillCold: return S._("技能冷却减:");
		case EnumAttrType.fZeroSkillCold: return S._("技能无冷却率:");
		}
		// Any type not listed above shows its enum member name, so the label is never null.
		return type.ToString();
	}

	public static string GetAttrValue(EnumAttrType type, int value)
	{
		switch (type)
		{
		case EnumAttrType.iDefense:
		case EnumAttrType.iCrit:
		case EnumAttrType.fRecoveryHp:
		case EnumAttrType.fRecEnergy:
		case EnumAttrType.fHarmAddRate:
		case EnumAttrType.fHarmRedRate:
		case EnumAttrType.fCritHurtRate:
		case EnumAttrType.fReduceSkillCold:
		case EnumAttrType.fZeroSkillCold:
			// Scales tenths to percent and rounds to a whole number: 4 gives 0.4 and shows as
			// "0%", and 1000 shows as "100%".
			return string.Format("{0:f0}%", value * 0.1f);
		}
		// Every other type, iAttack and iDodge among them, shows the raw integer with no percent
		// sign.
		return value.ToString();
	}
}
