using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item table (ti_daoju) and the items the player owns. Items 1 and 2 are the ingots and
/// coins of the Record and item 3 is experience; every other item is counted here and saved as
/// "id,count|…" in PROP_STATE.
/// </summary>
public static class PropsManager
{
	public const int PROPS_INGOT = 1;
	public const int PROPS_COINS = 2;
	public const int PROPS_EXP = 3;

	private static Dictionary<int, Props> allProps = new Dictionary<int, Props>();
	private static Dictionary<int, int> hadProps = new Dictionary<int, int>();

	/// <summary>
	/// Reads ti_daoju.dat, then the saved counts when a save exists. Must run after the resource
	/// names (ti_sucai) and the GUI names (CommonTexture2.LoadGUIIcons), and before every table
	/// whose costs or prizes name items.
	/// </summary>
	public static void LoadAllPropsFromDat()
	{
		allProps.Clear();
		hadProps.Clear();
		FileIO file = new FileIO("ti_daoju.dat");
		if (file.CheckFile())
		{
			try
			{
				int count = file.GetShort();
				Debuger.Log("ti_daoju = " + count);
				for (int i = 0; i < count; i++)
				{
					Props prop = new Props();
					prop.iTempleteId = file.GetInt();
					prop.strName = file.GetString();
					prop.strIcon = Resource.GetResourceName(file.GetInt());
					prop.strModel = Resource.GetResourceName(file.GetInt());
					prop.strDes = file.GetString();
					prop.iBigType = file.GetByte();
					prop.iMaxStack = file.GetInt();
					prop.iQuality = file.GetByte();
					prop.iLevel = file.GetShort();
					prop.strEvent = file.GetString();
					prop.InitOrigon(file.GetString());
					allProps[prop.iTempleteId] = prop;
				}
			}
			catch (Exception e)
			{
				Debuger.Log(e.ToString());
			}
			file.Close();
		}

		if (!Control.isHadRecord)
			return;
		string state = PlayerPrefs.GetString(RecordId.PROP_STATE);
		foreach (string one in state.Split('|'))
		{
			string[] kv = one.Split(',');
			int id, had;
			if (kv.Length >= 2 && int.TryParse(kv[0], out id) && int.TryParse(kv[1], out had))
				hadProps[id] = had;
		}
	}

	public static void SaveHadProp()
	{
		string state = string.Empty;
		foreach (KeyValuePair<int, int> kv in hadProps)
		{
			if (kv.Value <= 0)
				continue;
			if (state != string.Empty)
				state += "|";
			state += string.Format("{0},{1}", kv.Key, kv.Value);
		}
		PlayerPrefs.SetString(RecordId.PROP_STATE, state);
	}

	/// <summary>
	/// A copy of the item with count as its stack; an item missing from the table gets only its id.
	/// </summary>
	public static Props CreateProps(int id, int count)
	{
		Props prop = allProps.ContainsKey(id) ? Props.Clone(allProps[id]) : new Props();
		prop.iTempleteId = id;
		prop.iCurrStack = count;
		return prop;
	}

	public static void GetPropBaseInfo(ref Goods goods)
	{
		if (goods == null || !allProps.ContainsKey(goods.iPropId))
			return;
		Props prop = allProps[goods.iPropId];
		goods.strName = prop.strName;
		goods.strDes = prop.strDes;
		goods.strIcon = prop.strIcon;
		goods.bQuality = (byte)prop.iQuality;
		goods.isOrigionSystemOpen = prop.isOrigionSystemOpen;
	}

	public static Origion[] GetPropOrigion(int id)
	{
		return allProps.ContainsKey(id) ? allProps[id].origions : null;
	}

	public static int GetPropsCount(int id)
	{
		Record record = PlayerManager.currRecord;
		if (id == PROPS_INGOT)
			return record != null ? record.Ingot : 0;
		if (id == PROPS_COINS)
			return record != null ? record.Coins : 0;
		return hadProps.ContainsKey(id) ? hadProps[id] : 0;
	}

	public static void HandleGetProps(int id, int count)
	{
		if (count <= 0)
			return;
		switch (id)
		{
		case PROPS_INGOT:
			PlayerManager.currRecord.ModifyIngot(count);
			return;
		case PROPS_COINS:
			PlayerManager.currRecord.ModifyCoins(count);
			return;
		case PROPS_EXP:
			Control.playerManager.ModifyExp(count);
			return;
		}
		hadProps[id] = GetPropsCount(id) + count;
		Modified();
	}

	/// <summary>
	/// Takes count of the item; a stock never goes below zero.
	/// </summary>
	public static void HandleUseProps(int id, int count)
	{
		switch (id)
		{
		case PROPS_INGOT:
			PlayerManager.currRecord.ModifyIngot(-count);
			return;
		case PROPS_COINS:
			PlayerManager.currRecord.ModifyCoins(-count);
			return;
		}
		hadProps[id] = Mathf.Max(0, GetPropsCount(id) - count);
		Modified();
	}

	/// <summary>
	/// Shows where the item comes from (Props.HandleToGetProps); gui_id names the asking window.
	/// </summary>
	public static void HandleToGetProps(int id, int gui_id)
	{
		CreateProps(id, 0).HandleToGetProps(gui_id);
	}

	private static void Modified()
	{
		if (Control.guiManager != null)
			Control.guiManager.SendPropModifyEvent();
	}
}
