/// <summary>
/// Player stats of one level, a row of ti_juese_dengji.
/// </summary>
public class LevelUpData
{
	/// <summary>
	/// iLevel identifies the row; every other field holds that level's value.
	/// </summary>
	public int iLevel;
	public int iMaxHp;
	public int iMaxEnergy;
	public int iAttack;
	public int iDefense;
	public int iPoFang;
	public int iHit;
	public int iDodge;
	public int iCrit;
	public int iTenacity;
	/// <summary>
	/// Although these names start with f, the fields from here to fAttackInterval are stored as
	/// int; only fArmorRecovery is a float.
	/// </summary>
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
	public int iUpdateExperience;
}
