using UnityEngine;

/// <summary>
/// A time-limited pack of ti_xianshi_libao: the shop offer it sells and the tab it shows in the
/// gift window (normal and selected icons).
/// </summary>
public class TimeLimitGift
{
	public int iGiftId;
	public int iStoreId;
	public StoreData storeData;
	public string strNormalIcon;
	public string strActiveIcon;
	public Rect rect;
	public GUIStyle style;
	public Texture activeIcon;

	public void LoadIcon()
	{
		style = new GUIStyle();
		style.normal.background = Resource.GetIcon(strNormalIcon, 60, 60);
		activeIcon = Resource.GetIcon(strActiveIcon, 60, 60);
		style.active.background = (Texture2D)activeIcon;
	}

	public void FreeIcon()
	{
		if (style != null)
		{
			Resource.FreeIcon(strNormalIcon);
			Resource.FreeIcon(strActiveIcon);
		}
		style = null;
		activeIcon = null;
	}
}
