using ComponentEngine;

/// <summary>
/// A unit's own state of one skill it can cast: slot, cooldown, energy cost and attack range.
/// </summary>
public class SkillData
{
	public int iBaseSkillId;
	public int iRealSkillId;
	public int iPos;
	public float fColdTime;
	public float fCurrColdTime;
	public float lastColdTime;
	public float fMinAttackRange;
	public float fMaxAttackRange;

	/// <summary>
	/// The energy a cast takes: the skill asset's cost_energy, 0 until the asset has loaded.
	/// </summary>
	public int iCostEnergy
	{
		get
		{
			Skill skill = FightManager.Instance.GetSkill(iBaseSkillId);
			return skill != null ? skill.cost_energy : 0;
		}
	}

	/// <summary>
	/// Takes the new settings of the same skill; a cooldown that is running goes on.
	/// </summary>
	public void Refresh(SkillData skill)
	{
		iRealSkillId = skill.iRealSkillId;
		iPos = skill.iPos;
		fColdTime = skill.fColdTime;
		fMinAttackRange = skill.fMinAttackRange;
		fMaxAttackRange = skill.fMaxAttackRange;
	}
}
