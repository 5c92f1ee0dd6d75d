namespace ComponentEngine
{
	/// <summary>
	/// Which edges a DisChecker reports: both, entering only, or leaving only.
	/// </summary>
	public enum ECheckerModel
	{
		EAll,
		EEntrance,
		EExit,
		EEnter = EEntrance,
	}
}
