/*
 * Applies one instant hit. start turns the formula into base damage and lets the attacker's combat
 * part adjust it along with a crit factor. It then clamps the damage to the target's remaining HP,
 * applies it with a prompt and hatred, fires back-hit and hurt conditions for the local player,
 * and heals the attacker by its per-mille life recovery; update ends the element at once.
 */
using UnityEngine;
using System;

namespace ComponentEngine
{
	public sealed class HurtElemImplement : ElemImplement
	{
		private string formula;
		private DomeUnitCore attacker;
		private SkillHelper skill;
		private Bullet bullet;
		
		public HurtElemImplement(HurtElem hurtElem, DomeUnitCore unit, DomeUnitCore attacker, SkillHelper skill, Bullet bullet)
		{
			elem_data = hurtElem;
			formula = hurtElem.formula;
			this.unit = unit;
			this.attacker = attacker;
			this.skill = skill;
			this.bullet = bullet;
		}
				
		public override void start()
		{
			// The formula result is rounded to int before the attacker's base-damage pass;
			// CalcBaseDamage may rewrite both value and critFactor.
			int value = Convert.ToInt32(FightManager.CalculatorValue(formula, attacker, unit, skill, bullet));
			float critFactor = 0;
			// UnityEngine.Random.value supplies a roll between 0 and 1 for CalcBaseDamage.
			attacker.CombatPart.CalcBaseDamage(ref critFactor, ref value, unit.CombatPart, UnityEngine.Random.value);
			
			if (unit.IsDead || value <= 0)
				return;		
			
			if (unit.CombatPart.iCurrHp <= 0)
				return;
			
			int finalvalue = unit.CombatPart.CalcFinalDamage(attacker.CombatPart, value);
			// Damage never exceeds current HP, e.g. 300 against 120 HP deals 120. The clamped
			// value also drives hatred and life recovery.
			if(finalvalue >= unit.CombatPart.iCurrHp)
				finalvalue = unit.CombatPart.iCurrHp;
			// This vector points from target to attacker, so an angle over 90 degrees from the
			// target's forward means the attacker is behind it.
			Vector3 position = attacker.Position.CurrPosition - unit.Position.CurrPosition;
			bool back = Vector3.Angle(unit.Transform.forward, position) > 90 ? true : false;
			
			// Only player attackers can count as hitting from behind.
			if(attacker.uType != EUnitType.EPlayer)
				back = false;
			
			if(back && attacker.iRealId == DomeSceneCore.Instance.LocalPlayerId)
				DomeSceneCore.Instance.CheckCondition(EConditionType.EBackHitMoreThan);
			
			if(unit.iRealId == DomeSceneCore.Instance.LocalPlayerId)
				DomeSceneCore.Instance.CheckCondition(EConditionType.EHurtTimeLessThan);
			
			// The third argument and the prompt flag are both false only when CalcBaseDamage set
			// critFactor to 1000.
			unit.CombatPart.ChangeAttribute(EnumAttrType.iCurrHp, -finalvalue, critFactor != 1000);
			unit.Draw.AddPromptMsg(new CombatPromptMsg(attacker, finalvalue, true, critFactor != 1000, false, back));
			// Hatred rises by the clamped damage, and only on units that have AI.
			if(unit.AI != null){unit.AI.ModifyHatred(attacker, finalvalue);}
			
			//单位hp不足时不恢复
			
			int rec_hp = 0;
			if(attacker.CombatPart.fAttackRecHp > 0 && attacker.CombatPart.iCurrHp > 0)
			{
				// fAttackRecHp is per mille of damage dealt, with a floor of 1. For example, 250
				// damage at 100 gives 25, and 5 damage at 100 gives 0.5, raised to 1.
				rec_hp = Mathf.Max(1, (int)(finalvalue * attacker.CombatPart.fAttackRecHp * 0.001f));
				attacker.CombatPart.ChangeAttribute(EnumAttrType.iCurrHp, rec_hp, false);
				unit.Draw.AddPromptMsg(new CombatPromptMsg(attacker, rec_hp, false, false, false, false));
			}
		}
		
		public override bool update (float delta)
		{
			return true;
		}
	}
}
