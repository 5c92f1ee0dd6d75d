using UnityEngine;

/// <summary>
/// A cached icon or prefab of Resource with a use count: the load counts as the first use,
/// Process(true) adds one, Process(false) takes one away and returns true once no use is left,
/// when the cache drops the entry. iType is the kind the caller gives (10 icon, 20 prefab).
/// </summary>
public class GameResource
{
	public Texture2D tex;
	public GameObject go;
	public int iType;
	private int iUseCount = 1;

	public GameResource(Texture2D tex, int type)
	{
		this.tex = tex;
		iType = type;
	}

	public GameResource(GameObject go, int type)
	{
		this.go = go;
		iType = type;
	}

	public bool Process(bool bUse)
	{
		iUseCount += bUse ? 1 : -1;
		if (iUseCount > 0)
		{
			return false;
		}
		tex = null;
		go = null;
		return true;
	}
}
