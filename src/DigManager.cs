/*
 * Runs a dig-for-rewards feature: single digs and ten-digs draw random goods from pools, and the
 * result is shown in an award window. LoadDigDataFromDat must run first; it reads the settings
 * file and then the goods file, fills every pool from allDigProps, and restores counts and
 * remaining pools from PlayerPrefs when a record exists. OneDig and TenDig charge ingots once the
 * free digs are used up, then remove the drawn entries from their pool. A pool is refilled from
 * its master group when it runs dry. SaveDigState writes the counts and the remaining pool indices
 * so a later load can trim fresh pools back to the same state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DigManager
{
	private const int FREE_TEN_DIG_TIME = 10;
	private const int DTENDIGTIME_FROM_SLIST = 9;
	private const int DTENDIGTIME_FROM_DLIST = 1;
	private const int TEN_DIG_CHANGE = 2;
	/// <summary>
	/// Ingot costs of a single dig and of a ten-dig, read from the settings file.
	/// </summary>
	public static int iOneDigPrice;
	public static int iTenDigPrice;
	/// <summary>
	/// Group ids read from the settings file; each one is a key into allDigProps that picks the
	/// master list a pool is refilled from.
	/// </summary>
	private static int iOneDigPropList;
	private static int iFreeTenDigPropList;
	private static int iSingleTenDigPropList;
	/// <summary>
	/// Pick rules used on paid ten-digs with an odd paid count. Each rule draws a given number of
	/// distinct iIndex values from an inclusive range.
	/// </summary>
	private static DigWay[] strSingleTenDigWay;
	private static int iDoubleTenDigPropList;
	private static int iPresentPropList;
	/// <summary>
	/// Maps a ten-dig number to a position in currPresentOrigion. GetTenDigPresent reads it to
	/// choose the bonus item shown with a ten-dig.
	/// </summary>
	private static Dictionary<int, int> strPresentPos;
	public static string strOneDigTex = string.Empty;
	public static string strTenDigTex = string.Empty;
	/// <summary>
	/// Digs done so far. They are compared with the free allowances and saved to PlayerPrefs.
	/// </summary>
	public static int iOneDigTime;
	public static int iTenDigTime;
	/// <summary>
	/// Ten-digs paid for, derived in TenDig as iTenDigTime minus iFreeTenDigTime; its parity picks
	/// the draw mode.
	/// </summary>
	private static int iPriceTenDigTime;
	public static int iFreeOneDigTime;
	public static int iFreeTenDigTime;
	/// <summary>
	/// Working pools. Entries are removed as they are drawn, and each pool is refilled with a full
	/// copy of its master group when it empties.
	/// </summary>
	private static List<DigProp> currOneDigOrigin;
	/// <summary>
	/// Master lists keyed by group id (DigProp.iAion), each sorted by iIndex after loading.
	/// </summary>
	private static Dictionary<int, List<DigProp>> allDigProps;
	private static List<DigProp> currSingleTenDigOrigion;
	private static List<DigProp> currDoubleTenDigOrigion;
	private static List<DigProp> freeTenDigOrigion;
	/// <summary>
	/// Present pool: after loading it refers to the allDigProps list itself, not a copy, and
	/// nothing removes from it.
	/// </summary>
	private static List<DigProp> currPresentOrigion;
	/// <summary>
	/// Used as the callback of the not-enough-ingots tip, so closing the tip opens the ingot store.
	/// </summary>
	private static void GoToBuyIngot()
	{
		Control.guiManager.OpenGUI(new StoreGUI(EStoreType.EIngot));
	}
	public static void OneDig()
	{
		// An empty pool means the one-dig group was missing or empty when loading, so the dig does
		// nothing and charges nothing.
		if (DigManager.currOneDigOrigin.Count < 1)
		{
			return;
		}
		// The dig is free only while the count after this dig stays within the allowance. With
		// iFreeOneDigTime = 3, digs 1 to 3 are free and the fourth costs iOneDigPrice. An
		// allowance of 0 or less charges every dig.
		if (DigManager.iFreeOneDigTime <= 0 || DigManager.iOneDigTime + 1 > DigManager.iFreeOneDigTime)
		{
			if (PlayerManager.currRecord.Ingot < DigManager.iOneDigPrice)
			{
				Control.guiManager.OpenGUI(new FocusTipsInfoGUI(0.5f, S._("需求元宝不足,跳转商城中.."), false, new FocusTipsInfoGUI.TipsEnd(DigManager.GoToBuyIngot)));
				return;
			}
			PlayerManager.currRecord.ModifyIngot(-DigManager.iOneDigPrice, false, false, string.Empty, 1);
		}
		DigManager.iOneDigTime++;
		// Removing the drawn entry means no item repeats until the pool is empty and refilled with
		// the whole group.
		int index = UnityEngine.Random.Range(0, DigManager.currOneDigOrigin.Count);
		Goods goods = DigManager.currOneDigOrigin[index].goods;
		DigManager.currOneDigOrigin.RemoveAt(index);
		if (DigManager.currOneDigOrigin.Count <= 0)
		{
			DigManager.InitOneDigPropList();
		}
		// An award window that is already open is reused with the new goods instead of opening
		// another.
		OneDigAwardGUI oneDigAwardGUI = (OneDigAwardGUI)Control.guiManager.FindGUI(GUIDef.GUI_OneDigAwardGUI);
		if (oneDigAwardGUI != null)
		{
			oneDigAwardGUI.ResetGoods(goods);
		}
		else
		{
			Control.guiManager.OpenGUI(new OneDigAwardGUI(goods));
		}
	}
	public static void TenDig()
	{
		List<Goods> list = new List<Goods>();
		int index = 0;
		// The present is looked up before the count goes up, so it matches the dig about to be
		// done.
		Goods tenDigPresent = DigManager.GetTenDigPresent();
		DigGUI digGUI = (DigGUI)Control.guiManager.FindGUI(GUIDef.GUI_DigGUI);
		// Free ten-digs use the separate free pool. The ten draws refill it as often as needed, so
		// a pool of fewer than ten entries can repeat items within one dig.
		if (DigManager.iFreeTenDigTime != 0 && DigManager.iTenDigTime + 1 <= DigManager.iFreeTenDigTime)
		{
			DigManager.iTenDigTime++;
			if (digGUI != null)
			{
				digGUI.ModifyTenDigPresent();
			}
			for (int i = 0; i < 10; i++)
			{
				if (DigManager.freeTenDigOrigion.Count <= 0)
				{
					DigManager.InitFreeTenDigOrigion();
				}
				if (DigManager.freeTenDigOrigion.Count < 1)
				{
					return;
				}
				index = UnityEngine.Random.Range(0, DigManager.freeTenDigOrigion.Count);
				list.Add(DigManager.freeTenDigOrigion[index].goods);
				DigManager.freeTenDigOrigion.RemoveAt(index);
			}
		}
		else
		{
			if (PlayerManager.currRecord.Ingot < DigManager.iTenDigPrice)
			{
				Control.guiManager.OpenGUI(new FocusTipsInfoGUI(0.5f, S._("需求元宝不足,跳转商城中.."), false, new FocusTipsInfoGUI.TipsEnd(DigManager.GoToBuyIngot)));
				return;
			}
			DigManager.iTenDigTime++;
			if (digGUI != null)
			{
				digGUI.ModifyTenDigPresent();
			}
			PlayerManager.currRecord.ModifyIngot(-DigManager.iTenDigPrice, false, false, string.Empty, 1);
			// Example: with iFreeTenDigTime = 1, the first paid ten-dig gives iTenDigTime 2 and a
			// paid count of 1, which is odd and uses the pick rules. The second paid ten-dig gives
			// 2, which is even and draws nine from the single pool and one from the double pool.
			DigManager.iPriceTenDigTime = DigManager.iTenDigTime - DigManager.iFreeTenDigTime;
			// Even paid count: nine single draws and one double draw, each refilling its pool when
			// empty, so the list can hold up to ten goods.
			if (DigManager.iPriceTenDigTime % 2 == 0)
			{
				for (int j = 0; j < 9; j++)
				{
					if (DigManager.currSingleTenDigOrigion.Count <= 0)
					{
						DigManager.InitSingleTenDigPropList();
					}
					if (DigManager.currSingleTenDigOrigion.Count >= 1)
					{
						index = UnityEngine.Random.Range(0, DigManager.currSingleTenDigOrigion.Count);
						list.Add(DigManager.currSingleTenDigOrigion[index].goods);
						DigManager.currSingleTenDigOrigion.RemoveAt(index);
					}
				}
				for (int k = 0; k < 1; k++)
				{
					if (DigManager.currDoubleTenDigOrigion.Count <= 0)
					{
						DigManager.InitDoubleTenDigOrigion();
					}
					if (DigManager.currDoubleTenDigOrigion.Count >= 1)
					{
						index = UnityEngine.Random.Range(0, DigManager.currDoubleTenDigOrigion.Count);
						list.Add(DigManager.currDoubleTenDigOrigion[index].goods);
						DigManager.currDoubleTenDigOrigion.RemoveAt(index);
					}
				}
				// The single pool is emptied and refilled, so after this round it holds exactly
				// one full copy of the list.
				DigManager.currSingleTenDigOrigion.Clear();
				DigManager.InitSingleTenDigPropList();
			}
			else if (DigManager.strSingleTenDigWay != null)
			{
				// Odd paid count: each rule draws from the single pool by iIndex without refilling
				// it, so an index already taken earlier adds nothing.
				for (int l = 0; l < DigManager.strSingleTenDigWay.Length; l++)
				{
					DigManager.HandleGetPropByDigWay(ref list, ref DigManager.currSingleTenDigOrigion, DigManager.strSingleTenDigWay[l]);
				}
			}
		}
		// Reports one ten-dig to achievement tracking on each path that reaches here; the early
		// returns skip it.
		RewardManager.CheckAchieveMiisionCondition(AchievementType.ETenDigTime, 1f, 0);
		TenDigAwardGUI tenDigAwardGUI = (TenDigAwardGUI)Control.guiManager.FindGUI(GUIDef.GUI_TenDigAwardGUI);
		if (tenDigAwardGUI != null)
		{
			tenDigAwardGUI.ResetGoods(list.ToArray(), tenDigPresent);
		}
		else
		{
			Control.guiManager.OpenGUI(new TenDigAwardGUI(list.ToArray(), tenDigPresent));
		}
	}
	public static Goods GetTenDigPresent()
	{
		// The present positions come from the settings file, so nothing can be chosen before it
		// loads.
		if (DigManager.strPresentPos == null)
		{
			return null;
		}
		int num = -1;
		int num2 = -1;
		// An exact key for the next dig wins at once. Otherwise the largest key below it is used.
		// Example: keys {1:0, 5:2} with iTenDigTime 3 look for 4, find no exact key, and take key
		// 1, giving position 0.
		foreach (KeyValuePair<int, int> current in DigManager.strPresentPos)
		{
			if (current.Key == DigManager.iTenDigTime + 1)
			{
				num2 = current.Value;
				break;
			}
			if (current.Key < DigManager.iTenDigTime + 1 && current.Key > num)
			{
				num = current.Key;
				num2 = current.Value;
			}
		}
		// The value is a position in the iIndex-sorted present pool, not an iIndex; -1 or an
		// out-of-range position yields null.
		if (DigManager.currPresentOrigion.Count > num2 && num2 >= 0)
		{
			return DigManager.currPresentOrigion[num2].goods;
		}
		return null;
	}
	/// <summary>
	/// Copies the rule's candidate indices, then for each of iNumber draws picks one at random and
	/// takes the first pool entry with that iIndex. Example: a rule "3,1,5" picks three distinct
	/// values from 1 to 5.
	/// </summary>
	private static void HandleGetPropByDigWay(ref List<Goods> toget, ref List<DigProp> origion, DigWay way)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < way.list.Count; i++)
		{
			list.Add(way.list[i]);
		}
		int num = 0;
		for (int j = 0; j < way.iNumber; j++)
		{
			num = UnityEngine.Random.Range(0, list.Count);
			num = list[num];
			for (int k = 0; k < origion.Count; k++)
			{
				if (origion[k].iIndex == num)
				{
					toget.Add(origion[k].goods);
					origion.RemoveAt(k);
					break;
				}
			}
			// Removing the picked value keeps later draws of the same rule from repeating it,
			// whether or not a matching entry was found.
			list.Remove(num);
		}
	}
	/// <summary>
	/// Uses the largest key strictly below iTenDigTime as a position in the present pool and
	/// appends that entry when the position is in range.
	/// </summary>
	private static void GetPresentDigger(ref List<DigProp> list)
	{
		int num = -1;
		foreach (KeyValuePair<int, int> current in DigManager.strPresentPos)
		{
			if (current.Key < DigManager.iTenDigTime && current.Key > num)
			{
				num = current.Key;
			}
		}
		if (DigManager.currPresentOrigion.Count > num && num >= 0)
		{
			list.Add(DigManager.currPresentOrigion[num]);
		}
	}
	public static void SaveDigState()
	{
		// Counts are saved every time; each pool is saved as its entries' iIndex values joined by
		// '|', for example "2|5|7".
		PlayerPrefs.SetInt(RecordId.ONE_DIG_TIME, DigManager.iOneDigTime);
		PlayerPrefs.SetInt(RecordId.TEN_DIG_TIME, DigManager.iTenDigTime);
		string text = string.Empty;
		// An empty pool is not written, so any earlier saved string for that key stays.
		if (DigManager.currOneDigOrigin != null && DigManager.currOneDigOrigin.Count > 0)
		{
			for (int i = 0; i < DigManager.currOneDigOrigin.Count; i++)
			{
				if (text != string.Empty)
				{
					text += "|";
				}
				text += DigManager.currOneDigOrigin[i].iIndex;
			}
			PlayerPrefs.SetString(RecordId.ONE_DIG_STATE, text);
		}
		// The single pool is saved only when the ten-dig count is odd, the same parity
		// LoadTenDigRecord checks before reading it back.
		if (DigManager.iTenDigTime % 2 != 0)
		{
			text = string.Empty;
			if (DigManager.currSingleTenDigOrigion != null && DigManager.currSingleTenDigOrigion.Count > 0)
			{
				for (int j = 0; j < DigManager.currSingleTenDigOrigion.Count; j++)
				{
					if (text != string.Empty)
					{
						text += "|";
					}
					text += DigManager.currSingleTenDigOrigion[j].iIndex;
				}
				PlayerPrefs.SetString(RecordId.SINGLE_TEN_DIG_STATE, text);
			}
		}
		text = string.Empty;
		if (DigManager.currDoubleTenDigOrigion != null && DigManager.currDoubleTenDigOrigion.Count > 0)
		{
			for (int k = 0; k < DigManager.currDoubleTenDigOrigion.Count; k++)
			{
				if (text != string.Empty)
				{
					text += "|";
				}
				text += DigManager.currDoubleTenDigOrigion[k].iIndex;
			}
			PlayerPrefs.SetString(RecordId.DOUBLE_TEN_DIG_STATE, text);
		}
	}
	public static void LoadDigDataFromDat()
	{
		// Settings must load before goods, because LoadDigPropsData compares each entry's group
		// with iPresentPropList when setting isPresent.
		DigManager.LoadDigSettingData();
		DigManager.LoadDigPropsData();
		DigManager.currOneDigOrigin = new List<DigProp>();
		DigManager.currSingleTenDigOrigion = new List<DigProp>();
		DigManager.currDoubleTenDigOrigion = new List<DigProp>();
		DigManager.freeTenDigOrigion = new List<DigProp>();
		DigManager.currPresentOrigion = new List<DigProp>();
		// Pools start full; the record loads below then trim them to the saved remainder.
		DigManager.InitOneDigPropList();
		DigManager.InitSingleTenDigPropList();
		DigManager.InitDoubleTenDigOrigion();
		DigManager.InitFreeTenDigOrigion();
		if (DigManager.allDigProps.ContainsKey(DigManager.iPresentPropList))
		{
			DigManager.currPresentOrigion = DigManager.allDigProps[DigManager.iPresentPropList];
		}
		if (Control.isHadRecord)
		{
			DigManager.iOneDigTime = PlayerPrefs.GetInt(RecordId.ONE_DIG_TIME);
			DigManager.iTenDigTime = PlayerPrefs.GetInt(RecordId.TEN_DIG_TIME);
			DigManager.LoadOneDigRecord();
			DigManager.LoadTenDigRecord();
		}
	}
	/// <summary>
	/// Appends a full copy of the group to the pool. Nothing happens if the group id is absent, and
	/// callers treat the empty pool as "nothing to draw".
	/// </summary>
	private static void InitOneDigPropList()
	{
		if (DigManager.allDigProps.ContainsKey(DigManager.iOneDigPropList))
		{
			List<DigProp> list = DigManager.allDigProps[DigManager.iOneDigPropList];
			for (int i = 0; i < list.Count; i++)
			{
				DigManager.currOneDigOrigin.Add(list[i]);
			}
		}
	}
	private static void InitSingleTenDigPropList()
	{
		if (DigManager.allDigProps.ContainsKey(DigManager.iSingleTenDigPropList))
		{
			List<DigProp> list = DigManager.allDigProps[DigManager.iSingleTenDigPropList];
			for (int i = 0; i < list.Count; i++)
			{
				DigManager.currSingleTenDigOrigion.Add(list[i]);
			}
		}
	}
	private static void InitDoubleTenDigOrigion()
	{
		if (DigManager.allDigProps.ContainsKey(DigManager.iDoubleTenDigPropList))
		{
			List<DigProp> list = DigManager.allDigProps[DigManager.iDoubleTenDigPropList];
			for (int i = 0; i < list.Count; i++)
			{
				DigManager.currDoubleTenDigOrigion.Add(list[i]);
			}
		}
	}
	private static void InitFreeTenDigOrigion()
	{
		if (DigManager.allDigProps.ContainsKey(DigManager.iFreeTenDigPropList))
		{
			List<DigProp> list = DigManager.allDigProps[DigManager.iFreeTenDigPropList];
			for (int i = 0; i < list.Count; i++)
			{
				DigManager.freeTenDigOrigion.Add(list[i]);
			}
		}
	}
	private static void LoadOneDigRecord()
	{
		List<int> list = new List<int>();
		// A missing key gives an empty string. Splitting it gives one unparsable item, so the list
		// stays empty and the pool is left full.
		string @string = PlayerPrefs.GetString(RecordId.ONE_DIG_STATE);
		if (@string == null)
		{
			return;
		}
		string[] array = @string.Split(new char[]
		{
			'|'
		});
		if (array == null || array.Length < 1)
		{
			return;
		}
		string[] array2 = array;
		// Items that fail to parse are skipped silently.
		for (int i = 0; i < array2.Length; i++)
		{
			string text = array2[i];
			try
			{
				list.Add(int.Parse(text));
			}
			catch (Exception)
			{
			}
		}
		if (list.Count > 0)
		{
			// Entries to drop are collected first and removed afterwards, so the index loop is not
			// changed while it runs. Only entries whose iIndex appears in the saved list remain.
			List<DigProp> list2 = new List<DigProp>();
			for (int j = 0; j < DigManager.currOneDigOrigin.Count; j++)
			{
				if (!list.Contains(DigManager.currOneDigOrigin[j].iIndex))
				{
					list2.Add(DigManager.currOneDigOrigin[j]);
				}
			}
			foreach (DigProp current in list2)
			{
				DigManager.currOneDigOrigin.Remove(current);
			}
			list2.Clear();
		}
	}
	private static void LoadTenDigRecord()
	{
		List<int> list = new List<int>();
		List<DigProp> list2 = new List<DigProp>();
		string text = null;
		string[] array = null;
		// The single pool is restored only on an odd ten-dig count, matching SaveDigState. The
		// double pool is restored in either case, reusing the same scratch lists.
		if (DigManager.iTenDigTime % 2 != 0)
		{
			text = PlayerPrefs.GetString(RecordId.SINGLE_TEN_DIG_STATE);
			if (text != null)
			{
				array = text.Split(new char[]
				{
					'|'
				});
				if (array == null || array.Length < 1)
				{
					return;
				}
				string[] array2 = array;
				for (int i = 0; i < array2.Length; i++)
				{
					string text2 = array2[i];
					try
					{
						list.Add(int.Parse(text2));
					}
					catch (Exception)
					{
					}
				}
				if (list.Count > 0)
				{
					for (int j = 0; j < DigManager.currSingleTenDigOrigion.Count; j++)
					{
						if (!list.Contains(DigManager.currSingleTenDigOrigion[j].iIndex))
						{
							list2.Add(DigManager.currSingleTenDigOrigion[j]);
						}
					}
					foreach (DigProp current in list2)
					{
						DigManager.currSingleTenDigOrigion.Remove(current);
					}
					list2.Clear();
					list.Clear();
				}
			}
		}
		text = PlayerPrefs.GetString(RecordId.DOUBLE_TEN_DIG_STATE);
		if (text == null)
		{
			return;
		}
		array = text.Split(new char[]
		{
			'|'
		});
		if (array != null && array.Length > 0)
		{
			string[] array3 = array;
			for (int k = 0; k < array3.Length; k++)
			{
				string text3 = array3[k];
				try
				{
					list.Add(int.Parse(text3));
				}
				catch (Exception)
				{
				}
			}
			if (list.Count > 0)
			{
				for (int l = 0; l < DigManager.currDoubleTenDigOrigion.Count; l++)
				{
					if (!list.Contains(DigManager.currDoubleTenDigOrigion[l].iIndex))
					{
						list2.Add(DigManager.currDoubleTenDigOrigion[l]);
					}
				}
				foreach (DigProp current2 in list2)
				{
					DigManager.currDoubleTenDigOrigion.Remove(current2);
				}
				list2.Clear();
			}
		}
	}
	private static void LoadDigSettingData()
	{
		// Each record overwrites every setting, so with several records the last one wins. A read
		// error is logged and leaves the fields read so far in place.
		FileIO fileIO = new FileIO("ti_wabao_peizhi.dat", true);
		if (fileIO.CheckFile())
		{
			try
			{
				int @short = fileIO.GetShort();
				Debuger.Log("ti_wabao_peizhi = " + @short);
				for (int i = 0; i < @short; i++)
				{
					// The first short of each record is read only to move past it.
					fileIO.GetShort();
					DigManager.iFreeOneDigTime = (int)fileIO.GetByte();
					DigManager.iFreeTenDigTime = (int)fileIO.GetByte();
					DigManager.iOneDigPrice = (int)fileIO.GetShort();
					DigManager.iTenDigPrice = (int)fileIO.GetShort();
					DigManager.strOneDigTex = Resource.GetResourceName(fileIO.GetInt());
					DigManager.strTenDigTex = Resource.GetResourceName(fileIO.GetInt());
					DigManager.iOneDigPropList = (int)fileIO.GetByte();
					DigManager.iFreeTenDigPropList = (int)fileIO.GetByte();
					DigManager.iSingleTenDigPropList = (int)fileIO.GetByte();
					DigManager.InitSingleTenDigWay(fileIO.GetString());
					DigManager.iDoubleTenDigPropList = (int)fileIO.GetByte();
					DigManager.iPresentPropList = (int)fileIO.GetByte();
					// Present positions are parsed after the pick rules, so this dictionary is the
					// one TenDig and GetTenDigPresent see.
					DigManager.InitPresentPos(fileIO.GetString());
				}
			}
			catch (Exception ex)
			{
				Debuger.Log(ex.ToString());
			}
			fileIO.Close();
		}
	}
	private static void InitPresentPos(string pos)
	{
		DigManager.strPresentPos = new Dictionary<int, int>();
		// Format is "dig,position" pairs separated by '|', for example "1,0|5,2". Malformed pairs
		// are skipped, and a repeated dig number keeps the last position.
		string[] array = pos.Split(new char[]
		{
			'|'
		});
		if (array == null || array.Length < 1)
		{
			return;
		}
		string[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			string text = array2[i];
			try
			{
				string[] array3 = text.Split(new char[]
				{
					','
				});
				int num = int.Parse(array3[0]);
				int value = int.Parse(array3[1]);
				if (DigManager.strPresentPos.ContainsKey(num))
				{
					DigManager.strPresentPos[num] = value;
				}
				else
				{
					DigManager.strPresentPos.Add(num, value);
				}
			}
			catch (Exception)
			{
			}
		}
	}
	private static void InitSingleTenDigWay(string pos)
	{
		DigManager.strPresentPos = new Dictionary<int, int>();
		// Format is "count,min,max" rules separated by '|'. A rule missing a field or holding a
		// non-number is skipped, and the remaining rules keep their order.
		string[] array = pos.Split(new char[]
		{
			'|'
		});
		if (array == null || array.Length < 1)
		{
			return;
		}
		List<DigWay> list = new List<DigWay>();
		string[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			string text = array2[i];
			try
			{
				string[] array3 = text.Split(new char[]
				{
					','
				});
				DigWay digWay = new DigWay();
				digWay.iNumber = int.Parse(array3[0]);
				digWay.InitIndex(int.Parse(array3[1]), int.Parse(array3[2]));
				list.Add(digWay);
			}
			catch (Exception)
			{
			}
		}
		DigManager.strSingleTenDigWay = list.ToArray();
	}
	private static void LoadDigPropsData()
	{
		FileIO fileIO = new FileIO("ti_wabao_wupin.dat", true);
		DigManager.allDigProps = new Dictionary<int, List<DigProp>>();
		if (fileIO.CheckFile())
		{
			try
			{
				// Each record holds a group id, an iIndex, a prop id and a count. PropsManager
				// fills in the rest of the goods' base info.
				int @short = fileIO.GetShort();
				Debuger.Log("ti_wabao_wupin = " + @short);
				for (int i = 0; i < @short; i++)
				{
					DigProp digProp = new DigProp();
					digProp.iAion = (int)fileIO.GetShort();
					digProp.iIndex = (int)fileIO.GetShort();
					digProp.goods = new Goods();
					digProp.goods.iPropId = fileIO.GetInt();
					digProp.goods.NeedCount = fileIO.GetInt();
					PropsManager.GetPropBaseInfo(ref digProp.goods);
					if (digProp.iAion == DigManager.iPresentPropList)
					{
						digProp.isPresent = true;
					}
					if (!DigManager.allDigProps.ContainsKey(digProp.iAion))
					{
						DigManager.allDigProps.Add(digProp.iAion, new List<DigProp>());
					}
					DigManager.allDigProps[digProp.iAion].Add(digProp);
				}
			}
			catch (Exception ex)
			{
				Debuger.Log(ex.ToString());
			}
			fileIO.Close();
			// Sorting runs even after a partial read, so every group is in iIndex order before the
			// pools copy it.
			foreach (KeyValuePair<int, List<DigProp>> current in DigManager.allDigProps)
			{
				current.Value.Sort();
			}
		}
	}
}
/// <summary>
/// One drawable entry: the group it belongs to, its index within that group, and the goods it
/// awards.
/// </summary>
public class DigProp : IComparable
{
	public int iAion;
	public int iIndex;
	public Goods goods;
	public bool isPresent;
	public DigProp()
	{
	}
	/// <summary>
	/// Orders by iIndex ascending; this order is what List.Sort applies to each group.
	/// </summary>
	public int CompareTo(object obj)
	{
		DigProp digProp = (DigProp)obj;
		if (obj == null)
		{
			return -1;
		}
		return this.iIndex.CompareTo(digProp.iIndex);
	}
}
/// <summary>
/// One pick rule: draw iNumber distinct indices out of list.
/// </summary>
public class DigWay
{
	public int iNumber;
	public List<int> list;
	public DigWay()
	{
	}
	/// <summary>
	/// Fills list with every integer from min to max inclusive. Example: 2 and 4 give [2, 3, 4],
	/// and min greater than max gives an empty list.
	/// </summary>
	public void InitIndex(int min, int max)
	{
		this.list = new List<int>();
		for (int i = min; i <= max; i++)
		{
			this.list.Add(i);
		}
	}
}
