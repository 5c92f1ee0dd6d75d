using System;
using System.IO;

/// <summary>
/// Keeps the errors the battle engine catches: each captured stack trace goes to the error log and
/// is appended, with the time, to the file "error.log" in the working folder.
/// </summary>
public class ErrorReporter
{
	public const string LOG_FILE = "error.log";

	public void CaptureLog(string strStackTrace)
	{
		Debuger.LogError("ErrorReporter: " + strStackTrace);
		try
		{
			File.AppendAllText(LOG_FILE, DateTime.Now.ToString("s") + "\n" + strStackTrace + "\n");
		}
		catch (Exception e)
		{
			Debuger.LogError("ErrorReporter: cannot write " + LOG_FILE + ": " + e.Message);
		}
	}
}
