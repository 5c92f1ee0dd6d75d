namespace ComponentEngine
{
	/// <summary>
	/// One attack a unit has made, keyed by its attack number, so a later hit finds the skill it
	/// came from and is handled once.
	/// </summary>
	public class AttackCache
	{
		public int iAttackNumber;
		public int iBaseSkillId;
		public bool hadHandleHit;
	}
}
