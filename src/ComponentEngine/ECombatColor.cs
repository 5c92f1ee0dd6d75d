namespace ComponentEngine
{
	/// <summary>
	/// Damage number colours; the values are the codes Utils.GetCombatPromptColor returns (a crit adds 10).
	/// </summary>
	public enum ECombatColor
	{
		ERed = 1,
		EYellow = 2,
		EWhite = 3,
		EGreen = 4,
		EDodge = 5,
		ECritRed = 11,
		ECritYellow = 12,
		ECritWhite = 13,
	}
}
