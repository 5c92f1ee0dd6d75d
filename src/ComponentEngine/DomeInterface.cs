namespace ComponentEngine
{
	/// <summary>
	/// Marks the listener interfaces: DomeComponentMeta registers a component under each interface
	/// it implements that extends this one.
	/// </summary>
	public interface DomeInterface
	{
	}
}
