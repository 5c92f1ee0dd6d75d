using System.Collections;
using UnityEngine;

/// <summary>
/// The game's bridge to the phone's SDK (the current Android activity): channel, device id, SD
/// folder and Wi-Fi state, billing, store and level notices, the SDK exit and more-games pages.
/// Pay hands the SDK's later answer to the store and the wait pop-up: a paid order grants the
/// goods, an unpaid one is counted as a failed purchase.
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
		Control.guiManager.StartCoroutine(PayAnswer(iGuid, bPaid));
	}

	/// <summary>
	/// The SDK's answer comes back later, once the wait pop-up is up (or has given up): the store
	/// takes it, and the pop-up is told the payment is done.
	/// </summary>
	private static IEnumerator PayAnswer(int iGuid, bool bPaid)
	{
		WaitForReqGUI wait = null;
		for (float fTime = 0f; wait == null && fTime < 3f; fTime += Time.deltaTime)
		{
			yield return null;
			wait = Control.guiManager.FindGUI(GUIDef.GUI_WaitForReqGUI) as WaitForReqGUI;
		}
		if (wait != null)
		{
			wait.CallBack(WaitForReqGUI.PROTOCOL_PAY);
		}
		StoreData store = StoreManager.GetStoreById(iGuid);
		if (store == null)
		{
			yield break;
		}
		if (bPaid)
		{
			StoreManager.FinishBuyStore(store, store.ToBuyCount);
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
