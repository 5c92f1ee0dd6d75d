/// <summary>
/// Rect ids of FullScreenGUI's own controls in the "FullScreenGUI" layout, clear of the ids the
/// shared top bar reads from the same layout (GUIManager.InitEconomicGuiRes, DrawEconomic).
/// </summary>
public enum FullScreenGUIRect
{
	TITLE = 40,
	RETURN = 41
}
