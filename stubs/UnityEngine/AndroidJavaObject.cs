// Engine stand-in: Unity's AndroidJavaObject, an object on the phone's Java side; here the phone's
// SDK is a stand-in device. A call is answered from `settings` when that holds its name
// (GetChannelID, GetChannelNo, GetDeviceID, GetSDDir, GetWifiConnect); "Pay" answers the billing
// result, unpaid unless a test's own call sets `bPaid`; any other call (ToLevel, ExitSDK,
// InstallClient, ...) only reports itself in the log.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static Dictionary<string, string> settings = new Dictionary<string, string>
		{
			{ "GetChannelID", "0" },
			{ "GetChannelNo", "0" },
			{ "GetDeviceID", "pc-0001" },
			{ "GetSDDir", "" },
			{ "GetWifiConnect", "true" },
		};
		public static bool bPaid;

		protected string strClassName;

		public AndroidJavaObject(string className) { strClassName = className; }

		public void Call(string methodName, params object[] args)
		{
			Report(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Report(methodName, args);
			object answer;
			if (methodName == "Pay")
			{
				answer = bPaid;
			}
			else if (settings.TryGetValue(methodName, out string value))
			{
				answer = value;
			}
			else
			{
				return default(T);
			}
			return (T)Convert.ChangeType(answer, typeof(T), CultureInfo.InvariantCulture);
		}

		void Report(string methodName, object[] args)
		{
			Debug.Log("Device stand-in: " + strClassName + "." + methodName + "(" + string.Join(", ", args) + ")");
		}
	}
}
