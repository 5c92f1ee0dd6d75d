using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A shop offer of ti_shangcheng_wupin: the goods it gives ("propId,count|…"), the extra goods
/// given with them, the goods of a free trial ("kind,id,level|…": kind 1 a weapon, 2 a pet, 3 a
/// skill), its currency (EComsumeType; 10 and above name the window that gives it) and its price.
/// ToBuyCount offers are bought at once.
/// </summary>
public class StoreData
{
	public int iGuid;
	public int iLinkId;
	public string strName;
	public string strDes;
	public string strIcon;
	public string strBigIcon;
	public EStoreType bigType;
	public byte bSmallType;
	public bool hadNightModel;
	public byte bQuality;
	public int iCurrStack;
	public EComsumeType ConsumeType;
	public float OriginalPrice;
	public float PrefPrice;
	/// <summary>
	/// -1: no limit.
	/// </summary>
	public int iMaxBuyTime;
	public int iHadBuyTime;

	public Texture texPhoto;
	public Texture2D bitTexPhoto;
	public string strOpenGUIName;
	public string strFinalPrice;
	public int iMoneyColor;
	public string strGoods = string.Empty;
	public string strExtraGoods = string.Empty;

	private List<Goods> goods = new List<Goods>();
	private List<Goods> extraGoods = new List<Goods>();
	private List<int[]> tryGoods = new List<int[]>();
	private int toBuyCount = 1;

	/// <summary>
	/// Between 1 and what the limit still allows (99 without a limit); the price follows.
	/// </summary>
	public int ToBuyCount
	{
		get { return toBuyCount; }
		set
		{
			int max = iMaxBuyTime == -1 ? 99 : iMaxBuyTime - iHadBuyTime;
			toBuyCount = Mathf.Clamp(value, 1, Mathf.Max(1, max));
			Check();
		}
	}

	public float FinalPrice
	{
		get { return PrefPrice * toBuyCount; }
	}

	/// <summary>
	/// Everything ToBuyCount offers give.
	/// </summary>
	public string strFinalGoods
	{
		get { return (GoodsText(goods, toBuyCount) + " " + GoodsText(extraGoods, toBuyCount)).Trim(); }
	}

	public void InitGoods(string str, bool extra)
	{
		List<Goods> list = extra ? extraGoods : goods;
		list.Clear();
		if (str != null)
		{
			foreach (string one in str.Split('|'))
			{
				UpNeed need = new UpNeed();
				need.InitGoods(one);
				if (need.goods != null)
					list.Add(need.goods);
			}
		}
		strExtraGoods = GoodsText(extraGoods, 1);
		strGoods = GoodsText(goods, 1) + (strExtraGoods != string.Empty ? " + " + strExtraGoods : string.Empty);
	}

	public void InitTryGoods(string str)
	{
		tryGoods.Clear();
		if (str == null)
			return;
		foreach (string one in str.Split('|'))
		{
			string[] kv = one.Split(',');
			int kind, id, level = 1;
			if (kv.Length >= 2 && int.TryParse(kv[0], out kind) && int.TryParse(kv[1], out id))
			{
				if (kv.Length > 2)
					int.TryParse(kv[2], out level);
				tryGoods.Add(new int[] { kind, id, level });
			}
		}
	}

	/// <summary>
	/// Back to one offer at the current price.
	/// </summary>
	public void Reset()
	{
		ToBuyCount = 1;
	}

	/// <summary>
	/// Whether the player has the price; refreshes the price text (a real-money price keeps the
	/// first text it got), drawn red (text colour 7) when unaffordable.
	/// </summary>
	public bool Check()
	{
		if (ConsumeType != EComsumeType.ERmb)
			strFinalPrice = ((int)FinalPrice).ToString();
		else if (strFinalPrice == null)
			strFinalPrice = string.Format(S._("{0}元"), FinalPrice.ToString("f2"));
		bool enough = ConsumeType == EComsumeType.ERmb || (int)ConsumeType >= 10
			|| PropsManager.GetPropsCount((int)ConsumeType) >= (int)FinalPrice;
		iMoneyColor = enough ? 0 : 7;
		return enough;
	}

	/// <summary>
	/// Buys ToBuyCount offers, or shows where the missing currency comes from.
	/// </summary>
	public void DoBuy(string strOrigionGUI, StoreManager.FinishBuy succeed = null)
	{
		strOpenGUIName = strOrigionGUI;
		if (iMaxBuyTime != -1 && iHadBuyTime >= iMaxBuyTime)
		{
			Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("已达购买上限")));
			return;
		}
		if (!Check())
		{
			IGUI gui = Control.guiManager.GetCurrentGUI();
			PropsManager.HandleToGetProps((int)ConsumeType, gui != null ? gui.GetGUIData().id : 0);
			return;
		}
		StoreManager.StartBuyStore(this, ToBuyCount, succeed);
	}

	/// <summary>
	/// One line per goods, stacked from the top of rect; extra goods carry the mark icon.
	/// </summary>
	public void DrawGoods(Rect rect, Rect lineRect, Rect iconRect, Texture2D mark)
	{
		Rect line = new Rect(rect.x + iconRect.width, rect.y, lineRect.width, lineRect.height);
		foreach (Goods one in goods)
		{
			GUI.Label(line, GoodsLine(one, 1), CommonText.str16leftStyles[0]);
			line.y += lineRect.height;
		}
		foreach (Goods one in extraGoods)
		{
			GUI.DrawTexture(new Rect(rect.x, line.y, iconRect.width, iconRect.height), mark);
			GUI.Label(line, GoodsLine(one, 1), CommonText.str16leftStyles[16]);
			line.y += lineRect.height;
		}
	}

	/// <summary>
	/// Grants the goods and extra goods of ToBuyCount offers; coin offers count for the daily
	/// coin-buying mission.
	/// </summary>
	public void HandleGetGoods()
	{
		Props[] got = null;
		foreach (Goods one in goods)
			one.HandleGetGoods(ref got, toBuyCount, false);
		foreach (Goods one in extraGoods)
			one.HandleGetGoods(ref got, toBuyCount, false);
		if (bigType == EStoreType.ECoins)
			RewardManager.CheckDayMiisionCondition(DayMissionType.EBuyCoins, toBuyCount);
	}

	/// <summary>
	/// Lends the trial goods for the current stage.
	/// </summary>
	public void HandleTryUse()
	{
		foreach (int[] one in tryGoods)
		{
			switch (one[0])
			{
			case 1:
				Control.playerManager.HandleTryUseWeapon(FashionManagr.GetFashion(one[1]));
				break;
			case 2:
				PetManager.HandleTryUsePet(one[1], one[2]);
				break;
			case 3:
				Control.playerManager.HandleTryUseSkill(one[1], one[2]);
				break;
			}
		}
	}

	private static string GoodsText(List<Goods> list, int times)
	{
		string text = string.Empty;
		foreach (Goods one in list)
			text += (text == string.Empty ? string.Empty : " ") + GoodsLine(one, times);
		return text;
	}

	private static string GoodsLine(Goods one, int times)
	{
		return string.Format("{0}x{1}", one.strName, one.NeedCount * times);
	}
}
