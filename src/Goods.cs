using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An amount of one item (a cost, a prize, a dig result), with the item's name, quality and icon
/// from the item table (PropsManager.GetPropBaseInfo).
/// </summary>
public class Goods
{
	public int iPropId;
	public int NeedCount;
	public string strName = string.Empty;
	public string strDes = string.Empty;
	public string strIcon;
	public byte bQuality;
	public Texture2D icon;
	/// <summary>
	/// "owned/needed", set by UpNeed.Check.
	/// </summary>
	public string strCount = string.Empty;
	public bool isOrigionSystemOpen = true;

	/// <summary>
	/// Items 1 to 9 (currencies) use the built-in currency icons, as Props.LoadIcon does.
	/// </summary>
	public void LoadIcon(bool free)
	{
		bool economic = iPropId > 0 && iPropId < 10;
		if (free)
		{
			if (icon != null && !economic)
				Resource.FreeIcon(strIcon);
			icon = null;
		}
		else if (icon == null)
		{
			icon = economic ? CommonTexture2.EconomicIcon[Mathf.Clamp(iPropId, 0, CommonTexture2.EconomicIcon.Length - 1)] : Resource.GetIcon(strIcon, 60, 60);
		}
	}

	/// <summary>
	/// Grants NeedCount x times of the item. gotProps gets the granted item appended, so several
	/// calls can share one list; tips shows it in the "obtained" ticker.
	/// </summary>
	public void HandleGetGoods(ref Props[] gotProps, int times = 1, bool tips = true)
	{
		int count = NeedCount * times;
		PropsManager.HandleGetProps(iPropId, count);
		Props prop = PropsManager.CreateProps(iPropId, count);
		List<Props> list = gotProps == null ? new List<Props>() : new List<Props>(gotProps);
		list.Add(prop);
		gotProps = list.ToArray();
		if (tips)
		{
			GetPropsTipsGUI.Instance.SetShowProps(prop);
		}
	}

	/// <summary>
	/// Leads the player to where the item can be had (the shop for currencies).
	/// </summary>
	public void GotoBuy()
	{
		IGUI gui = Control.guiManager.GetCurrentGUI();
		PropsManager.HandleToGetProps(iPropId, gui != null ? gui.GetGUIData().id : 0);
	}
}
