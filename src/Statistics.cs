/*
 * Each call turns its arguments into one Debuger.Log line, with no shared state and no required
 * call order.
 */
using System.Collections.Generic;

/// <summary>
/// The analytics bridge. This build sends nothing: each event is only written to the log.
/// </summary>
public static class Statistics
{
	public static void OnEvent(string strName, Dictionary<string, object> eventpara)
	{
		// A null or empty eventpara leaves the line as the bare event name; each pair adds "
		// key=value" in the dictionary's enumeration order.
		string parms = string.Empty;
		if (eventpara != null)
		{
			foreach (KeyValuePair<string, object> kv in eventpara)
			{
				// A null value concatenates as an empty string, giving "key=".
				parms += " " + kv.Key + "=" + kv.Value;
			}
		}
		Debuger.Log("Statistics.OnEvent " + strName + parms);
	}

	public static void OnMission(int iState, string strMission, string strReason)
	{
		Debuger.Log(string.Format("Statistics.OnMission {0} {1} {2}", iState, strMission, strReason));
	}

	public static void OnPay(bool bPaid, string strOrderId, string strName, float fPrice, int iCount, string strChannel)
	{
		Debuger.Log(string.Format("Statistics.OnPay paid={0} order={1} {2} price={3} x{4} {5}", bPaid, strOrderId, strName, fPrice, iCount, strChannel));
	}

	public static void OnReward(int iCount, string strName)
	{
		Debuger.Log(string.Format("Statistics.OnReward {0} x{1}", strName, iCount));
	}
}
