using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;

/// <summary>
/// A stage (fuben) or town of ti_scene. iApp is its state: -1 locked, 0 open, 1..3 the stars won.
/// </summary>
public class Scene
{
	/// <summary>
	/// Every clear condition of ti_tongguan_tiaojian by id; stages pick theirs with SetCondition.
	/// </summary>
	public static Dictionary<int, BaseCondition> Conditions = new Dictionary<int, BaseCondition>();

	public int iSceneID;
	public string strIcon;
	public string strTag;
	public string strName;
	public string strDes;
	public ESceneType iBigType;
	public byte iSmallType;
	public int iChapter;
	public string strResource;
	public byte musicMode;
	public float fMusicInterval;
	public string strBgMusic;
	public string strSpMusic;
	public int iRegenTime;
	public int iJingtouTexie;
	public float fCameraDist;
	public float fCameraAngle;
	public float fCameraHeight;
	public float fBossCameraDist;
	public float fBossCameraAngle;
	public float fBossCameraHeight;
	public string strCameraEffect;
	public float fBornMonsterDuration;
	public Vector3 bornPos;
	public Vector3 bornDir;
	public int iStartPartition;
	public int iEndPartition;
	public byte iNeedTili;
	public int iNeedPower;
	public short iReliveTime;
	public int iReliveConsume;
	public bool IsShowWarnEffect;
	public int iMagicSkillId;

	public int iApp = -1;
	public int iCompleteTime;

	public BaseCondition[] finishCondition;
	public BaseCondition faiedCondition;

	public RewardInfo firstCompleteReward;
	public RewardInfo completeReward;
	public RewardInfo dropReward;

	// Ids of ti_tishi texts shown while the stage loads.
	private List<int> loginTips = new List<int>();

	/// <summary>
	/// The near/far follow effect of the camera, kept as the table gives it.
	/// </summary>
	public void SetCameraEffect(string str)
	{
		strCameraEffect = str;
	}

	/// <summary>
	/// Tip ids separated by '|' or ','.
	/// </summary>
	public void SetLoginTips(string str)
	{
		loginTips.Clear();
		if (str == null)
			return;
		foreach (string one in str.Split('|', ','))
		{
			int id;
			if (int.TryParse(one, out id))
				loginTips.Add(id);
		}
	}

	/// <summary>
	/// One of the stage's tips at random, or "" when it has none.
	/// </summary>
	public string GetLoginTips()
	{
		if (loginTips.Count <= 0)
			return string.Empty;
		return ChooseFubenGUI.GetTips(loginTips[UnityEngine.Random.Range(0, loginTips.Count)]);
	}

	/// <summary>
	/// finish: condition ids separated by '|' or ','; failed: one condition id. Ids missing from
	/// Conditions are left out.
	/// </summary>
	public void SetCondition(string finish, int failed)
	{
		List<BaseCondition> list = new List<BaseCondition>();
		if (finish != null)
		{
			foreach (string one in finish.Split('|', ','))
			{
				int id;
				if (int.TryParse(one, out id) && Conditions.ContainsKey(id))
					list.Add(Conditions[id]);
			}
		}
		finishCondition = list.ToArray();
		faiedCondition = Conditions.ContainsKey(failed) ? Conditions[failed] : null;
	}
}
