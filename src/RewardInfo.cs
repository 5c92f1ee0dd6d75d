using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A reward of ti_jiangli ("propId,count[,rate]|…", rate the percent chance of that entry, 100 when
/// left out). RewardManager also uses it for a daily mission, achievement or login day: iType,
/// strDes, iTarget, iProgress and iState (0 in progress, 1 to claim, 2 claimed) belong to those.
/// </summary>
public class RewardInfo
{
	public int iId;
	public int iType;
	public string strDes;
	public int iTarget;
	public int iProgress;
	public int iState;
	public AwardShow[] allAwardShows;

	private int[] propIds;
	private int[] counts;
	private int[] rates;

	public void InitAward(string str)
	{
		List<int[]> list = new List<int[]>();
		if (str != null)
		{
			foreach (string one in str.Split('|'))
			{
				string[] kv = one.Split(',');
				int id, count, rate = 100;
				if (kv.Length < 2 || !int.TryParse(kv[0], out id) || !int.TryParse(kv[1], out count))
					continue;
				if (kv.Length > 2)
					int.TryParse(kv[2], out rate);
				list.Add(new int[] { id, count, rate });
			}
		}
		propIds = new int[list.Count];
		counts = new int[list.Count];
		rates = new int[list.Count];
		allAwardShows = new AwardShow[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			propIds[i] = list[i][0];
			counts[i] = list[i][1];
			rates[i] = list[i][2];
			Props prop = PropsManager.CreateProps(propIds[i], counts[i]);
			AwardShow show = new AwardShow();
			show.strName = prop.strName;
			show.strDes = prop.strDes;
			show.strIcon = prop.strIcon;
			show.iQuality = prop.iQuality;
			show.iCount = counts[i];
			allAwardShows[i] = show;
		}
	}

	/// <summary>
	/// The items of one draw: each entry is won with its rate. Nothing is granted here.
	/// </summary>
	public List<Props> GetAward()
	{
		List<Props> list = new List<Props>();
		for (int i = 0; propIds != null && i < propIds.Length; i++)
		{
			if (rates[i] >= 100 || Random.Range(0, 100) < rates[i])
				list.Add(PropsManager.CreateProps(propIds[i], counts[i]));
		}
		return list;
	}

	public RewardInfo Clone()
	{
		return (RewardInfo)MemberwiseClone();
	}
}
