/*
 * Reads tower templates and per-scene tower placements from two binary data files. It turns each
 * placement for the requested scene into a born-sync request for the asset manager.
 * LoadAllTowerFromDat must run first, because LoadSceneTowerFromDat drops any placement whose
 * template ID is absent from allBaseTowers. For each kept placement, visuals and skills are
 * preloaded through Control.skillManager. LoadTower then merges template stats with placement data
 * into a MilitaryBornSync under a running tower ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ComponentEngine;

public class TowerManager
{
	/// <summary>
	/// Maps template ID to template; when template IDs repeat, the first record read is the one
	/// kept.
	/// </summary>
	Dictionary<int, BaseTower> allBaseTowers;

	List<SceneTower> sceneTowers;

	/// <summary>
	/// Last tower ID handed out; it is reset on each scene load and incremented in LoadTower before
	/// use.
	/// </summary>
	int iTowerId;

	public TowerManager()
	{
		allBaseTowers = new Dictionary<int, BaseTower>();

		sceneTowers = new List<SceneTower>();
	}

	public void LoadAllTowerFromDat()
	{
		// Clearing first makes a reload replace the templates instead of merging with the earlier
		// set.
		allBaseTowers.Clear();

		FileIO fileIO = new FileIO("ti_fangyuta.dat", true);

		if (fileIO.CheckFile())
		{
			try
			{
				// The record count is a short at the start of the file, and the fields below must
				// be read in exactly this order because the reader is sequential.
				int count = fileIO.GetShort();

				Debuger.Log("ti_fangyuta count= " + count);

				for (int i = 0; i < count; ++i)
				{
					BaseTower towerInfo = new BaseTower();

					towerInfo.iTemplateID = fileIO.GetInt();
					towerInfo.Type = (EMonsterType)fileIO.GetByte();
					towerInfo.strName = fileIO.GetString();
					towerInfo.showName = fileIO.GetByte()==1;
					towerInfo.iCamp = fileIO.GetByte();
					towerInfo.strModel = Resource.GetResourceName(fileIO.GetInt());
					towerInfo.fMoveSpeed = fileIO.GetInt();
					towerInfo.iBlindVisual = fileIO.GetInt();
					towerInfo.iHitVisual = fileIO.GetInt();

					// These five ints are read and discarded only to move the reader past fields
					// that are not stored.
					fileIO.GetInt();
					fileIO.GetInt();
					fileIO.GetInt();
					fileIO.GetInt();
					fileIO.GetInt();

					towerInfo.iCritDeathVisual = fileIO.GetInt();
					towerInfo.iMaxHp = fileIO.GetInt();
					towerInfo.iAttack = fileIO.GetInt();
					towerInfo.fAttackInterval = fileIO.GetInt();
					towerInfo.iHit = fileIO.GetInt();
					towerInfo.iPoFang = fileIO.GetInt();
					towerInfo.iDodge = fileIO.GetInt();
					towerInfo.iCrit = fileIO.GetInt();
					towerInfo.iDefenseNeed = fileIO.GetInt();
					towerInfo.iCritNeed = fileIO.GetInt();
					towerInfo.iDodgeNeed = fileIO.GetInt();

					towerInfo.skills = new int[3];
					towerInfo.skills[0] = fileIO.GetInt();
					towerInfo.skills[1] = fileIO.GetInt();
					towerInfo.skills[2] = fileIO.GetInt();

					towerInfo.strAiScript = fileIO.GetString();

					// The duplicate check runs after the whole record is read, so skipping a
					// record still leaves the reader at the start of the next one.
					if (allBaseTowers.ContainsKey(towerInfo.iTemplateID))
						continue;

					allBaseTowers.Add(towerInfo.iTemplateID, towerInfo);
				}
			}
			catch (Exception exc)
			{
				// A read failure ends parsing, but templates added before the failure stay in
				// allBaseTowers.
				Debuger.Log(exc.ToString());
			}
			fileIO.Close();
		}
		fileIO.Close();
	}

	public bool LoadSceneTowerFromDat(int scene)
	{
		bool result = false;

		// Cleared even if the file is missing, so a failed load leaves no placements from an
		// earlier scene.
		sceneTowers.Clear();

		// If TOWER_ID were 1000, LoadTower would give the first tower 1001 and the second 1002.
		iTowerId = Config.TOWER_ID;

		FileIO fileIO = new FileIO("ti_scene_fangyuta.dat", true);

		if (fileIO.CheckFile())
		{
			try
			{
				// One file holds every scene's placements, so each record is read in full and then
				// filtered by scene ID.
				int count = fileIO.GetShort();

				Debuger.LogWarning("ti_scene_fangyuta = " + count);

				for (int i = 0; i < count; ++i)
				{
					int sceneId = fileIO.GetInt();//场景id

					SceneTower sceneTower = new SceneTower();
					sceneTower.iGuid = fileIO.GetInt();
					sceneTower.iTemplateId = fileIO.GetInt();
					sceneTower.bornPos = new Vector3(fileIO.GetFloat(), fileIO.GetFloat(), fileIO.GetFloat());

					sceneTower.bornDir = new Vector3(fileIO.GetFloat(), fileIO.GetFloat(), fileIO.GetFloat());

					sceneTower.fScale = fileIO.GetFloat();

					sceneTower.navigate_points = Utils.Str2Vector3(fileIO.GetString());

					// The filter comes only after the record is fully read, which keeps the reader
					// aligned for the next record.
					if (sceneId != scene)
						continue;

					// Placements whose template was not loaded are skipped; this is why template
					// loading has to come first.
					if (!allBaseTowers.ContainsKey(sceneTower.iTemplateId))
						continue;

					BaseTower baseTower = allBaseTowers[sceneTower.iTemplateId];

					if (baseTower == null)
						continue;

					sceneTowers.Add(sceneTower);

					//  预加载界面资源
					Control.skillManager.LoadVisual(baseTower.iBornVisual, EAssetType.ENormal);
					Control.skillManager.LoadVisual(baseTower.iBlindVisual, EAssetType.ENormal);
					Control.skillManager.LoadVisual(baseTower.iNormalDeathVisual, EAssetType.ENormal);
					Control.skillManager.LoadVisual(baseTower.iCritDeathVisual, EAssetType.ENormal);


					if (baseTower.skills != null)
					{
						foreach (int _SkillId in baseTower.skills)
						{
							Control.skillManager.LoadSkillVisual(_SkillId, EAssetType.ENormal);
						}
					}

					if (allBaseTowers.ContainsKey(sceneTower.iTemplateId))
					{
						// Passing true sends this sync through SetFirstBornAsset.
						LoadTower(baseTower, sceneTower, sceneTower.bornPos, true);
					}
				}

				Debuger.Log("scene " + scene + " sceneTower = " + sceneTowers.Count);

				// This is reached only when every record parsed. A missing file or an exception
				// returns false.
				result = true;
			}
			catch (Exception exc)
			{
				Debuger.Log(exc.ToString());

				result = false;
			}
		}
		fileIO.Close();

		return result;
	}

	/// <summary>
	/// Builds one MilitaryBornSync from the template and the optional placement, then hands it to
	/// the asset manager; it returns false only for a null template.
	/// </summary>
	private bool LoadTower(BaseTower baseTower, SceneTower sceneTower, Vector3 pos, bool isFirstBorn)
	{
		if (baseTower == null)
			return false;

		// Incremented before use, so no two towers spawned in one scene load share an iRealId.
		iTowerId++;

		MilitaryBornSync sync = new MilitaryBornSync();

		sync.bigType = EUnitType.ETower;

		sync.smallType = (byte)baseTower.Type;

		sync.strName = baseTower.strName;

		sync.iBaseId = baseTower.iTemplateID;

		sync.iRealId = iTowerId;

		sync.isShowName = baseTower.showName;

		sync.patrols = sceneTower.navigate_points;

		sync.strModelName = baseTower.strModel;

		// pos is the fallback spawn point; when sceneTower is given, its bornPos replaces this
		// below.
		sync.bornPos = pos;

		sync.iCamp = (byte)baseTower.iCamp;

		sync.isEulerAngles = true;

		sync.skills = baseTower.skills;

		sync.strAiScript = baseTower.strAiScript;

		sync.iBlindVisual = baseTower.iBlindVisual;
		sync.iBornVisual = baseTower.iBornVisual;
		sync.iHitVisual = baseTower.iHitVisual;
		sync.iNormalDeathVisual = baseTower.iNormalDeathVisual;
		sync.iCritDeathVisual = baseTower.iCritDeathVisual;

		sync.fSize = baseTower.fScale;
		sync.skinColor = baseTower.skilColor;
		sync.strSkinTex = baseTower.strSkinTex;
		sync.skills = baseTower.skills;

		sync.iMaxHp = baseTower.iMaxHp;
		sync.iMaxEnergy = baseTower.iMaxEnergy;
		sync.fRecoveryHp = baseTower.fRecoveryHp;
		sync.fRecoveryEnergy = baseTower.fRecoveryEnergy;
		sync.iAttack = baseTower.iAttack;
		sync.iDefense = baseTower.iDefense;
		sync.fAttackInterval = baseTower.fAttackInterval;
		sync.fMoveSpeed = baseTower.fMoveSpeed;
		sync.iPoFang = baseTower.iPoFang;
		sync.iHit = baseTower.iHit;
		sync.iDodge = baseTower.iDodge;
		sync.iCrit = baseTower.iCrit;
		sync.fAttackRecHp = baseTower.fAttackRecHp;
		sync.fAttackRecEnergy = baseTower.fAttackRecEnergy;
		sync.iTenacity = baseTower.iTenacity;
		sync.fCritHurtRate = baseTower.fCritHurtRate;
		sync.fReduceSkillCold = baseTower.fReduceSkillCold;
		sync.fHarmAddRate = baseTower.fHarmAddRate;
		sync.fHarmRedRate = baseTower.fHarmRedRate;
		sync.iMaxArmor = baseTower.iMaxArmor;
		sync.fArmorRecovery = baseTower.fArmorRecovery;
		sync.iDodgeNeed = baseTower.iDodgeNeed;
		sync.iCritNeed = baseTower.iCritNeed;
		sync.iDefenseNeed = baseTower.iDefenseNeed;

		sync.fAlertRange = baseTower.fAlertRange;
		sync.fChaseRange = baseTower.fChaseRange;

		// Placement values override template values, so direction, position and scale come from
		// the scene record when one is given.
		if (sceneTower != null)
		{
			sync.bornDir = sceneTower.bornDir;
			sync.bornPos = sceneTower.bornPos;
			sync.fSize = sceneTower.fScale;
		}

		// Each spawned tower triggers a 2-second boss warning for the current scene's checkpoint
		// type.
		CheckpointType type = (CheckpointType)SceneManager.sceneCore.bSmallType;

		Control.fightGUI.SetBossWarning(type, 2.0f);

		// First births go to SetFirstBornAsset and all other births go to SetActorBornAsset.
		if (isFirstBorn)
		{
			Control.assetManager.SetFirstBornAsset(sync);
		}
		else
		{
			Control.assetManager.SetActorBornAsset(sync);
		}

		return true;
	}
}
