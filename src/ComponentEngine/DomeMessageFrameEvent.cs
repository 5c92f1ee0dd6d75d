namespace ComponentEngine
{
	/// <summary>
	/// An event that DomeMessageFrameBase packs into a frame.
	/// </summary>
	public interface DomeMessageFrameEvent
	{
	}
}
