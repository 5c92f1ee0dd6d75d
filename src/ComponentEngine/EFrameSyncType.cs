namespace ComponentEngine
{
	/// <summary>
	/// The kind of a FrameSync record.
	/// </summary>
	public enum EFrameSyncType
	{
		EAttack,
		EMove,
		ETravel,
		EHit,
		EHitDamage,
		EHitEffect,
		EShift,
		EEmit,
		EDeath,
		ERevive,
		EStatusSync,
		EAi,
		ERoleSync,
		EAppendBonus,
		ERemoveBonus,
		EDungeonStarSync,
	}
}
