/*
 * Keeps the shop catalogue in static state and runs the purchase flow. LoadAllStoreDataFromDat
 * first restores saved purchase counts and pending payment orders from PlayerPrefs. It then reads
 * item records grouped by store type, per-type display settings and the tab list, and finally
 * builds the time-limited gift lists from the loaded items. Most lookups dereference allStoreData,
 * which stays null until that load has run. StartBuyStore either hands a real-money purchase to
 * the device payment call, or deducts props and completes at once through FinishBuyStore.
 * FinishBuyStore grants goods, counts the purchase, drops sold-out limited gifts and runs the
 * pending success callback; SaveHadStore writes counts and pending orders back to PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;

public class StoreManager {
    public const int START_SKILL_INDEX = 1;
    public const int MAX_SKILL_COUNT = 2;
    public const int MAX_BATTLE_PET = 3; //出战宠物数
    public const int SLIDE_ATTR_COUNT = 4;

    public const byte TAB_LIBAO = 0;
    public const byte TAB_YUANBAO = 1;
    public const byte TAB_TONGQIAN = 2;
    public const byte TAB_SUIPIAN = 3;


    /// <summary>
    /// Guid of the item kept in vipStoreData during loading.
    /// </summary>
    public static int VIP_GIFT = 0;
    /// <summary>
    /// Guid of the item kept in chaoshenStoreData; FinishBuyStore also skips the reward dialog for
    /// this item at night.
    /// </summary>
    public static int CHAOSHENG_GIFT = 9;

    public static StoreData vipStoreData = null;
    public static StoreData chaoshenStoreData = null;
    /// <summary>
    /// Items grouped by the bigType byte read from the item file; each list keeps file order.
    /// </summary>
    private static Dictionary<EStoreType, List<StoreData>> allStoreData = null;
    private static Dictionary<EStoreType, StoreShow> storeShowInfo = null;

    /// <summary>
    /// Both lists are built by LoadTimeLimitData and lose an entry when its item sells out; one
    /// gift may sit in both.
    /// </summary>
    public static List<TimeLimitGift> timeLimitGift = null;
    public static List<TimeLimitGift> timeLimitBuy = null;
    /// <summary>
    /// Store types that received at least one item, in the fixed order gift, ingot, coins, debris.
    /// </summary>
    private static List<EStoreType> showTabs = null;

    /// <summary>
    /// A fresh GUID per real-money purchase, shared by the start and success payment statistics so
    /// the two reports match.
    /// </summary>
    public static string CurrOrderId;

    public StoreManager() {
    }

    public static List<EStoreType> ShowTabs
    {
        get { return showTabs; }
    }

    public delegate void FinishBuy(StoreData store);
    /// <summary>
    /// Set by StartBuyStore, replacing any earlier one, and cleared by FinishBuyStore right after
    /// it runs.
    /// </summary>
    public static FinishBuy succeededBuy = null; // 当前购买成功后的行为

    /// <summary>
    /// 获取正在购买的礼包
    /// </summary>
    public static StoreData CurrTimeLimitBuyStore
    {
        get
        {
            // Requires LoadTimeLimitData to have run, since timeLimitBuy starts null; entries keep
            // file order, so the first unsold type 2 or 3 gift is the current one.
            if (timeLimitBuy.Count > 0)
            {
                return timeLimitBuy[0].storeData;
            }
            return null;
        }
    }

    /// <summary>
    /// 是否存在限时礼包
    /// </summary>
    public static bool ExistTimeLimitBuyStore
    {
        get
        {
            return timeLimitBuy.Count > 0;
        }
    }

    /// <summary>
    /// 获取商城显示样式
    /// </summary>
    /// <param name="type">商城类型</param>
    /// <param name="outlineType">轮廓</param>
    /// <param name="nameflag">文字位置</param>
    public static void GetShowInfo(EStoreType type, ref byte outlineType, ref byte nameflag)
    {
        // Unknown types leave both ref arguments as passed, so the caller's initial values act as
        // defaults.
        if(storeShowInfo.ContainsKey(type))
        {
            outlineType = storeShowInfo[type].bOutlineType;
            nameflag = storeShowInfo[type].bNamePos;
        }
    }

    /// <summary>
    /// Set only on real-money purchases in StartBuyStore.
    /// </summary>
    public static int CurrBuyStoreId = 0; // 记录当前购买物品的id

    /// <summary>
    /// 获取当前商品购买次数
    /// </summary>
    /// <param name="id">商城编号</param>
    /// <returns>购买的次数</returns>
    public static int GetStoreCurrBuyTime(int id)
    {
		// Scans every type's list; the first item with the guid wins, and 0 is returned both for
		// unknown ids and for items never bought.
		Dictionary<EStoreType, List<StoreData>>.Enumerator en=allStoreData.GetEnumerator();//OPT
		while(en.MoveNext()){
			KeyValuePair<EStoreType, List<StoreData>> de=en.Current;
	        foreach (StoreData store in de.Value) {
	            if (store.iGuid == id) {
	                return store.iHadBuyTime;
	            }
	        }			
		}
        return 0;
    }

    /// <summary>
    /// 获取商城仓库
    /// </summary>
    /// <param name="id">仓库id，就是商店表 guid</param>
    /// <returns>商店仓库</returns>
    public static StoreData GetStoreById(int id)
    {
		// Same full scan; null when no item has the id, for example the -1 default passed by
		// OpenGiftGUI unless some item uses that guid.
		Dictionary<EStoreType, List<StoreData>>.Enumerator en=allStoreData.GetEnumerator();//OPT
		while(en.MoveNext()){
			KeyValuePair<EStoreType, List<StoreData>> de=en.Current;
	        foreach (StoreData store in de.Value) {
	            if (store.iGuid == id) {
	                return store;
	            }
	        }			
		}
        return null;
    }
	
	public static void SetStoreShowPrice(int linkid,string price)
	{
		// No early exit: every item sharing the link id gets the new price text, not just the
		// first.
		Dictionary<EStoreType, List<StoreData>>.Enumerator en=allStoreData.GetEnumerator();//OPT
		while(en.MoveNext()){
			KeyValuePair<EStoreType, List<StoreData>> de=en.Current;
	        foreach (StoreData store in de.Value) {
	            if (store.iLinkId == linkid) {
	                store.strFinalPrice = price;
	            }
	        }			
		}
	}
	
	

    /// <summary>
    /// Pending payment orders, mapping order id to the item's link id; filled by LoadQueryPay from
    /// the BUY_RECORD pref, trimmed by DelQueryPayment and written back by SaveHadStore.
    /// </summary>
    private static Dictionary<string, int> QueryPayments = new Dictionary<string, int>();
    /// <summary>
    /// 检查查询是否失败的购买
    /// </summary>
    public static void CheckQueryPayment()
    {
    }

    /// <summary>
    /// 根据订单号获得商城数据
    /// </summary>
    /// <param name="uuid">订单号</param>
    /// <returns>商城仓库</returns>
    public static StoreData GetStoreByUuid(string uuid)
    {
        // Two steps: the order id gives a link id, and the first item with that link id is
        // returned; unknown orders give null.
        if (!QueryPayments.ContainsKey(uuid))
        {
            return null;
        }
		Dictionary<EStoreType, List<StoreData>>.Enumerator en=allStoreData.GetEnumerator();//OPT
		while(en.MoveNext()){
			KeyValuePair<EStoreType, List<StoreData>> de=en.Current;
	        foreach (StoreData store in de.Value) {
	            if (store.iLinkId == QueryPayments[uuid]) {
	                return store;
	            }
	        }			
		}
        return null;
    }

    /// <summary>
    /// 删除查询订单
    /// </summary>
    /// <param name="uuid">订单号</param>
    /// <param name="checkQuerypayment">是否检查订单验证</param>
    public static void DelQueryPayment(string uuid, bool checkQuerypayment)
    {
        // Removing an unknown order id changes nothing.
        if (QueryPayments.ContainsKey(uuid))
        {
            Debuger.Log("DelQueryPayment=" + uuid);
            QueryPayments.Remove(uuid);
        }
        if (checkQuerypayment)
        {
            CheckQueryPayment();
        }
    }

    /// <summary>
    /// 获取对应类型的商城数据
    /// </summary>
    /// <param name="type">商城类型</param>
    /// <returns>对应的商城列表</returns>
    public static List<StoreData> GetStoreListByType(EStoreType type)
    {
        // Returns the list held in the map, so changes made by the caller affect the catalogue;
        // null for types without items.
        if (allStoreData.ContainsKey(type))
        {
            return allStoreData[type];
        }
        return null;
    }

    /// <summary>
    /// 保存购物记录
    /// </summary>
    public static void SaveHadStore()
    {
        // Counts are saved as "guid,count" pairs joined by '|', only for items bought at least
        // once: guid 12 bought twice and guid 30 once give "12,2|30,1". With no catalogue loaded
        // the stored value is left untouched.
        if (allStoreData != null && allStoreData.Count >= 1)
        {
            string store = string.Empty;
			Dictionary<EStoreType, List<StoreData>>.Enumerator en=allStoreData.GetEnumerator();//OPT
			while(en.MoveNext()){
				KeyValuePair<EStoreType, List<StoreData>> de=en.Current;
	            foreach (StoreData data in de.Value) {
	                if (data.iHadBuyTime > 0) {
	                    if (store != string.Empty) {
	                        store += "|";
	                    }
	                    store += string.Format("{0},{1}", data.iGuid, data.iHadBuyTime);
	                }
	            }				
			}
	
            PlayerPrefs.SetString(RecordId.STORE_STATE, store);
        }
        //Alipay
        if (QueryPayments.Count > 0)
        {
            // Pending orders are saved as "orderId|linkId" pairs joined by '#'. When there are
            // none, an empty string overwrites the record, and LoadQueryPay then returns early.
            string tmp = string.Empty;
			Dictionary<string, int>.Enumerator en=QueryPayments.GetEnumerator();//OPT
			while(en.MoveNext()){
				KeyValuePair<string, int> querypay=en.Current;
	            if (tmp != string.Empty) {
	                tmp += "#";
	            }
	            tmp += string.Format("{0}|{1}", querypay.Key, querypay.Value);				
			}
            PlayerPrefs.SetString(RecordId.BUY_RECORD, tmp);
            Debuger.Log("save query_pay=" + tmp);
        }
        else
        {
            PlayerPrefs.SetString(RecordId.BUY_RECORD, string.Empty);
        }
    }
	
    /// <summary>
    /// 从文本中读取商城数据
    /// </summary>
    public static void LoadAllStoreDataFromDat()
    {
        // Saved counts are read only when Control.isHadRecord is set; entries lacking two
        // comma-separated parts, or with non-numeric parts, are skipped one by one.
        List<HadStore> hadStore = new List<HadStore>();
        if (Control.isHadRecord)
        {
            string store = PlayerPrefs.GetString(RecordId.STORE_STATE);
            if (store != null)
            {
                string[] kvs = store.Split('|');
                if (kvs != null || kvs.Length >= 1)
                {
                    foreach (string kv in kvs)
                    {
                        if (kv == null)
                        {
                            continue;
                        }
                        string[] value = kv.Split(',');
                        if (value == null || value.Length < 2)
                        {
                            continue;
                        }
                        try
                        {
                            HadStore hs = new HadStore();
                            hs.iStoreId = int.Parse(value[0]);
                            hs.iBuyTime = int.Parse(value[1]);
                            hadStore.Add(hs);
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        // Pending orders load before the catalogue because they store link ids, not item objects.
        LoadQueryPay();

        FileIO fileIO = new FileIO("ti_shangcheng_wupin.dat");
        if (fileIO.CheckFile())
        {
            try
            {
                int count = fileIO.GetShort();
                // Both collections are rebuilt only when the item file exists; otherwise they keep
                // their previous contents.
                showTabs = new List<EStoreType>();
                allStoreData = new Dictionary<EStoreType, List<StoreData>>();
                Debuger.Log("ti_shangcheng_wupin = " + count);
                for (int i = 0; i < count; i++)
                {
                    StoreData storeData = new StoreData();
                    // Record layout: guid, link id, name, icon and big-icon resource ids, big
                    // type, small type, night-model flag (1 means true), quality, stack, two goods
                    // strings (flag false then true), trial goods, consume type, original and
                    // preferential price, max buy count, description.
                    storeData.iGuid = fileIO.GetInt();
                    storeData.iLinkId = fileIO.GetInt();
                    storeData.strName = fileIO.GetString();
                    storeData.strIcon = Resource.GetResourceName(fileIO.GetInt());
                    storeData.strBigIcon = Resource.GetResourceName(fileIO.GetInt());
                    storeData.bigType = (EStoreType)fileIO.GetByte();
                    storeData.bSmallType = fileIO.GetByte();
                    storeData.hadNightModel = fileIO.GetByte() == 1;
                    storeData.bQuality = fileIO.GetByte();
                    storeData.iCurrStack = fileIO.GetInt();
                    storeData.InitGoods(fileIO.GetString(), false);
                    storeData.InitGoods(fileIO.GetString(), true);
                    storeData.InitTryGoods(fileIO.GetString());
                    storeData.ConsumeType = (EComsumeType)fileIO.GetByte();
                    storeData.OriginalPrice = fileIO.GetFloat();
                    storeData.PrefPrice = fileIO.GetFloat();
                    storeData.iMaxBuyTime = fileIO.GetShort();
                    storeData.strDes = fileIO.GetString();
                    if (storeData.iGuid == VIP_GIFT)
                    {
                        vipStoreData = storeData;
                    }
                    else if (storeData.iGuid == CHAOSHENG_GIFT)
                    {
                        chaoshenStoreData = storeData;
                    }
                    // Restores the saved count by guid; the first saved entry for a guid is used.
                    for (int k = 0; k < hadStore.Count; k++)
                    {
                        if (hadStore[k].iStoreId == storeData.iGuid)
                        {
                            storeData.iHadBuyTime = hadStore[k].iBuyTime;
                            break;
                        }
                    }
                    if (!allStoreData.ContainsKey(storeData.bigType))
                    {
                        allStoreData.Add(storeData.bigType, new List<StoreData>());
                    }
                    allStoreData[storeData.bigType].Add(storeData);
                }
            }
            catch (Exception e)
            {
                // A read error ends the item loop; items read so far stay, and the config file,
                // tabs and time-limited lists are still processed.
                Debuger.Log(e.ToString());
            }
            fileIO.Close();

            fileIO = new FileIO("ti_shangcheng_peizhi.dat");
            if (fileIO.CheckFile())
            {
                try
                {
                    int count = fileIO.GetShort();
                    storeShowInfo = new Dictionary<EStoreType, StoreShow>();
                    Debuger.Log("ti_shangcheng_peizhi = " + count);
                    for (int i = 0; i < count; i++)
                    {
                        StoreShow storeshow = new StoreShow();
                        // The file stores the type one higher than the enum value, so byte 1
                        // becomes enum value 0. A later row for the same type replaces the earlier
                        // one.
                        storeshow.Type = (EStoreType)fileIO.GetByte() - 1;
                        storeshow.bOutlineType = fileIO.GetByte();
                        storeshow.bNamePos = fileIO.GetByte();

                        if (!storeShowInfo.ContainsKey(storeshow.Type))
                        {
                            storeShowInfo.Add(storeshow.Type, storeshow);
                        }

                        storeShowInfo[storeshow.Type] = storeshow;
                    }

                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            fileIO.Close();

            // A tab is listed only for a type that received items, and always in this order.
            if (allStoreData.ContainsKey(EStoreType.EGift))
            {
                showTabs.Add(EStoreType.EGift);
            }
            if (allStoreData.ContainsKey(EStoreType.EIngot))
            {
                showTabs.Add(EStoreType.EIngot);
            }
            if (allStoreData.ContainsKey(EStoreType.ECoins))
            {
                showTabs.Add(EStoreType.ECoins);
            }
            if (allStoreData.ContainsKey(EStoreType.EDebris))
            {
                showTabs.Add(EStoreType.EDebris);
            }
        }
        hadStore.Clear();

        // Runs last because it looks items up by guid and checks their restored purchase counts.
        LoadTimeLimitData();
    }

    /// <summary>
    /// 从文本中加载以前的购买历史
    /// </summary>
    private static void LoadQueryPay()
    {
        string alipay = PlayerPrefs.GetString(RecordId.BUY_RECORD);
        if (alipay == null || alipay == string.Empty)
        {
            return;
        }
        string[] querypays = alipay.Split('#');
        if (querypays == null || querypays.Length < 1)
        {
            return;
        }
        for (int i = 0; i < querypays.Length; i++)
        {
            if (querypays[i] == null)
            {
                continue;
            }
            string[] querypay = querypays[i].Split('|');
            if (querypay == null || querypay.Length < 2)
            {
                continue;
            }
            QueryPayments.Add(querypay[0], int.Parse(querypay[1]));
        }
        Debuger.Log("load query_pay=" + alipay);
    }

    /// <summary>
    /// 从文本中加载限时礼包
    /// </summary>
    private  static void LoadTimeLimitData()
    {
        // Each record holds a gift id, the item guid, a display-type byte, and normal and active
        // icon names.
        FileIO fileIO = new FileIO("ti_xianshi_libao.dat");
        if (fileIO.CheckFile())
        {
            try
            {
                int count = fileIO.GetShort();

                byte libaoType = 11;
                timeLimitGift = new List<TimeLimitGift>();
                timeLimitBuy = new List<TimeLimitGift>();
                Debuger.Log("ti_xianshi_libao = " + count);
                for (int i = 0; i < count; i++)
                {
                    TimeLimitGift timelimit = new TimeLimitGift();
                    timelimit.iGiftId = fileIO.GetInt();
                    timelimit.iStoreId = fileIO.GetInt();
                    // 类型0 为不显示，类型1为夜间显示，类型2为白天显示，类型3为白天和夜间显示
                    libaoType = fileIO.GetByte();
                    timelimit.strNormalIcon = fileIO.GetString();
					timelimit.strActiveIcon = fileIO.GetString();

                    // Gifts whose item is missing from the catalogue are dropped.
                    timelimit.storeData = GetStoreById(timelimit.iStoreId);

                    if (timelimit.storeData != null)
                    {
                        // A max buy count of -1 means unlimited; otherwise an item bought up to
                        // its limit (for example limit 1, bought 1) is not listed.
                        if (timelimit.storeData.iMaxBuyTime != -1 && timelimit.storeData.iHadBuyTime >= timelimit.storeData.iMaxBuyTime)
                        {
                            continue;
                        }
                        // Type 2 goes only to timeLimitBuy and type 3 to both lists; every other
                        // value, including 0 and 1, goes only to timeLimitGift.
                        if (libaoType == 2)
                        {
                            timeLimitBuy.Add(timelimit);
                        }
                        else if (libaoType == 3)
                        {
                            timeLimitBuy.Add(timelimit);
                            timeLimitGift.Add(timelimit);
                        }
                        else
                        {
                            timeLimitGift.Add(timelimit);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                Debuger.Log(e.ToString());
            }
        }
        fileIO.Close();
    }

    public static void FreeIcons()
    {
        if (allStoreData.Count <= 0)
        {
            return;
        }
		Dictionary<EStoreType, List<StoreData>>.Enumerator en=allStoreData.GetEnumerator();//OPT
		while(en.MoveNext()){
			KeyValuePair<EStoreType, List<StoreData>> de=en.Current;
	        foreach (StoreData store in de.Value) {
	            // Frees the icon only for items whose texture is currently loaded; texPhoto itself
	            // is not cleared here.
	            if (store.texPhoto != null) {
	                Resource.FreeIcon(store.strIcon);
	            }
	        }
		}
    }

    public static void LoadIcons()
    {
        if (allStoreData.Count <= 0)
        {
            return;
        }
		Dictionary<EStoreType, List<StoreData>>.Enumerator en=allStoreData.GetEnumerator();//OPT
		while(en.MoveNext()){
			KeyValuePair<EStoreType, List<StoreData>> de=en.Current;
	        foreach (StoreData store in de.Value) {
	            // Requests a 60 by 60 icon for every item, replacing any texture already held.
	            store.texPhoto = Resource.GetIcon(store.strIcon, 60, 60);
	        }			
		}
    }

    public static void Reset()
    {
        if (allStoreData.Count <= 0)
        {
            return;
        }
		Dictionary<EStoreType, List<StoreData>>.Enumerator en=allStoreData.GetEnumerator();//OPT
		while(en.MoveNext()){
			KeyValuePair<EStoreType, List<StoreData>> de=en.Current;
	        foreach (StoreData store in de.Value) {
	            store.Reset();
	        }			
		}
    }

    /// <summary>
    /// 打开礼包详情
    /// </summary>
    /// <param name="origionGUI">父GUI</param>
    /// <param name="storeId">礼包id</param>
    /// <param name="tryuse">试用</param>
    public static void OpenGiftGUI(string origionGUI, int storeId = -1, bool tryuse = false, Scene scene = null, MyGiftTipManager.CloseGiftTip closeEvent = null)
    {
        // The night variant opens only outside trial mode while NetManager.InNight is set, and
        // only when no specific gift is given (-1) or the gift has a night model; every other case
        // opens the normal GiftGUI.
        StoreData store = GetStoreById(storeId);
        if (!tryuse && NetManager.InNight)
        {
            if (storeId == -1 || (store != null && store.hadNightModel))
            {
                Control.guiManager.OpenGUI(new NightGiftGUI(origionGUI, storeId, tryuse, scene, closeEvent));
                return;
            }
        }
        Control.guiManager.OpenGUI(new GiftGUI(origionGUI, storeId, tryuse, scene, closeEvent));
    }

    /// <summary>
    /// 开始购买，各种购买都走这里
    /// </summary>
    /// <param name="store">要购买的商品</param>
    /// <param name="number">要购买的个数</param>
    public static void StartBuyStore(StoreData store, int number = 1, FinishBuy succed = null)
    {
        if (store == null)
        {
            return;
        }
        // Stored before branching so FinishBuyStore can run it later; a new purchase replaces any
        // callback still waiting.
        succeededBuy = succed;
        if (store.ConsumeType == EComsumeType.ERmb)
        {
            Control.guiManager.OpenGUI(new WaitForReqGUI(1));
            // The price goes out in cents: FinalPrice is formatted to two decimals, parsed back,
            // multiplied by 100 and truncated, so 6 becomes "6.00", 6.0 and then 600.
            // FinishBuyStore is not called on this branch.
            CurrOrderId = Guid.NewGuid().ToString();
            DeviceInterface.Pay(store.iGuid, (int)(float.Parse(store.FinalPrice.ToString("f2")) * 100), store.strName, store.strDes);
            CurrBuyStoreId = store.iGuid;

            Statistics.OnPay(false, CurrOrderId, store.strName, store.FinalPrice, 1, "SMS");
        }
        else
        {
            // For other currencies the consume-type value serves as the prop id and the price is
            // truncated to an int before deduction; the purchase then completes at once.
            PropsManager.HandleUseProps((int)store.ConsumeType, (int)store.FinalPrice);
            FinishBuyStore(store, number);
        }
    }

    /// <summary>
    /// 交易失败的处理
    /// </summary>
    /// <param name="store">失败的物品</param>
    public static void FailedBuyStore(StoreData store)
    {
        // Reports a failure event named after the item, recording the GUI it was opened from.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["FailedBuy"] = store.strOpenGUIName;
        Statistics.OnEvent(store.strName, data);
    }

    /// <summary>
    /// 完成购买的处理
    /// </summary>
    /// <param name="store">当前库存数据</param>
    /// <param name="number">购买的数量</param>
    public static void FinishBuyStore(StoreData store,int number = 1)
    {
        // Steps run in this order: report, grant goods, add number to the count, real-money
        // bookkeeping, sold-out removal, callback, logs, then the reward dialog.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["FinishBuy"] = store.strOpenGUIName;
        Statistics.OnEvent(store.strName, data);

        store.HandleGetGoods();
        store.iHadBuyTime += number;

        if (store.ConsumeType == EComsumeType.ERmb)
        {
            RewardManager.CheckAchieveMiisionCondition(AchievementType.ERMB, store.FinalPrice);
            Statistics.OnPay(true, CurrOrderId, store.strName, store.FinalPrice, 1, "SMS");
        }

        // Once the count reaches the limit, the first matching entry is removed from each
        // time-limited list, so CurrTimeLimitBuyStore moves on to the next gift.
        if (store.iMaxBuyTime != -1 && store.iHadBuyTime >= store.iMaxBuyTime)
        {
            for (int i = 0; i < timeLimitGift.Count; ++i)
            {
                if (timeLimitGift[i].iStoreId == store.iGuid)
                {
                    timeLimitGift.RemoveAt(i);
                    break;
                }
            }
            for (int i = 0; i < timeLimitBuy.Count; ++i)
            {
                if (timeLimitBuy[i].iStoreId == store.iGuid)
                {
                    timeLimitBuy.RemoveAt(i);
                    break;
                }
            }
        }

        if (succeededBuy != null)
        {
            succeededBuy(store);
            // Cleared so the callback runs at most once per purchase.
            succeededBuy = null;
        }

        Statistics.OnReward(1, store.strName);
        Control.netManager.SendLog(NetManager.LogType.EReport, 1, (byte)store.ConsumeType, store.FinalPrice, store.strName);

        // The reward dialog is skipped only for the CHAOSHENG_GIFT item during night mode.
        if (store.iGuid == CHAOSHENG_GIFT && NetManager.InNight)
        {
            return;
        }
        Control.guiManager.OpenGUI(new ShowDesGUI(S._("恭喜,获得物品"), string.Format("{0}", store.strFinalGoods),null));
    }
}
