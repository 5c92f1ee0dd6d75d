using UnityEngine;

/// <summary>
/// Strengthening hub (强化总界面, GUI id 54). Nothing opens it: ModelViewSync hands a model to it,
/// and to its pet panel (petGUI), only where such a window is open.
/// </summary>
public class ActivityMainGUI
{
	public PetGUI petGUI;

	public void SetModel(GameObject character)
	{
	}
}
