/// <summary>
/// Events of FubenInfoGUI; those below Power_ESC play the click sound.
/// </summary>
public enum FubenInfoGUIEvents
{
	CLOSE = 0,
	GO,
	OPEN_AWARDINFO,
	Power_ESC = 101
}
