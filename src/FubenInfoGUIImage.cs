/// <summary>
/// Texture ids in the "FubenInfoGUI" layout.
/// </summary>
public enum FubenInfoGUIImage
{
	BG = 1,
	FIGURE,
	DETAIL_BG,
	TITLE_BG,
	PLIST_BG,
	ARROW_DARK_RIGHT,
	CONDITIONCIRCLE,
	ICON_BLACKBG,
	PLIST_BTN,
	PLIST_BTN_CLICK
}
