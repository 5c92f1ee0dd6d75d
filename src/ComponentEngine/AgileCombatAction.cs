namespace ComponentEngine
{
	/// <summary>
	/// A skill action during which the unit may move or turn (canMove, canRot).
	/// </summary>
	public class AgileCombatAction : CombatAction
	{
		public AgileCombatAction(DomeUnitCore unit, AttackData attack) : base(unit, attack)
		{
		}

		public AgileCombatAction(DomeUnitCore unit, SkillHelper skill_helper) : base(unit, skill_helper)
		{
		}
	}
}
