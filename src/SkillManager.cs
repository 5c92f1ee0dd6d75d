/*
 * Loads the skill, effect and skill-upgrade tables from .dat files into lookup maps, and turns
 * skill and effect ids into asset load requests. LoadSkillInfosFromDat fills three maps: base
 * skills, effect bundles, and upgrade rows keyed by skill id and level. It also records the
 * highest level per skill. The getters and StrengthenSkill/GetStrenNeedAndPro read those maps.
 * Asset loading runs in two stages: LoadSkillVisual requests a skill asset once per id, then
 * FinishLoadSkillResData takes the loaded Skill, registers it with FightManager and requests every
 * effect and sound its actions reference.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ComponentEngine;

/// <summary>
/// 技能管理器
/// </summary>
public class SkillManager
{	
	/// <summary>
	/// 存储所有的特效信息，快速获取
	/// </summary>
	private  Dictionary<int, EffectBundle> allVisuals;
	/// <summary>
	/// 存储所有的技能，快速获取基本信息
	/// </summary>
	private  Dictionary<int, BaseSkill> allSkillData; 
	/// <summary>
	/// 技能强化数据
	/// </summary>
	private  Dictionary<long, SkillStrenData> allSkillStrenData;
	/// <summary>
	/// 技能最大等级
	/// </summary>
	private  Dictionary<int, int> maxSkillLevel;
	
	/// <summary>
	/// 记录已经加载的技能
	/// </summary>
	private  List<int> skillsHadLoadedVisuals; 
	
	/// <summary>
	/// All collections start empty, so until LoadSkillInfosFromDat runs the getters return null and
	/// StrengthenSkill returns false.
	/// </summary>
	public SkillManager()
	{
		allVisuals = new Dictionary<int, EffectBundle>(); 
		allSkillData = new Dictionary<int, BaseSkill>();	 
		skillsHadLoadedVisuals = new List<int>(); 
		allSkillStrenData = new Dictionary<long, SkillStrenData>();
		maxSkillLevel = new Dictionary<int, int>();
	}
	
	private static string[] CommonVisual = new string[] { "default_drop", "ztx_shengji" };
	
	// 更新
	void Update()
	{
	}
	
	/// <summary>
	/// Static, so the guard is shared by every SkillManager instance; while it is true
	/// LoadCommonVisual issues no request.
	/// </summary>
	private static bool hadLoadCommonVisual;
	/// <summary>
	/// 加载公用资源
	/// </summary>
	public void LoadCommonVisual()
	{
		if (hadLoadCommonVisual)
		{
			return;
		}
		for (int i = 0; i < CommonVisual.Length; i++)
		{
			Control.assetManager.LoadAsset(new VisualRequest(CommonVisual[i], EAssetType.ECommon), Resource.EFFECT_DIR);
		}
	}
	
	/// <summary>
	/// 释放内存
	/// </summary>
	public void FreeSkillDatas()
	{
		// Only forgets which skill ids were requested; the data maps stay filled, and a later
		// LoadSkillVisual for the same id issues its request again.
		skillsHadLoadedVisuals.Clear();
	}
	
	public void LoadSkillInfosFromDat()
	{
		LoadAllSkillsFromDat();
		LoadAllVisualsFromDat();
		LoadSkillStrengthDataFromDat();
	}
	
	/// <summary>
	/// 加载技能强化数据
	/// </summary>
	private  void LoadSkillStrengthDataFromDat()
	{
		// The leading short is the record count; each record then holds an int skill id, a short
		// level and four strings: strNeed, the level-up goods, the use goods and the description.
		FileIO fileIO = new FileIO("ti_jineng_shengji.dat");
		if (fileIO.CheckFile())
		{
			try
			{
				int count = fileIO.GetShort();
				Debuger.Log("ti_jineng_shengji count =  " + count);
				for (int i = 0; i < count; i++)
				{
					SkillStrenData skillStren = new SkillStrenData();
					skillStren.iSkillId = fileIO.GetInt();
					skillStren.iLevel = fileIO.GetShort();
					skillStren.strNeed = fileIO.GetString();
					skillStren.levelUpNeed = new UpNeed();
					skillStren.levelUpNeed.InitGoods(fileIO.GetString());
					skillStren.InitUseGood(fileIO.GetString());
					skillStren.strDes = fileIO.GetString();
					
					// Skill id goes in the upper 32 bits and level in the lower ones, so each
					// (skill, level) pair has its own key: skill 5, level 3 gives 5 × 2^32 + 3 =
					// 21474836483. A later row with the same pair replaces the earlier one.
					long key = (long)skillStren.iSkillId << 32;
					key += skillStren.iLevel;
					if (allSkillStrenData.ContainsKey(key))
					{
						allSkillStrenData[key] = skillStren;
					}
					else
					{
						allSkillStrenData.Add(key, skillStren);
					}
					// 为了检查技能是否是最大强化等级
					if (maxSkillLevel.ContainsKey(skillStren.iSkillId))
					{
						if (maxSkillLevel[skillStren.iSkillId] <= skillStren.iLevel)
						{
							maxSkillLevel[skillStren.iSkillId] = skillStren.iLevel;
						}
					}
					else
					{
						maxSkillLevel.Add(skillStren.iSkillId, skillStren.iLevel);
					}
				}
			}
			catch (Exception e)
			{
				// An exception stops the loop; rows read before it stay in the maps.
				Debuger.Log(e.ToString());
			}
			fileIO.Close();
		}
	}
	
	private  void LoadAllSkillsFromDat()
	{
		// Record layout: int id, name, three resource ids turned into names (icon, down texture,
		// up texture), a byte flag where only 1 means true, a float cooldown and a description.
		FileIO fileIO = new FileIO("ti_jineng.dat");
		if (fileIO.CheckFile())
		{
			try
			{
				int count = fileIO.GetShort();
				Debuger.Log("ti_jineng = " + count);
				for (int i = 0; i < count; i++)
				{
					BaseSkill skill = new BaseSkill();
					skill.iSkillId = fileIO.GetInt();
					skill.strName = fileIO.GetString();
					skill.strIcon = Resource.GetResourceName(fileIO.GetInt());
					skill.strDownTex = Resource.GetResourceName(fileIO.GetInt());
					skill.strUpTex = Resource.GetResourceName(fileIO.GetInt());
					skill.isLevelUpSkill = fileIO.GetByte() == 1;
					skill.fColdTime = fileIO.GetFloat();
					skill.strDes = fileIO.GetString();
					
					// On duplicate ids the first record is kept, whereas the upgrade table keeps
					// the last.
					if (!allSkillData.ContainsKey(skill.iSkillId))
					{
						allSkillData.Add(skill.iSkillId, skill);
					}
				}
			}
			catch (Exception e)
			{
				Debuger.Log(e.ToString());
			}
			fileIO.Close();
		}
	}
	
	/// <summary>
	/// 加载所有的特效数据
	/// </summary>
	private  void LoadAllVisualsFromDat()
	{
		FileIO fileIO = new FileIO("ti_visual.dat");
		if (fileIO.CheckFile())
		{
			try
			{
				int count = fileIO.GetShort();
				Debuger.Log("ti_visual = " + count);
				for (int i = 0; i < count; i++)
				{
					// The id keys the bundle; visual, sound and shock fields follow in this fixed
					// order, so the reads must match the file layout exactly.
					int id = fileIO.GetInt();
					
					EffectBundle effect = new EffectBundle();
					effect.visual = new VisualEffect(); 
					effect.sound = new SoundEffect();
					effect.shock = new ShockEffect();


					effect.visual.asset =  (fileIO.GetString());

					effect.visual.binding= (fileIO.GetString());
					
					effect.visual.start_point = fileIO.GetFloat();
					effect.visual.valid_time = fileIO.GetFloat();
					effect.visual.scale = fileIO.GetFloat();
					effect.visual.binding_time = fileIO.GetFloat();
					
					effect.sound.asset = (fileIO.GetString());
					effect.fSoundProbability = fileIO.GetFloat();
					effect.sound.start_point = fileIO.GetFloat();
					effect.sound.valid_time = fileIO.GetFloat();
					effect.sound.is_loop = fileIO.GetByte() == 1;
					
					effect.shock.start_point = fileIO.GetFloat();
					effect.shock.valid_time = fileIO.GetFloat();
					effect.shock.shock_rate = fileIO.GetFloat();
					effect.shock.shock_range = fileIO.GetFloat();
					
					if (!allVisuals.ContainsKey(id))
					{
						allVisuals.Add(id, effect);
					}
				}
			}
			catch (Exception e)
			{
				Debuger.Log(e.ToString());
			}
		}
		fileIO.Close();
	}
	
	/// <summary>
	/// 获得技能基本信息
	/// </summary>
	/// <returns>技能基本信息</returns>
	/// <param name="skill_id">技能id</param>
	public  BaseSkill GetBaseSkill(int skill_id)
	{
		if (allSkillData.ContainsKey(skill_id))
		{
			return allSkillData[skill_id];
		}
		return null;
	}
	
	/// <summary>
	/// 强化技能
	/// </summary>
	/// <returns>返回是否取下一等级数据成功</returns>
	/// <param name="skill">强化用的技能</param>
	public  bool StrengthenSkill(ref SkillItem skill)
	{
		if (skill == null)
		{
			return false;
		}
		// Looks up the row for level current + 1 with the loader's key scheme; if none exists the
		// skill is already at its top level and nothing changes.
		long index = (long) skill.iBaseSkillID << 32;
		index += (long)(skill.iCurrLevel + 1);
		if (allSkillStrenData.ContainsKey(index))
		{
			SkillStrenData strenData = allSkillStrenData[index];
			skill.iCurrLevel = strenData.iLevel;
			skill.strDes = strenData.strDes;
			// HandleUseGoods acts on the levelUpNeed the skill held before this call, normally
			// filled by an earlier GetStrenNeedAndPro from this same next-level row;
			// GetStrenNeedAndPro below then replaces it with the following step's cost, so this
			// order matters.
			skill.levelUpNeed.HandleUseGoods();
			skill.levelUpNeed.LoadIcon(true);
			skill.useNeed = strenData.useNeed;
			GetStrenNeedAndPro(ref skill);
			
			if (maxSkillLevel.ContainsKey(skill.iBaseSkillID))
			{
				// Reaching or passing the highest level found in the upgrade table counts one
				// toward the max-level-skill achievement.
				if (skill.iCurrLevel >= maxSkillLevel[skill.iBaseSkillID])
				{
					RewardManager.CheckAchieveMiisionCondition(AchievementType.EMaxLevelSkillCount, 1);
				}
			}
			
			return true;
		}
		Debuger.LogError(" -----------------");
		return false;
	}
	
	/// <summary>
	/// 获得技能强化需要
	/// </summary>
	/// <param name="skill">现有技能数据</param>
	/// <param name="getCurrDes">是否获取当前描述</param>
	public  void GetStrenNeedAndPro(ref SkillItem skill, bool getCurrDes = false)
	{
		long index = (long)skill.iBaseSkillID << 32;
		index += (skill.iCurrLevel + 1);
		if (allSkillStrenData.ContainsKey(index))
		{
			skill.levelUpNeed = allSkillStrenData[index].levelUpNeed;
			skill.strNextDes = allSkillStrenData[index].strDes;
			skill.existLevelUpData = true;
		}
		else
		{
			// No next-level row means the skill is at its top: existLevelUpData is cleared and a
			// 99999 gold placeholder is set.
			skill.strNextDes = S._("已达强化上限");
			skill.iNexNeedGold = 99999;
			skill.existLevelUpData = false;
		}
		// The current level's row supplies the current description and use cost; skills with
		// iState of zero or below also get that row's requirement in toGetNeed and strGet.
		if (getCurrDes)
		{
			index = (long)skill.iBaseSkillID << 32;
			index += (skill.iCurrLevel);
			if (allSkillStrenData.ContainsKey(index))
			{
				skill.strDes = allSkillStrenData[index].strDes;
				if (skill.iState <=0)
				{
					skill.toGetNeed = allSkillStrenData[index].levelUpNeed;
					skill.toGetNeed.Check();
					skill.strGet = allSkillStrenData[index].strNeed;
				}
				skill.useNeed = allSkillStrenData[index].useNeed;
			}
		}
	}
	
	/// <summary>
	/// 加载技能资源
	/// </summary>
	/// <param name="skill">技能</param>
	/// <param name="type">技能资源类型</param>
	public  void LoadSkillVisual(int skill, EAssetType type = EAssetType.ENormal)
	{
		// -1 means no skill. Other ids are requested at most once until FreeSkillDatas clears the
		// record, using the id string as the asset name under "sk/".
		if (skill != -1)
		{
			if (skillsHadLoadedVisuals.Contains(skill))
			{
				return;
			}
			Control.assetManager.LoadAsset(new SkillRequest(skill.ToString(), type), Resource.S_DIR + "sk/");
			skillsHadLoadedVisuals.Add(skill);
		}
	}
	
	public  void FinishLoadSkillResData(int skillId, Skill sk, EAssetType type = EAssetType.ENormal)
	{
		Debuger.LogWarning("Begin Load Skill Res = " + skillId);
		if (sk == null)
		{
			Debuger.LogWarning("null sk");
			return;
		}
		// 技能的攻击范围和战斗范围由美术制作，这里属于处理历史数据
		if (sk.min_attack_dis == 0 && sk.max_attack_dis == 0)
		{
			// 是通过Ai给技能自动赋值攻击范围和战斗范围
			Skill.CheckSkill(sk);
		}
		FightManager.Instance.AddSkill(skillId, sk);
		if (sk.actions != null)
		{
			foreach (Action action in sk.actions)
			{
				LoadActionVisual(action, type);
			}
		}
	}
	
	/// <summary>
	/// 加载动作相关资源，header，visual，bullet中的image，sound，visual
	/// </summary>
	/// <param name="action">要加载的动作</param>
	/// <param name="type">动作资源加载类型</param>
	protected  void LoadActionVisual(Action action, EAssetType type = EAssetType.ENormal)
	{
		// Requests each vfx asset and, for every bullet suit with a bullet, its warning effect,
		// visual effect and sound; null suits or bullets are skipped.
		if (action == null)
		{
			return;
		}
		
		if (action.vfx != null && action.vfx.Count > 0)
		{
			foreach (VisualEffect vis in action.vfx)
			{
				LoadVisual(vis.asset, type);
			}
		}
		foreach (BulletSuit suit in action.bullet_suits)
		{
			if (suit == null || suit.bullet == null)
			{
				continue;
			}
			if (suit.bullet.warn_effect != null)
			{
				LoadVisual(suit.bullet.warn_effect.asset, type);	 
			}			
			if (suit.bullet.visual_effect != null)
			{
				LoadVisual(suit.bullet.visual_effect.asset, type);	 
			}
			if (suit.bullet.sound != null)
			{
				LoadSound(suit.bullet.sound.asset, type);
			}
		}
	}
	
	/// <summary>
	/// 根据特效编号加载特效
	/// </summary>
	/// <param name="visual">特效序号</param>
	/// <param name="type">特效加载类型</param>
	public  void LoadVisual(int visual, EAssetType type = EAssetType.ENormal)
	{
		// Resolves an id from ti_visual.dat to its bundle and requests both its visual and sound
		// asset; -1 or unknown ids request nothing.
		if (visual != -1 && allVisuals.ContainsKey(visual))
		{
			LoadVisual(allVisuals[visual].visual.asset, type);
			LoadSound(allVisuals[visual].sound.asset, type);
		}
	}
	
	/// <summary>
	/// 加载视觉效果
	/// </summary>
	/// <param name="visual">视觉效果</param>
	/// <param name="type">视觉效果资源类型</param>
	protected  void LoadVisual(string visual, EAssetType type = EAssetType.ENormal)
	{
		// "-1" in the data marks an empty slot, so it is filtered like null and empty.
		if (visual != null && visual != string.Empty && visual != "-1")
		{
			Control.assetManager.LoadAsset(new VisualRequest(visual, type), Resource.EFFECT_DIR);
		}
	}
	
	protected  void LoadSound(string sound, EAssetType type = EAssetType.ENormal)
	{
		if (sound != null && sound != string.Empty && sound != "-1")
		{
			// Sounds use the same VisualRequest type as effects, but load from the audio
			// directory.
			Control.assetManager.LoadAsset(new VisualRequest(sound, type), Resource.AUDIO_DIR);
		}
	}
	/// <summary>
	/// Returns the bundle instance held in the map, or null if the id was not in ti_visual.dat.
	/// </summary>
	public  EffectBundle GetVisualEffect(int id)
	{
		if (allVisuals.ContainsKey(id))
		{
			return allVisuals[id];
		}
		return null;
	}
}
