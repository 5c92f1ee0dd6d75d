namespace ComponentEngine
{
	/// <summary>
	/// A monster's or tower's small type, stored as a byte in the tables.
	/// </summary>
	public enum EMonsterType
	{
		ENormal = 0,
		EElite = 1,
		EBoss = 2,
		EWorldBoss = 3,
		E_Boss = EBoss,
	}
}
