namespace ComponentEngine
{
	/// <summary>
	/// What ActionComponent is playing; Free is 0.
	/// </summary>
	public enum ActorStatus
	{
		Free = 0,
		PlayAction,
		PlayHit,
		PlayDeath,
		PlaySpecifiedAnimation,
	}
}
