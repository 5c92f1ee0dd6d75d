using UnityEngine;

/// <summary>
/// One item of a reward as the stage info window shows it; the window loads and frees icon.
/// </summary>
public class AwardShow
{
	public string strName;
	public string strDes;
	public string strIcon;
	public Texture2D icon;
	public int iQuality;
	public int iCount;
}
