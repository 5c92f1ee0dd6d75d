/// <summary>
/// The singleton of the clickable-box overlay. Nothing in this build opens a box, so it holds no
/// per-scene data: FreeData, called by SceneManager.FreeScene, has nothing to release.
/// </summary>
public class ClickBoxGUI
{
	private static ClickBoxGUI instance;

	public static ClickBoxGUI Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ClickBoxGUI();
			}
			return instance;
		}
	}

	public void FreeData()
	{
	}
}
