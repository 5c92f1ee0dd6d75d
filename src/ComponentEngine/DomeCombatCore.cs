/*
 * Holds the data of one combat action on a DomeComponentManager. This covers the combat resource
 * id, the initiator's reference and cast-scene ids, the skill damage value and level, the phase
 * base id, the initiator group, and the target and initiator positions. CombatPhase and
 * DomeCombatCollideEvent declare the phase, emit-group, bullet and collision steps, which take a
 * scene, a combat and its units.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ComponentEngine
{
public class DomeCombatCore : DomeComponentManager
{
	public uint uCombatRefId; 		 //战斗引擎资源ID          (技能ID,动评技能ID,武器效果资源ID)
	
	public int iInitiatorRefid;      //咨询发起者参考ID
	
	public int iInitatorCastid;      //发起者施法场景		( 救人场景ID,放技能场景ID ... )
	
	public int iSpell;               //玩家技能伤害                     (   0- 者表示不是技能伤害)
	
	public Vector3 targetOrigin;  		//目标玩家位 置
	
	public Vector3 initiatorOrigin;		//施法者坐标
	
	public int iInitiatorGroup;			//发动者状态,用于设置buff的延续条件
	
	public int iPhaseBaseId;			//当前要传进来的阶段基础Id  

	public int iSpellLevel;				//技能等级
	
	/// <summary>
	/// Sets only the four ids. initator_refid fills iInitiatorRefid and initator_castid fills
	/// iInitatorCastid. The vectors and the other ints keep their zero defaults until assigned.
	/// </summary>
	public DomeCombatCore(uint combat_refid, int initator_refid, int initator_castid, int spell)
	{
		uCombatRefId = combat_refid;
		iInitatorCastid = initator_castid;
		iInitiatorRefid = initator_refid;
		iSpell = spell;
	}
	
	public void FindCombatPhaseByEmiter(int emiter_baseid)
	{
		
	}
	
	public void PerFormClientCollider(DomeSceneCore scene, CombatPhase combat_phase, int initiator, object spell_emiter, int bullet_index, 
		List<DomeUnitCore> units, Vector3 offset)
	{
		
	}
	
	public bool StartCombat(DomeSceneCore scene,DomeUnitCore unit)
	{
		return true;
	}
	
	public void NextPhase(DomeSceneCore scene,DomeUnitCore unit)
	{
		
	}
	
	public void InterruptCombat(DomeSceneCore scene, DomeUnitCore unit)
	{
		
	}
	
	public void RevokeCombat(DomeSceneCore scene)
	{
		
	}
}

/// <summary>
/// Keeps no fields of its own. Its methods take the scene, combat, skill or emitter they act on as
/// arguments.
/// </summary>
public class CombatPhase 
{
	public CombatPhase()
	{
		
	}
	
	public void Init()
	{

	}
	
	public void BuildPhases(Skill skill, int phase_baseid)
	{
		
	}
	
	public void StartPhase(DomeSceneCore scene,DomeCombatCore combat)
	{

	}
	
	public void RevokePhase(DomeSceneCore scene)
	{

	}
	
	public void InterruptPhase(DomeSceneCore scene)
	{

	}
	
	public void NextEmitGroup(DomeSceneCore scene, DomeCombatCore combat, int prev = 0)
	{

	}
	
	public void UpdateShift(DomeSceneCore scene, DomeUnitCore unit, int frameno)
	{

	}
	
	public void UpdateEmitGroup(DomeSceneCore scene, DomeCombatCore combat, int emit_index)
	{

	}
	
	public void GetCombatBullet(object spell_emiter, int bullet_index)
	{

	}
	
	public void CreateCombatBullet(object spell_emiter, int bullet_index, Vector3 position, Vector3 facing, Vector3 right)
	{

	}
	
	public void CollideUnits(DomeSceneCore scene, DomeCombatCore combat_args, DomeCombatCore combat_bullet, List<DomeUnitCore> units)
	{

	}
}
	
public class DomeCombatCollideEvent : DomeMessageFrameEvent
{
	public DomeCombatCollideEvent ()
	{
		
	}
	
	public void Prepack(DomeMessageFrameBase frame_data, object stack_data)
	{
		
	}
}
}
