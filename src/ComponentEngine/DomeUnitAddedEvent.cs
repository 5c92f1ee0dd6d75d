namespace ComponentEngine
{
	/// <summary>
	/// Marker: the scene calls its listeners through the matching DomeScene*Event interface.
	/// </summary>
	public interface DomeUnitAddedEvent : DomeInterface
	{
	}
}
