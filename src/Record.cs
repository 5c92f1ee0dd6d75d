/// <summary>
/// The save: the current hero, coins and ingots with what has been spent of them, and the
/// drop/exp/auto-fight switches. RandomValue is the key PlayerManager masks the saved amounts
/// with; it is drawn once per record.
/// </summary>
public class Record
{
	public Player currPlayer;
	public int Coins;
	public int Ingot;
	public int iUsedCoins;
	public int iUsedIngot;
	public bool doubleDrop;
	public bool doubleExp;
	public bool canAutoFight;
	public readonly int RandomValue = UnityEngine.Random.Range(1, int.MaxValue);

	/// <summary>
	/// Adds value (negative spends); spending counts into iUsedCoins.
	/// </summary>
	public void ModifyCoins(int value, bool tips = false)
	{
		Coins += value;
		if (value < 0)
		{
			iUsedCoins -= value;
		}
		Modified(value, tips, S._("铜钱"));
	}

	/// <summary>
	/// Adds value (negative spends); spending counts into iUsedIngot. With a non-empty strItem the
	/// spending is reported as a purchase of iCount strItem; refresh false leaves the open windows
	/// to be refreshed by the caller.
	/// </summary>
	public void ModifyIngot(int value, bool tips = false, bool refresh = true, string strItem = "", int iCount = 1)
	{
		Ingot += value;
		if (value < 0)
		{
			iUsedIngot -= value;
			if (strItem != string.Empty)
			{
				System.Collections.Generic.Dictionary<string, object> data = new System.Collections.Generic.Dictionary<string, object>();
				data[strItem] = iCount;
				Statistics.OnEvent(S._("元宝消耗"), data);
			}
		}
		if (refresh)
		{
			Modified(value, tips, S._("元宝"));
		}
	}

	private void Modified(int value, bool tips, string name)
	{
		if (Control.guiManager == null)
			return;
		if (tips && value != 0)
		{
			string str = value > 0 ? S._("获得{0} x{1}") : S._("消耗{0} x{1}");
			Control.guiManager.OpenGUI(new TipsInfoGUI(2f, string.Format(str, name, System.Math.Abs(value))));
		}
		Control.guiManager.SendPropModifyEvent();
	}
}
