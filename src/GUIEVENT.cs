/// <summary>
/// Button events of the dig result and story screens. Events below
/// CLICK_GOTOWORLDMAP_START_VALUE play the click sound.
/// </summary>
public enum GUIEVENT
{
	CLICK_CLOSE_BUTTON = 0,
	CLICK_ONE_DIG_BUTTON = 1,
	CLICK_TEN_DIG_BUTTON = 2,
	CLICK_PROPS_ICON = 3,
	CLICK_GOTOWORLDMAP_START_VALUE = 101
}
