using UnityEngine;

/// <summary>
/// The game's logger over UnityEngine.Debug. Log and LogWarning print only while EnableLog is on
/// (config "debug_log"); errors always print.
/// </summary>
public static class Debuger
{
	public static bool EnableLog = true;

	public static void Log(object message)
	{
		if (EnableLog)
		{
			Debug.Log(message);
		}
	}

	public static void LogWarning(object message)
	{
		if (EnableLog)
		{
			Debug.LogWarning(message);
		}
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}
}
