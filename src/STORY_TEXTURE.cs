/// <summary>
/// Texture ids in the "StoryGUI" layout, clear of the word and sword textures (7 to 20).
/// </summary>
public enum STORY_TEXTURE
{
	TEX_BG = 1,
	TEX_FADE = 3,
	TEX_CLOUD2 = 4,
	TEX_CLOUD1 = 5,
	TEX_PLAYER = 6
}
