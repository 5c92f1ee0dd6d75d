/*
 * Loads monster templates from one binary data file into a dictionary keyed by template ID, then
 * loads a scene's placement records from a second file and spawns monsters from them. A placement
 * is kept only if it belongs to the requested scene and its template is already loaded, so
 * LoadAllMonsterFromDat must run before either scene load. Kept placements preload their visuals
 * and skill visuals. Those in the current small partition spawn at once, while models from other
 * partitions are queued for preloading. LoadMonsterInPartition and SummonMonster spawn later
 * through LoadMonster, which numbers monsters from a counter that each scene load resets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;


public class MonsterManager
{
	/// <summary>
	/// 怪物生成间隔
	/// </summary>
	public static float BORN_MONSTER_DURATION = 5f;
	/// <summary>
	/// 所有怪物
	/// </summary>
	private Dictionary<int, BaseMonster> allMonster;
	/// <summary>
	/// 当前场景怪物
	/// </summary>
	private List<SceneMonster> sceneMonster;
	/// <summary>
	/// 构造器
	/// </summary>
	public MonsterManager()
	{
		allMonster = new Dictionary<int, BaseMonster>();		
		sceneMonster = new List<SceneMonster>();
	}
	/// <summary>
	/// 加载所有怪物
	/// </summary>
	public void LoadAllMonsterFromDat()
	{
		// Clearing first makes a reload replace the templates instead of merging with them.
		allMonster.Clear();
		FileIO monsterDat = new FileIO("ti_guaiwu.dat", true);
		if (monsterDat.CheckFile())
		{
			// A read failure ends the loop and is only logged; templates added before the failure
			// stay in the dictionary and the rest are lost.
			try
			{
				// The count is a 16-bit value, and every Get call advances the stream, so the
				// field order below must match the file layout exactly.
				int count = monsterDat.GetShort();
				Debuger.Log("ti_guaiwu count= " + count);
				for (int i = 0; i < count; ++i)
				{
					BaseMonster monster = new BaseMonster();

					monster.iTemplateID = monsterDat.GetInt();
					monster.strName = monsterDat.GetString();
					// Icon, model and skin texture are stored as resource indices and turned into
					// names through Resource.GetResourceName.
					monster.strIcon = Resource.GetResourceName(monsterDat.GetInt());
					int modelIdx = monsterDat.GetInt();
					monster.strModel = Resource.GetResourceName(modelIdx);
					monster.iLevel = monsterDat.GetShort();

					monster.Type = (ComponentEngine.EMonsterType)monsterDat.GetByte();
					// Only a byte of 1 counts as true; any other value is false.
					monster.isHaveSlowMotion = monsterDat.GetByte() == 1;
					monster.iCamp = (int)monsterDat.GetByte();
					monster.iMaxHp = monsterDat.GetInt();
					monster.iMaxEnergy = monsterDat.GetInt();
					monster.iAttack = monsterDat.GetInt();
					monster.iDefense = monsterDat.GetInt();
					monster.iPoFang = monsterDat.GetInt();
					monster.iHit = monsterDat.GetInt();
					monster.iDodge = monsterDat.GetInt();
					monster.iCrit = monsterDat.GetInt();
					monster.iTenacity = monsterDat.GetInt();
					// These fields are read as ints from the file, unlike the armor and range
					// values further down, which are read with GetFloat.
					monster.fRecoveryHp = monsterDat.GetInt();
					monster.fRecoveryEnergy = monsterDat.GetInt();
					monster.fAttackRecHp = monsterDat.GetInt();
					monster.fAttackRecEnergy = monsterDat.GetInt();
					monster.fHarmAddRate = monsterDat.GetInt();
					monster.fHarmRedRate = monsterDat.GetInt();
					monster.fCritHurtRate = monsterDat.GetInt();
					monster.fMoveSpeed = monsterDat.GetInt();
					monster.fReduceSkillCold = monsterDat.GetInt();
					monster.fAttackInterval = monsterDat.GetInt();
					monster.iDefenseNeed = monsterDat.GetInt();
					monster.iCritNeed = monsterDat.GetInt();
					monster.iDodgeNeed = monsterDat.GetInt();
					monster.iMaxArmor = monsterDat.GetInt();
					monster.fArmorRecovery = monsterDat.GetFloat();
					monster.fAlertRange = monsterDat.GetFloat();
					monster.fChaseRange = monsterDat.GetFloat();

					monster.SetDropData(monsterDat.GetString());
					monster.strAiScript = monsterDat.GetString();

					// Entries that fail int.Parse are dropped silently, so "3,a,7" yields the
					// array {3, 7}.
					string[] events = monsterDat.GetString().Split(new char[] { ',' });
					if (events != null)
					{
						List<int> eventList = new List<int>();
						foreach (string e in events)
						{
							try
							{
								eventList.Add(int.Parse(e));
							}
							catch (System.Exception)
							{
							}
						}
						monster.iEvent = eventList.ToArray();
					}
					monster.strDes = monsterDat.GetString();
					monster.fVisualScale = monsterDat.GetFloat();
					monster.SetSkill(monsterDat.GetString());
					monster.fScale = monsterDat.GetFloat();
					monster.strSkinTex = Resource.GetResourceName(monsterDat.GetInt());
					monster.iBlindVisual = monsterDat.GetInt();
					monster.iBornVisual = monsterDat.GetInt();
					monster.iBornAction = monsterDat.GetInt();
					monster.iHitVisual = monsterDat.GetInt();
					monster.iNormalDeathVisual = monsterDat.GetInt();
					monster.iCritDeathVisual = monsterDat.GetInt();

					// The four shorts are red, green, blue and alpha in file order, because C#
					// evaluates arguments left to right; each is scaled from 0–255 to 0–1, so 255
					// gives 1.0 and 128 gives about 0.502.
					monster.skilColor = new Color(monsterDat.GetShort() / 255f, monsterDat.GetShort() / 255f, monsterDat.GetShort() / 255f, monsterDat.GetShort() / 255f);

					// A duplicate record has still been read in full, which keeps the stream
					// aligned for the next record; only the first one is stored.
					if (allMonster.ContainsKey(monster.iTemplateID))
						continue;
					allMonster.Add(monster.iTemplateID, monster);
				}
			}
			catch (System.Exception excp)
			{
				Debuger.Log(excp.ToString());
			}
			monsterDat.Close();
		}
		monsterDat.Close();
	}

	/// <summary>
	/// Running ID for spawned monsters; each scene load resets it to Config.MONSTER_ID, and
	/// LoadMonster increments it before use, so the first spawn gets MONSTER_ID + 1.
	/// </summary>
	int iMonsterId;
	/// <summary>
	/// 取出一个分区的怪物
	/// </summary>
	public int LoadMonsterInPartition(int partition, ref float fBornMonsterDuration)
	{
		int iCount = 0;
		if (sceneMonster.Count > 0)
		{
			foreach (SceneMonster monster in sceneMonster)
			{
				if (monster.iPartition == partition)
				{
					if (allMonster.ContainsKey((int)monster.iTemplateId))
						LoadMonster(allMonster[(int)monster.iTemplateId],monster ,monster.bornPos,false);
					// The count grows for every placement in the partition, including one whose
					// template lookup just failed.
					++iCount;
				}
				/*下个分区*/
				else if (monster.iPartition == partition + 1)
				{
					fBornMonsterDuration = BORN_MONSTER_DURATION;
				}
			}	
		}

		return iCount;
	}

	/// <summary>
	/// 加载场景大小分区怪物
	/// </summary>
	/// <param name="scene">场景id</param>
	/// <param name="big_partition">大分区id</param>
	/// <param name="small_partition">小分区id</param>
	/// <returns></returns>
	public bool LoadSceneMonsterFromDat(int scene, int big_partition, int small_partition, ref float fBornMonsterDuration)
	{
		bool bRet = false;		
		sceneMonster.Clear();
		// Resetting the counter here restarts spawned IDs for each scene.
		iMonsterId = Config.MONSTER_ID;

		// allMonsterModels holds models spawned in the current partition; partitionMonsterModels
		// holds models seen only in other partitions, which are sent for preloading at the end.
		List<string> allMonsterModels = new List<string>();
		List<string> partitionMonsterModels = new List<string>();

		FileIO monsterDat = new FileIO("ti_scene_guaiwu.dat", true);
		if (monsterDat.CheckFile())
		{
			try
			{
				int count = monsterDat.GetShort();
				Debuger.LogWarning("ti_scene_guaiwu = " + count);
				for (int i = 0; i < count; ++i)
				{
					// The scene ID comes first in each record, but filtering waits until the whole
					// record is read so the stream stays aligned.
					int sceneId = monsterDat.GetInt();	//场景id
					SceneMonster monster = new SceneMonster();

					monster.iMonster = monsterDat.GetInt();//怪物编号
					monster.iPartition = monsterDat.GetInt();//场景分区：0-400
					monster.iTemplateId = monsterDat.GetInt();//怪物id
					monster.iSerialNumber = monsterDat.GetByte();//0为null[自动按顺序产生编号]
					monster.strName = monsterDat.GetString();
					monster.bornPos = new Vector3(monsterDat.GetFloat(), monsterDat.GetFloat(), monsterDat.GetFloat());
					monster.dir = new Vector3(monsterDat.GetFloat(), monsterDat.GetFloat(), monsterDat.GetFloat());
					monster.iRefreshTime = monsterDat.GetShort();//刷新时间:0,240
					monster.iRefreshInter = monsterDat.GetFloat();
					monster.strEvent = monsterDat.GetString();
					monster.strAiScript = monsterDat.GetString();
					monster.strPatrol = monsterDat.GetString();
					monster.isPartitionBoss = monsterDat.GetByte() == 1;
					if (sceneId != scene)
						continue;

					if(!allMonster.ContainsKey(monster.iTemplateId))
						continue;

					BaseMonster mon = allMonster[(int)monster.iTemplateId];
                    if (mon == null)
                        continue;

					sceneMonster.Add(monster);
                    // Visuals and skill visuals are loaded for every kept placement, whatever its
                    // partition, so later partition spawns find them ready.
                    Control.skillManager.LoadVisual(mon.iBornVisual);
                    Control.skillManager.LoadVisual(mon.iBlindVisual);
                    Control.skillManager.LoadVisual(mon.iNormalDeathVisual);
                    Control.skillManager.LoadVisual(mon.iCritDeathVisual);

                    if (mon.skills != null)
                    {
                        foreach (int skill in mon.skills)
                        {
                            Control.skillManager.LoadSkillVisual(skill);
                        }
                    }
						

					// Placements in other partitions are kept but not spawned here;
					// LoadMonsterInPartition spawns them later.
					if (monster.iPartition != small_partition)
					{
						/*下个分区*/
						if (monster.iPartition == small_partition + 1)
						{
							fBornMonsterDuration = BORN_MONSTER_DURATION;
						}

						// A model already spawned in the current partition is not queued again for
						// preloading.
						if (!allMonsterModels.Contains(mon.strModel) && !partitionMonsterModels.Contains(mon.strModel))
						{
							partitionMonsterModels.Add(mon.strModel);
						}
						continue;
					}
					else if (allMonster.ContainsKey((int)monster.iTemplateId))
					{
						if (!allMonsterModels.Contains(mon.strModel))
						{
							allMonsterModels.Add(mon.strModel);
						}
						// A model queued from an earlier record in another partition is dropped
						// from the preload queue once it is spawned here.
						if(partitionMonsterModels.Contains(mon.strModel))
						{
							partitionMonsterModels.Remove(mon.strModel);
						}
						// The first partition uses the first-born asset path.
						LoadMonster(mon, monster, monster.bornPos, true);
					}
				}

				Debuger.Log("scene " + scene + " monster = " + sceneMonster.Count);
				bRet = true;
			}
			catch (System.Exception excp)
			{
				Debuger.Log(excp.ToString());
				bRet = false;
			}
		}
		monsterDat.Close();

		// Each queued model goes to the first-born asset path with isPreLoadAsset set and with the
		// negated Config.MONSTER_ID as its ID, not a counter value.
		for (int index = 0; index < partitionMonsterModels.Count; index++)
		{
			MilitaryBornSync s = new MilitaryBornSync();
			s.bigType = ComponentEngine.EUnitType.EMonster;
			s.iRealId = -Config.MONSTER_ID;
			s.strModelName = partitionMonsterModels[index];
			s.isPreLoadAsset = true;
			
			Control.assetManager.SetFirstBornAsset(s);
		}
		
		return bRet;
	}

	/// <summary>
	/// Keeps and preloads the same placements as the partition overload but spawns none of them.
	/// Because allMonsterModels is never filled here, every distinct model of the scene is queued
	/// for preloading.
	/// </summary>
	public bool LoadSceneMonsterFromDat(int scene)
	{
		bool bRet = false;
		sceneMonster.Clear();
		iMonsterId = Config.MONSTER_ID;

		List<string> allMonsterModels = new List<string>();
		List<string> partitionMonsterModels = new List<string>();
		FileIO monsterDat = new FileIO("ti_scene_guaiwu.dat", true);
		if (monsterDat.CheckFile())
		{
			try
			{
				int count = monsterDat.GetShort();
				Debuger.LogWarning("ti_scene_guaiwu = " + count);
				for (int i = 0; i < count; ++i)
				{
					int sceneId = monsterDat.GetInt();	//场景id
					SceneMonster monster = new SceneMonster();
					monster.iMonster = monsterDat.GetInt();
					monster.iPartition = monsterDat.GetInt();
					monster.iTemplateId = monsterDat.GetInt();
					monster.iSerialNumber = monsterDat.GetByte();
					monster.strName = monsterDat.GetString();
					monster.bornPos = new Vector3(monsterDat.GetFloat(), monsterDat.GetFloat(), monsterDat.GetFloat());
					monster.dir = new Vector3(monsterDat.GetFloat(), monsterDat.GetFloat(), monsterDat.GetFloat());
					monster.iRefreshTime = monsterDat.GetShort();
					monster.iRefreshInter = monsterDat.GetFloat();
					monster.strEvent = monsterDat.GetString();
					monster.strAiScript = monsterDat.GetString();
					monster.strPatrol = monsterDat.GetString();
					monster.isPartitionBoss = monsterDat.GetByte() == 1;
					if (sceneId != scene)
						continue;
					
					if(!allMonster.ContainsKey(monster.iTemplateId))
						continue;
					
					BaseMonster mon = allMonster[monster.iTemplateId];
					if (mon == null)
						continue;

					sceneMonster.Add(monster);
                    Control.skillManager.LoadVisual(mon.iBornVisual);
                    Control.skillManager.LoadVisual(mon.iBlindVisual);
                    Control.skillManager.LoadVisual(mon.iNormalDeathVisual);
                    Control.skillManager.LoadVisual(mon.iCritDeathVisual);
                    if (mon.skills != null)
                    {
                        foreach (int skill in mon.skills)
                        {
                            Control.skillManager.LoadSkillVisual(skill);
                        }
                    }
					
					
					if (!allMonsterModels.Contains(mon.strModel) && !partitionMonsterModels.Contains(mon.strModel))
					{
						partitionMonsterModels.Add(mon.strModel);
					}
				}
				
				Debuger.Log("scene " + scene + " monster = " + sceneMonster.Count);
				bRet = true;
			}
			catch (System.Exception excp)
			{
				Debuger.Log(excp.ToString());
				bRet = false;
			}
		}
		monsterDat.Close();

		for (int index = 0; index < partitionMonsterModels.Count; index++)
		{
			MilitaryBornSync s = new MilitaryBornSync();
			s.bigType = ComponentEngine.EUnitType.EMonster;
			s.iRealId = -Config.MONSTER_ID;
			s.strModelName = partitionMonsterModels[index];
			s.isPreLoadAsset = true;
			
			Control.assetManager.SetFirstBornAsset(s);
		}
		
		return bRet;
	}

	/// <summary>
	/// 加载单个怪物
	/// </summary>
	/// <param name="baseMonster"></param>
	/// <param name="pos"></param>
	/// <param name="partiton"></param>
	private bool LoadMonster(BaseMonster baseMonster, SceneMonster sceneMonster, Vector3 pos, bool isFirstBorn, int partiton = -1)
	{
		if (baseMonster == null)
			return false;

		// Incrementing before assignment keeps IDs unique within one scene load.
		++iMonsterId;
		MilitaryBornSync s = new MilitaryBornSync();
		s.bigType = ComponentEngine.EUnitType.EMonster;
		s.smallType = (byte)baseMonster.Type;
		s.strName = baseMonster.strName;
		s.iBaseId = baseMonster.iTemplateID;
		s.iRealId = iMonsterId;
		s.strModelName = baseMonster.strModel;
		s.bornPos = pos;
		s.iCamp = (byte)baseMonster.iCamp;
		s.isEulerAngles = true;

		s.skills = baseMonster.skills;
		s.strAiScript = baseMonster.strAiScript;
		s.iBlindVisual = baseMonster.iBlindVisual;
		s.iBornAction = baseMonster.iBornAction;
		s.iBornVisual = baseMonster.iBornVisual;
		s.iHitVisual = baseMonster.iHitVisual;
		s.iNormalDeathVisual = baseMonster.iNormalDeathVisual;
		s.iCritDeathVisual = baseMonster.iCritDeathVisual;
		s.fSize = baseMonster.fScale;
		s.skinColor = baseMonster.skilColor;
		s.strSkinTex = baseMonster.strSkinTex;
		s.skins = baseMonster.skins;
        s.skills = baseMonster.skills;
		s.iMaxHp = baseMonster.iMaxHp;
		s.iMaxEnergy = baseMonster.iMaxEnergy;
		s.fRecoveryHp = baseMonster.fRecoveryHp;
		s.fRecoveryEnergy = baseMonster.fRecoveryEnergy;
        s.iAttack = baseMonster.iAttack;
        s.iDefense = baseMonster.iDefense;
        s.fAttackInterval = baseMonster.fAttackInterval; 
        s.fMoveSpeed = baseMonster.fMoveSpeed;
        s.iPoFang = baseMonster.iPoFang;
        s.iHit = baseMonster.iHit;
        s.iDodge = baseMonster.iDodge;
        s.iCrit = baseMonster.iCrit;
        s.fAttackRecHp = baseMonster.fAttackRecHp;
        s.fAttackRecEnergy = baseMonster.fAttackRecEnergy;        
        s.iTenacity = baseMonster.iTenacity;
        s.fCritHurtRate = baseMonster.fCritHurtRate;

		
		s.fReduceSkillCold = baseMonster.fReduceSkillCold;
		s.fHarmAddRate = baseMonster.fHarmAddRate;
		s.fHarmRedRate = baseMonster.fHarmRedRate;
		
		s.iMaxArmor = baseMonster.iMaxArmor;
		s.fArmorRecovery = baseMonster.fArmorRecovery;
		s.iDodgeNeed = baseMonster.iDodgeNeed;
		s.iCritNeed = baseMonster.iCritNeed;
		s.iDefenseNeed = baseMonster.iDefenseNeed;
		s.fAlertRange = baseMonster.fAlertRange;
		s.fChaseRange = baseMonster.fChaseRange;
		if (sceneMonster != null)
		{
			s.strName = sceneMonster.strName;
			s.bornDir = sceneMonster.dir;
			// The patrol string is turned into points by Utils.Str2Vector3.
			s.patrols = Utils.Str2Vector3(sceneMonster.strPatrol);
		}
        // Only E_Boss monsters trigger the boss warning, with the argument 3.
        if (s.smallType == (byte)ComponentEngine.EMonsterType.E_Boss)
        {
            Control.fightGUI.SetBossWarning(CheckpointType.EBoss, 3);
        }
        if (isFirstBorn)			
            Control.assetManager.SetFirstBornAsset(s);
        else
            Control.assetManager.SetActorBornAsset(s);

				
		Control.sceneManager.RegisterMonster(s.iRealId, s.smallType, 0);
		return true;
	}

	public void ClearMonsterData()
	{
		// Drops only the placements; templates and the ID counter stay as they are.
		sceneMonster.Clear();
	}

	/// <summary>
	/// The first kept placement with this template ID supplies name, direction and patrols, but the
	/// spawn uses the given pos instead of the placement's born position. With no matching
	/// placement, the monster spawns from the template alone. Either way it goes through the
	/// non-first-born path.
	/// </summary>
	public bool SummonMonster(int monsterId, Vector3 pos, int partiton)
	{
		foreach (SceneMonster sm in sceneMonster)
		{
			if (sm.iTemplateId == monsterId)
			{
				if (allMonster.ContainsKey(monsterId))
					return LoadMonster(allMonster[monsterId], sm, pos, false, partiton);
				else
					return false;
			}
		}

		if (!allMonster.ContainsKey(monsterId))
			return false;
		return LoadMonster(allMonster[monsterId], null, pos, false, partiton);

	}

	/// <summary>
	/// The drop ID comes from the template through curr_time, and each prop of the resulting reward
	/// is spawned at pos as a drop asset.
	/// </summary>
	public void ProduceAward(int curr_time, int monsterId, Vector3 pos)
	{
		if (!allMonster.ContainsKey(monsterId))
			return;
		
		BaseMonster mon = allMonster[monsterId];
		if (mon != null)
		{
			//掉落
			RewardInfo ri = RewardManager.GetRewardInfo(mon.GetDropId(curr_time));
			if (ri != null)
			{
				List<Props> lstProps = ri.GetAward();
				foreach (Props p in lstProps)
				{
					// A prop without a drop model is picked up at once.
					if (!Control.assetManager.LoadAsset(new DropAssetEvent(p.strModel, p, pos), Resource.EFFECT_DIR))
						Control.sceneManager.AddDrop(p);
				}
			}
		}
	}
	
}
