/// <summary>
/// Rect ids in the "TenDigAwardGUI" layout. The ids shared with OneDigAwardGUI (buttons, prices,
/// labels, close) have the same numbers there; REC_AWARD_GROUP is also the scroll area (rect 21).
/// </summary>
public enum TENDIG_RECTS
{
	REC_BG = 2,
	REC_TITLE_BG = 3,
	REC_SHORT_LINE = 4,
	REC_UNKNOW_PROPS = 5,
	REC_SHOW_PROPS_BG = 6,
	REC_HIDE_PROPS_BG = 7,
	REC_ONE_DIG = 11,
	REC_TEN_DIG = 12,
	REC_ONE_DIG_SLIVER = 13,
	REC_TEN_DIG_SLIVER = 14,
	REC_ONE_DIG_PRICE = 15,
	REC_TEN_DIG_PRICE = 16,
	REC_TITLE = 17,
	REC_TEN_SPECIAL = 18,
	REC_ONE_DIG_STR = 19,
	REC_TEN_DIG_STR = 20,
	REC_AWARD_GROUP = 21,
	REC_PROPS_NUM = 23,
	REC_PROPS_NAME = 37,
	REC_CLOSE = 87
}
