/// <summary>
/// Events shared by the tip windows.
/// </summary>
public enum GUIEventType
{
	guiClose = 0
}
