/// <summary>
/// A unit's own state of one skill it can cast: slot, cooldown, energy cost and attack range.
/// </summary>
public class SkillData
{
	public int iBaseSkillId;
	public int iRealSkillId;
	public int iPos;
	public int iCostEnergy;
	public float fColdTime;
	public float fCurrColdTime;
	public float lastColdTime;
	public float fMinAttackRange;
	public float fMaxAttackRange;

	/// <summary>
	/// Takes the new settings of the same skill; a cooldown that is running goes on.
	/// </summary>
	public void Refresh(SkillData skill)
	{
		iRealSkillId = skill.iRealSkillId;
		iPos = skill.iPos;
		iCostEnergy = skill.iCostEnergy;
		fColdTime = skill.fColdTime;
		fMinAttackRange = skill.fMinAttackRange;
		fMaxAttackRange = skill.fMaxAttackRange;
	}
}
