/// <summary>
/// Texture ids in the "TenDigAwardGUI" layout, numbered like the rects they fill.
/// </summary>
public enum TENDIG_TEXS
{
	TEX_BG = 2,
	TEX_TITLE_BG = 3,
	TEX_SHORT_LINE = 4,
	TEX_UNKNOW_PROPS = 5,
	TEX_SHOW_PROPS_BG = 6,
	TEX_DIG_MONEY = 13,
	TEX_TITLE = 17,
	TEX_SPECIAL = 18,
	TEX_SQUARE = 84
}
