/*
 * Applies an instant heal. start evaluates the formula for attacker, target, skill and bullet,
 * adds the result to the target's current HP and posts a prompt, and update ends the element at
 * once.
 */
using UnityEngine;
using System;


namespace ComponentEngine
{
	public sealed class CureElemImplement : ElemImplement
	{
		private string formula;
		private DomeUnitCore attacker;
		private SkillHelper skill;
		private Bullet bullet;
		
		public CureElemImplement(CureElem cureElem, DomeUnitCore unit, DomeUnitCore attacker, SkillHelper skill, Bullet bullet)
		{
			formula = cureElem.formula;
			this.unit = unit;
			this.attacker = attacker;
			this.skill = skill;
			this.bullet = bullet;
			elem_data = cureElem;
		}
				
		public override void start()
		{
			int value = Convert.ToInt32(FightManager.CalculatorValue(formula, attacker, unit, skill, bullet));
			
			// No heal and no prompt happen when the target is dead, is at zero or less HP, or the
			// result is zero or negative.
			if (unit.IsDead || value <= 0)
				return;
			
			if (unit.CombatPart.iCurrHp <= 0)
				return;

			unit.CombatPart.ChangeAttribute(EnumAttrType.iCurrHp, value, false);
			unit.Draw.AddPromptMsg(new CombatPromptMsg(attacker, value, false, false, false, false));
		}
		
		public override bool update (float delta)
		{
			// All work is done in start, so the element finishes on its first update.
			return true;
		}
	}
}
