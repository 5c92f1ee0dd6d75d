/// <summary>
/// Rect ids in the "StoryGUI" layout that have a name; close is 87 as on the other screens.
/// </summary>
public enum STORY_REC
{
	REC_CLOSE = 87
}
