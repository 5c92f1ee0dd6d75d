using System.Collections.Generic;

/// <summary>
/// Requirements of an upgrade besides its cost: "type,value|…" with type 1 a player level and
/// type 2 a cleared stage ("~" or "" for none). Check lists the unmet ones in strNotMeetConditions.
/// </summary>
public class UpLimit
{
	public bool isMeetConditions = true;
	public string strNotMeetConditions = string.Empty;
	private List<int[]> limits = new List<int[]>();

	public UpLimit(string str)
	{
		if (str != null)
		{
			foreach (string one in str.Split('|'))
			{
				string[] kv = one.Split(',');
				int type, value;
				if (kv.Length >= 2 && int.TryParse(kv[0], out type) && int.TryParse(kv[1], out value))
					limits.Add(new int[] { type, value });
			}
		}
	}

	public void Check()
	{
		strNotMeetConditions = string.Empty;
		foreach (int[] limit in limits)
		{
			string str = null;
			if (limit[0] == 1 && PlayerManager.player.Level < limit[1])
				str = string.Format(S._("角色等级达到{0}级"), limit[1]);
			else if (limit[0] == 2 && !ChooseFubenGUI.IsSceneFinish(limit[1]))
				str = string.Format(S._("通关副本:{0}"), ChooseFubenGUI.GetSceneName(limit[1]));
			if (str != null)
				strNotMeetConditions += (strNotMeetConditions == string.Empty ? string.Empty : "\n") + str;
		}
		isMeetConditions = strNotMeetConditions == string.Empty;
	}
}
