using UnityEngine;

namespace ComponentEngine
{
	/// <summary>
	/// A skill action on the timeline. One made from a queued attack plays the skill when it
	/// starts; one made from the running skill (a chained action) only holds its frames, since
	/// ActionComponent already plays it.
	/// </summary>
	public class CombatAction : ActionBase
	{
		public Skill skill;
		public int skill_id;
		public int attack_id;
		public int action_baseid = -1;
		public bool has_target_pos;
		public Vector3 target_pos;
		public bool canMove;
		public bool canRot;
		public Vector3 currForward;
		private bool playSkill;

		public CombatAction(DomeUnitCore unit, AttackData attack)
		{
			actor = unit;
			skill = attack.skillData;
			skill_id = attack.iSkillId;
			attack_id = attack.iAttackNumber;
			action_baseid = attack.iActionBaseId;
			has_target_pos = attack.hadTargetPos;
			target_pos = attack.goalPos;
			playSkill = true;
		}

		public CombatAction(DomeUnitCore unit, SkillHelper skill_helper)
		{
			actor = unit;
			skill = skill_helper.skill;
			skill_id = skill_helper.skill_id;
			attack_id = skill_helper.attack_id;
			has_target_pos = skill_helper.enforce_target_pos;
			target_pos = skill_helper.target_pos;
		}

		public override void Start(DomeSceneCore sceneCore, uint now)
		{
			if (playSkill)
				actor.Action.PlaySkill(this);
		}
	}
}
