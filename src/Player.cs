using System.Collections.Generic;

/// <summary>
/// The hero: an actor of ti_chuangjian_juese with its level, stats (level row plus fashion
/// bonuses, computed by PlayerManager), look and weapons.
/// </summary>
public class Player
{
	public int iActorId;
	public string strName;
	public string strPhoto;
	public string strBaseModel;
	public float fScale;
	public string strInitEquip;
	public Dictionary<string, CharacterElement> elements;

	public int Level;
	public int CurExperience;
	public int UpdateExperience;
	public int EuqipTotalScore;

	public int MaxHP;
	public int iMaxEnergy;
	public int RecoveryHP;
	public int fRecoveryEnergy;
	public int Attack;
	public int Defense;
	public int fAttackInterval;
	public int fMoveSpeed;
	public int iPoFang;
	public int iHit;
	public int iDodge;
	public int iCrit;
	public int fAttackRecHp;
	public int fAttackRecEnergy;
	public int fZeroSkillCold;
	public int iTenacity;
	public int fCritHurtRate;
	public int fReduceSkillCold;
	public int fHarmAddRate;
	public int fHarmRedRate;
	public int iMaxArmor;
	public float fArmorRecovery;
	public int iDodgeNeed;
	public int iCritNeed;
	public int iDefenseNeed;
	// The fight AI's defaults (CombatPartComponent).
	public float fAlertRange = 10f;
	public float fChaseRange = 20f;

	/// <summary>
	/// The weapon shown and used first; minorWeapon is the one a swap in a stage brings out.
	/// </summary>
	public Fashion mainWeapon;
	public Fashion minorWeapon;

	// A new save's items and stage states, as "id,count|…" pairs.
	private List<int[]> initProps = new List<int[]>();
	private List<int[]> initScenes = new List<int[]>();

	public void InitPropData(string str)
	{
		initProps = ParsePairs(str);
	}

	public void InitSceneData(string str)
	{
		initScenes = ParsePairs(str);
	}

	/// <summary>
	/// Opens the new save's stages: each pair is "sceneId,app" (0 open, -1 locked).
	/// </summary>
	public void InitScene()
	{
		foreach (int[] kv in initScenes)
		{
			ChooseFubenGUI.InitSceneApp(kv[0], kv[1]);
		}
	}

	public void CreateRecordProps()
	{
		foreach (int[] kv in initProps)
		{
			PropsManager.HandleGetProps(kv[0], kv[1]);
		}
	}

	/// <summary>
	/// strInitEquip lists the fashion ids a new save owns ('|'-separated); the first of each type is
	/// worn.
	/// </summary>
	public void CreateRecordFashion()
	{
		if (strInitEquip == null)
			return;
		foreach (string one in strInitEquip.Split('|', ','))
		{
			int id;
			if (!int.TryParse(one, out id))
				continue;
			Fashion fashion = FashionManagr.GetFashion(id);
			if (fashion != null)
			{
				FashionManagr.HandleGetFashion(ref fashion, false);
			}
		}
	}

	/// <summary>
	/// The weapon becomes the main one; the old main one stays as minor while it is still worn.
	/// </summary>
	public void EquipWeapon(Fashion weapon)
	{
		if (mainWeapon != null && mainWeapon != weapon && mainWeapon.onStatus)
		{
			minorWeapon = mainWeapon;
		}
		else if (minorWeapon == weapon || (minorWeapon != null && !minorWeapon.onStatus))
		{
			minorWeapon = null;
		}
		mainWeapon = weapon;
	}

	public void UnEquipWeapon(Fashion weapon)
	{
		if (minorWeapon == weapon)
		{
			minorWeapon = null;
		}
		else if (mainWeapon == weapon)
		{
			mainWeapon = minorWeapon;
			minorWeapon = null;
		}
	}

	private static List<int[]> ParsePairs(string str)
	{
		List<int[]> list = new List<int[]>();
		if (str == null)
			return list;
		foreach (string one in str.Split('|'))
		{
			string[] kv = one.Split(',');
			int a, b;
			if (kv.Length >= 2 && int.TryParse(kv[0], out a) && int.TryParse(kv[1], out b))
				list.Add(new int[] { a, b });
		}
		return list;
	}
}
