namespace ComponentEngine
{
	/// <summary>
	/// Stage conditions, as ti_tongguan_tiaojian numbers them (a short). A fail condition is its
	/// finish condition plus 100: DomeSceneCore.CheckCondition hands the fail condition the events of
	/// the type 100 below it. BaseCondition's default texts use the names without the E, which stand
	/// for the same values.
	/// </summary>
	public enum EConditionType
	{
		EInTime = 1,
		EKillMonster = 2,
		EBattleNumber = 3,
		EBackHitMoreThan = 4,
		EHpMoreThan = 5,
		EHurtTimeLessThan = 6,
		EDestroyTower = 7,
		EFinishEscort = 8,
		EUseSkill = 9,
		EWithFashion = 10,
		EWithPet = 11,
		EWithPetCount = 12,
		EFinishFuben = 13,
		EShiftTimeLessThan = 14,

		EOutTime = EInTime + 100,
		EHpLessThan = EHpMoreThan + 100,
		EHurtTimeMoreThan = EHurtTimeLessThan + 100,
		ELoseTower = EDestroyTower + 100,
		LoseEscort = EFinishEscort + 100,
		EShiftTimeMoreThan = EShiftTimeLessThan + 100,

		InTime = EInTime,
		KillMonster = EKillMonster,
		BattleNumber = EBattleNumber,
		BackHitMoreThan = EBackHitMoreThan,
		HpMoreThan = EHpMoreThan,
		HurtTimeLessThan = EHurtTimeLessThan,
		DestroyTower = EDestroyTower,
		FinishEscort = EFinishEscort,
		UseSkill = EUseSkill,
		FinishFuben = EFinishFuben,
		ShiftLessThan = EShiftTimeLessThan,
		OutTime = EOutTime,
		HpLessThan = EHpLessThan,
		HurtTimeMoreThan = EHurtTimeMoreThan,
		ShiftMoreThan = EShiftTimeMoreThan,
		LoseTower = ELoseTower,
	}
}
