namespace ComponentEngine
{
	/// <summary>
	/// Bits YarnFabric returns when it places an affair or action; 0 means nothing was placed.
	/// </summary>
	public enum PlaceResult : uint
	{
		RESULT_FLAG_PLACED = 1,
		RESULT_FLAG_SQUEEZED = 2,
	}
}
