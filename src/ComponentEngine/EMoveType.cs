namespace ComponentEngine
{
	/// <summary>
	/// EWalk steps toward a point, EJump puts the unit there, ETell only reports a position, and
	/// EWaypoint travels along a navigation path.
	/// </summary>
	public enum EMoveType
	{
		EWalk,
		EJump,
		ETell,
		EWaypoint,
	}
}
