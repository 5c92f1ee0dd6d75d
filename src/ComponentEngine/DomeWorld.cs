namespace ComponentEngine
{
	/// <summary>
	/// Event ids of UnitDisplayManagerComponent's distance checkers.
	/// </summary>
	public static class DomeWorld
	{
		public const int UI_DIS_MODIFY = 1;
		public const int UI_PLAYER_BODY_MODIFY = 2;
		public const int UI_OTHER_BODY_MODIFY = 3;
		public const int UNIT_LEAVE_MODIFY = 4;
	}
}
