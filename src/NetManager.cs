using System;
using System.IO;
using System.Net.Http;
using System.Collections.Generic;

/// <summary>
/// The game-server client. InitUrl takes the server's address from the config ("award_url"); an
/// empty address leaves the game offline. Each call is an HTTP GET answered with a JSON object of
/// strings; every answer may carry "night" ("1" or "0"), which sets InNight. SendLog sends a log
/// line, ExchangeGiftCode a gift code: the answer "ok" names the store pack the code grants, "used" and
/// "invalid" refuse it.
/// </summary>
public class NetManager
{
	public enum LogType
	{
		EReport,
		CREATE_ACTOR,
	}

	public static bool InNight;

	public bool isReq;

	private string strUrl = string.Empty;
	private static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

	public void InitUrl(string aURL)
	{
		strUrl = aURL == null ? string.Empty : aURL.Trim();
		if (strUrl != string.Empty && !strUrl.EndsWith("/"))
		{
			strUrl += "/";
		}
		InNight = false;
		Request("night", string.Empty);
	}

	public void SendLog(LogType type, int iCount, byte bKind, float fPrice, string strName)
	{
		Debuger.Log(string.Format("NetManager.SendLog {0} {1} {2} {3} {4}", type, iCount, bKind, fPrice, strName));
		Request("log", string.Format("type={0}&count={1}&kind={2}&price={3}&name={4}", type, iCount, bKind,
			fPrice.ToString(System.Globalization.CultureInfo.InvariantCulture), Uri.EscapeDataString(strName)));
	}

	public void ExchangeGiftCode(string strCode)
	{
		if (isReq)
		{
			return;
		}
		isReq = true;
		Dictionary<string, object> reply = Request("exchange", "code=" + Uri.EscapeDataString(strCode));
		isReq = false;

		string result = reply != null && reply.ContainsKey("result") ? (string)reply["result"] : null;
		StoreData store = null;
		if (result == "ok" && reply.ContainsKey("store"))
		{
			store = StoreManager.GetStoreById(int.Parse((string)reply["store"]));
		}
		if (store != null)
		{
			store.HandleGetGoods();
			Control.guiManager.OpenGUI(new ShowDesGUI(S._("恭喜,获得物品"), store.strFinalGoods));
		}
		else if (result == null)
		{
			Control.guiManager.OpenGUI(new TipsInfoGUI(2.0f, S._("网络连接失败,请稍后再试"), false, null));
		}
		else if (result == "used")
		{
			Control.guiManager.OpenGUI(new TipsInfoGUI(2.0f, S._("该兑换码已使用过"), false, null));
		}
		else
		{
			Control.guiManager.OpenGUI(new TipsInfoGUI(2.0f, S._("兑换码无效"), false, null));
		}
	}

	private Dictionary<string, object> Request(string strPath, string strQuery)
	{
		if (strUrl == string.Empty)
		{
			return null;
		}
		string url = strUrl + strPath + "?device=" + Uri.EscapeDataString(Config.DEVICE_ID ?? string.Empty) +
			(strQuery == string.Empty ? string.Empty : "&" + strQuery);
		try
		{
			using (HttpResponseMessage res = client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
			{
				res.EnsureSuccessStatusCode();
				string body = new StreamReader(res.Content.ReadAsStream()).ReadToEnd();
				Dictionary<string, object> reply = MicroJSON.Deserialize(body) as Dictionary<string, object>;
				if (reply != null && reply.ContainsKey("night"))
				{
					InNight = (string)reply["night"] == "1";
				}
				return reply;
			}
		}
		catch (Exception e)
		{
			Debuger.LogWarning("NetManager: " + url + " failed: " + e.Message);
			return null;
		}
	}
}
