using UnityEngine;

/// <summary>
/// The game's bridge to the phone's SDK (the current Android activity): channel, device id, SD
/// folder and Wi-Fi state, billing, store and level notices, the SDK exit and more-games pages.
/// Pay hands the SDK's answer to the store: a paid order grants the goods, an unpaid one is
/// counted as a failed purchase.
/// </summary>
public static class DeviceInterface
{
	private static AndroidJavaObject Activity()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		return jc.GetStatic<AndroidJavaObject>("currentActivity");
	}

	public static string GetChannelID()
	{
		return Activity().Call<string>("GetChannelID");
	}

	public static string GetChannelNo()
	{
		return Activity().Call<string>("GetChannelNo");
	}

	public static string GetDeviceID()
	{
		return Activity().Call<string>("GetDeviceID");
	}

	public static string GetSDDir()
	{
		return Activity().Call<string>("GetSDDir");
	}

	public static bool GetWifiConnect()
	{
		return Activity().Call<bool>("GetWifiConnect");
	}

	public static void Pay(int iGuid, int iPriceFen, string strName, string strDes)
	{
		bool bPaid = Activity().Call<bool>("Pay", iGuid, iPriceFen, strName, strDes);
		StoreData store = StoreManager.GetStoreById(iGuid);
		if (store == null)
		{
			return;
		}
		if (bPaid)
		{
			StoreManager.FinishBuyStore(store);
		}
		else
		{
			StoreManager.FailedBuyStore(store);
		}
	}

	public static void ToStore()
	{
		Activity().Call("ToStore");
	}

	public static void ExitStore()
	{
		Activity().Call("ExitStore");
	}

	public static void ToLevel(int iType, string strName)
	{
		Activity().Call("ToLevel", iType, strName);
	}

	public static void ExitLevel(int iType, string strName, bool bFinish)
	{
		Activity().Call("ExitLevel", iType, strName, bFinish);
	}

	public static void MoreGames()
	{
		Activity().Call("MoreGames");
	}

	/// <summary>
	/// The SDK's exit flow ends in the game's own quit confirmation.
	/// </summary>
	public static void ExitSDK()
	{
		Activity().Call("ExitSDK");
		ExitGameGUI.Instance.Open();
	}
}
