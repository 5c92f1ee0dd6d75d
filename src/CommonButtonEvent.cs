/// <summary>
/// Event numbers from FocusIndex up are not button clicks and play no click sound.
/// </summary>
public enum CommonButtonEvent
{
	FocusIndex = 101
}
