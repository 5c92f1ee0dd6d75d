/*
 * Runs a unit's attack combo chain and the per-skill cooldown that follows it. PlaySkill starts an
 * attack at once when none is running; otherwise AddAttackQueue may keep it as the single queued
 * follow-up, which DoNextAttack later makes current. Each attack becomes a CombatAction attached
 * to the unit over a frame range. OnPlayAction and FixedUpdated share skill_colds. While a later
 * Click step of a skill can still be triggered, its cooldown waits in a countdown. The real
 * cooldown and energy cost apply once the chain ends or the window runs out.
 */
using System;
using System.Collections.Generic;

namespace ComponentEngine
{
	/// <summary>
	/// 攻击队列
	/// </summary>
	public class AttackQueueComponent : DomeComponent,DomeSceneFixedUpdateEvent
    {
        /// <summary>
        /// Attack now playing; while it is null, the next PlaySkill starts at once instead of
        /// queueing.
        /// </summary>
        AttackData currAttackData;
        /// <summary>
        /// Holds at most one queued follow-up; a new ordinary attack is refused while it is set.
        /// </summary>
        AttackData nextAttackData;

        /// <summary>
        /// Time the current attack started; AddAttackQueue measures the click window from here.
        /// </summary>
        float lastAttackTime;

        #region 它的cd释放操作
        /// <summary>
        /// Skills whose cooldown is deferred while a follow-up Click action can still be triggered;
        /// FixedUpdated counts down fDuration.
        /// </summary>
        List<SkillCold> skill_colds;
        /// <summary>
        /// Entries to drop from skill_colds, collected while iterating and removed at the start of
        /// the next FixedUpdated, since a list cannot be changed inside its own foreach.
        /// </summary>
        List<SkillCold> toRemove;
        #endregion

        public AttackQueueComponent()
            : base()
        {
        }

        public override void Activated()
        {
            base.Activated();
            skill_colds = new List<SkillCold>();
            toRemove = new List<SkillCold>();
            DomeComponentMeta.RegistryObject(this);
        }

        public override void Deactivated()
        {
            skill_colds.Clear();
            DomeComponentMeta.UnRegistryObject(this);
        }

        /// <summary>
        /// Returns true when the attack was queued or attached, and false when it was refused or
        /// could not be attached.
        /// </summary>
        public bool PlaySkill(FrameAttackSync attackAction, DomeSceneCore scene)
        {
            if (attackAction == null)
            {
                return false;
            }

            AttackData att = new AttackData(attackAction);

            int result = AddAttackQueue(ref att);
            // AddAttackQueue answers -1 when nothing is playing, and only that case falls through
            // to start the attack now. An answer of 0 means queued (true) and 1 means refused
            // (false).
            if (result >= 0)
            {
                if (result == 1)
                {
                    return false;
                }
                else return true;
            }

            lastAttackTime   = UnityEngine.Time.time;
            currAttackData   = att;
            currAttackData.iActionIndex = 0;
            List<Action> actionList = currAttackData.skillData.actions;
            if (actionList != null && actionList.Count > 0)
            {
                currAttackData.fTime   = actionList[currAttackData.iActionIndex].time;
                currAttackData.canMove = actionList[currAttackData.iActionIndex].can_move;
                currAttackData.canRot  = actionList[currAttackData.iActionIndex].can_rot;
                // The combo window runs from the start of the first action to the end of the first
                // later Click action's click_valid_time. Example: a first action time of 0.6 and a
                // click_valid_time of 0.4 give 1.0.
                for (int i = 1; i < actionList.Count; ++i)
                {
                    if (actionList[i].triger_mode == ActionTriggerMode.Click)
                    {
                        currAttackData.click_valid_time = actionList[0].time + actionList[i].click_valid_time;
                        break;
                    }
                }
            }
            // PreCheckSkillAction takes the data by ref and may change it, so the CombatAction is
            // built only afterwards.
            Entity.Action.PreCheckSkillAction(ref currAttackData);
            currAttackData.CreateCombatAction((DomeUnitCore)Entity);
            uint startFrame = attackAction.iBeginFrameo;
            // The frame span is fTime in tenths, rounded up: fTime 1.25 starting at frame 100 ends
            // at frame 113.
            uint endFrame   = (uint)(startFrame + UnityEngine.Mathf.CeilToInt(currAttackData.fTime * 10));
            if(((DomeUnitCore)Entity).AttachAction(currAttackData.combatAction, startFrame, endFrame))
            {
                return true;
            }
            else
            {
                // Cleared so that the next PlaySkill starts fresh instead of queueing behind an
                // attack that never attached.
                currAttackData = null;
            }
            return false;
        }


        /// <summary>
        /// Reports the queue slot: -1 when empty, 1 when it holds skill_id, 0 when it holds another
        /// skill.
        /// </summary>
        public int ExistNextAttack(int skill_id)
        {
            if (nextAttackData != null)
            {    
                if (nextAttackData.iSkillId == skill_id)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            return -1;
        }


        /// <summary>
        /// 进入下一个攻击
        /// </summary>
        public void DoNextAttack()
        {
            // Requires a queued attack. The data is re-checked and its CombatAction rebuilt,
            // replacing the one made in AddAttackQueue, then attached from the current frame.
            currAttackData = nextAttackData;
            Entity.Action.PreCheckSkillAction(ref currAttackData);
            currAttackData.CreateCombatAction((DomeUnitCore)Entity);
            uint startFrame = (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber;
            uint endFrame = (uint)(startFrame + UnityEngine.Mathf.CeilToInt(currAttackData.fTime * 10));
            ((DomeUnitCore)Entity).AttachAction(currAttackData.combatAction, (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber, endFrame);
            nextAttackData = null;
            // Restarting the clock opens the click window for the follow-up after this one.
            lastAttackTime = UnityEngine.Time.time;
        }
         
        public void Clear()
        {
           nextAttackData = null;
           currAttackData = null;
        }


       /// <summary>
        /// 添加下一个攻击队列
        /// </summary>
        /// <param name="att"></param>
        /// <returns></returns>
        public int AddAttackQueue(ref AttackData att)
        {
            // Returns -1 when no attack is running (the caller then plays it directly), 1 when
            // refused, and 0 when att is now queued.
            if (currAttackData == null)
            {
                return -1;
            }
            if (att == null)
            {
                return 1;
            }

            // A positive iSkillType skips every check below and replaces whatever was queued.
            if (att.iSkillType > 0)
            {
                nextAttackData = att;
                return 0;
            }

            if (nextAttackData != null)
            {
               return 1;
            }

            // Seconds since the current attack started. Without a click window the follow-up must
            // come within 0.2 s; otherwise it must come within click_valid_time. With a window of
            // 1.0, a press at 0.5 s is accepted and one at 1.1 s is refused.
            var time = UnityEngine.Time.time - lastAttackTime;
            if (currAttackData.click_valid_time <= 0)
            {
                if(time > 0.2f)
                {
                    return 1;
                }
            }
            else
            {
                if(time > currAttackData.click_valid_time)
                {
                    return 1;
                }
            }

            // Repeating the same skill advances the combo to the next Click action after the
            // current index, wrapping to 0 only when the current action is the last. If no Click
            // action lies ahead, iActionIndex keeps its prior value and fTime is read from that
            // action.
            if (att.skillData == currAttackData.skillData)
            {
                Skill skillData = currAttackData.skillData;
                int next = currAttackData.iActionIndex + 1;
                if (next >= skillData.actions.Count)
                {
                    next = 0;
                }

                for (int i = next; i < skillData.actions.Count; ++i)
                {
                    if (skillData.actions[i].triger_mode == ActionTriggerMode.Click)
                    {
                        att.iActionIndex = i;
                        att.canMove = skillData.actions[i].can_move;
                        att.canRot = skillData.actions[i].can_rot;

                        // The new window is the chosen action's time plus the click_valid_time of
                        // the next Click action after it. For actions [A, B Click time 0.6, C
                        // Click valid 0.4] with A current, B is chosen and the window is 0.6 + 0.4
                        // = 1.0. With no later Click action the window stays 0.
                        int next2 = i + 1;
                        if (next2 >= skillData.actions.Count)
                        {
                            next2 = 0;
                        }
                        for (int j = next2; j < skillData.actions.Count; ++j)
                        {
                            if (skillData.actions[j].triger_mode == ActionTriggerMode.Click)
                            {
                                att.click_valid_time = skillData.actions[i].time + skillData.actions[j].click_valid_time;
                                break;
                            }
                        }
                        break;
                    }
                }

                att.fTime = skillData.actions[att.iActionIndex].time;
            }

            // Built here so queued data already has a CombatAction; DoNextAttack builds it again.
            att.CreateCombatAction((DomeUnitCore)Entity);
            

            nextAttackData = att;
            return 0;
        }



        #region 技能释放的CD计时这里，windows上也在做

        /// <summary>
        /// Uses the given action's position in its skill to decide whether the skill's cooldown
        /// starts now or waits for a later Click action.
        /// </summary>
        public void OnPlayAction(ActionHelper action_helper)
        {
            if ((null == action_helper) || (null == action_helper.skill_helper))
            {
                return;
            }
            // Branch actions other than a skill's first leave the cooldown state alone.
            if (0 != action_helper.action_index && ActionTriggerMode.Branch == action_helper.action.triger_mode)
            {
                return;
            }

            SkillCold cold = null;
            bool just = true;
            int skill_id = action_helper.skill_helper.skill_id;

            var action_list = action_helper.skill_helper.action_list;
            if (null != action_list)
            {
                var node = action_list.Find(action_helper);
                if (null != node)
                {
                    // Looks only past this action for the first later Click action; finding one
                    // means the chain can continue.
                    node = node.Next;
                    while (null != node)
                    {
                        if (ActionTriggerMode.Click == node.Value.action.triger_mode)
                        {
                            just = false;
                            bool exist = false;
                            foreach (var v in skill_colds)
                            {
                                if (v.iSkillId == skill_id)
                                {
                                    exist = true;
                                    // An existing countdown for the skill is reset to that
                                    // action's click_valid_time rather than duplicated, so
                                    // skill_colds holds at most one entry per skill id.
                                    v.fDuration = node.Value.action.click_valid_time;
                                    cold = v;
                                    break;
                                }
                            }
                            if (!exist)
                            {
                                cold = new SkillCold();
                                cold.iSkillId = skill_id;
                                cold.fDuration = node.Value.action.click_valid_time;
                                skill_colds.Add(cold);
                            }
                            break;
                        }
                        node = node.Next;
                    }
                }
            }
            // With no Click action ahead the chain is over. Any pending countdown for the skill is
            // dropped, the full cooldown starts, energy is spent, and the delegate gets the
            // cooldown with flag 0.
            if (just)
            {
                foreach (var v in skill_colds)
                {
                    if (v.iSkillId == skill_id)
                    {
                        this.toRemove.Add(v);
                        break;
                    }
                }
                var skill_data = ((DomeUnitCore)Entity).GetSkillData(skill_id);
                if (null != skill_data)
                {
                    skill_data.fCurrColdTime = Entity.CombatPart.CalcFinalSkillCold(skill_data.fColdTime);
                    skill_data.lastColdTime = UnityEngine.Time.time;
                    Entity.CombatPart.ChangeAttribute(EnumAttrType.iCurEnergy, -skill_data.iCostEnergy, false);

                    if (DomeSceneCore.Instance.localPlayAttackDelegate != null)
                    {
                        DomeSceneCore.Instance.localPlayAttackDelegate(skill_data.iPos, skill_data.fCurrColdTime, 0);
                    }
                }
            }
            else if (null != cold)
            {
                // While the chain is still open, the delegate gets the remaining window with flag
                // 1 instead of a cooldown.
                var skill_data = ((DomeUnitCore)Entity).GetSkillData(skill_id);
                if (null != skill_data)
                {
                    if (DomeSceneCore.Instance.localPlayAttackDelegate != null)
                    {
                        DomeSceneCore.Instance.localPlayAttackDelegate(skill_data.iPos, cold.fDuration, 1);
                    }
                }
            }
        }

        public void FixedUpdated(DomeSceneCore scene)
        {
            // Removals deferred from the previous tick are applied first.
            if (this.toRemove.Count > 0)
            {
                foreach (var v in toRemove)
                {
                    skill_colds.Remove(v);
                }
            }
            toRemove.Clear();

            if (skill_colds.Count > 0)
            {
                foreach (var v in skill_colds)
                {
                    // Each fixed tick takes 0.1 off the window. When it runs out, the cooldown and
                    // energy cost apply as if the chain had ended, and the entry is queued for
                    // removal on the next tick.
                    v.fDuration -= 0.1f;
                    if (v.fDuration <= 0)
                    {
                        var skill_data = ((DomeUnitCore)Entity).GetSkillData(v.iSkillId);
                        if (null != skill_data)
                        {
                            skill_data.fCurrColdTime = Entity.CombatPart.CalcFinalSkillCold(skill_data.fColdTime);
                            skill_data.lastColdTime = UnityEngine.Time.time;
                            Entity.CombatPart.ChangeAttribute(EnumAttrType.iCurEnergy, -skill_data.iCostEnergy, false);

                            if (DomeSceneCore.Instance.localPlayAttackDelegate != null)
                            {
                                DomeSceneCore.Instance.localPlayAttackDelegate(skill_data.iPos, skill_data.fCurrColdTime, 0);
                            }
                        }
                        this.toRemove.Add(v);
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Countdown in seconds for one skill's open combo window.
    /// </summary>
    public class SkillCold
    {
        public SkillCold() { }

        public int iSkillId = 0;
        public float fDuration = 0.0f;
    }

    /// <summary>
    /// Per-attack record copied from a FrameAttackSync. The queue fills in iActionIndex, fTime,
    /// click_valid_time, canMove and canRot later.
    /// </summary>
    public class AttackData
    {
        public int iAttackNumber;
        public int iSkillId;
        public int iActionBaseId = -1;
        public int iActionIndex;
        public float click_valid_time;

        public byte iSkillType;

        public float fTime;
        public UnityEngine.Vector3 goalPos;
        public Skill skillData;
        public bool hadTargetPos;

        public bool isAglieCombat;

        public bool canMove;
        public bool canRot;
        public float fSpeed;

        public CombatAction combatAction;

        public AttackData(FrameAttackSync data)
        {
            this.iAttackNumber  = data.iAttackNumber;
            this.iSkillId       = data.iSkillId;
            this.iSkillType     = data.iSkillType;
            this.goalPos        = data.goalPos;
            this.iActionBaseId  = data.iActionBaseId;
            this.skillData      = data.skillData;
            this.hadTargetPos   = data.hadTargetPos;
            this.fSpeed         = data.fSpeed;

        }

        /// <summary>
        /// canMove selects the AgileCombatAction variant, and the move and rotate flags are then
        /// copied onto whichever action was built.
        /// </summary>
        public void CreateCombatAction(DomeUnitCore unit)
        {
            if (canMove)
            {
                combatAction = new AgileCombatAction(unit, this);
            }
            else
            {
                combatAction = new CombatAction(unit, this);
            }
            combatAction.canMove = canMove;
            combatAction.canRot = canRot;

        }
    }
}
