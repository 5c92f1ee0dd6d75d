/// <summary>
/// Events of FullScreenGUI.
/// </summary>
public enum FullScreenGUIEvents
{
	RETURN = 0
}
