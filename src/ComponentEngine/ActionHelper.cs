/*
 * Wraps a Skill's actions into per-cast runtime records and walks them in order. SkillHelper
 * builds one ActionHelper per entry of skill.actions, numbers them into stages, and keeps
 * current_action_pointer as a cursor over its linked list. NextAction and NextActionNode look
 * ahead without moving the cursor, while SwitchToNextAction moves it. HitHelper carries the state
 * of a single hit. Each class converts implicitly to bool as a non-null test, so callers can write
 * if (helper).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ComponentEngine
{
    public class HitHelper
    {
        public float start_time;
        public Hit hit;
        /// <summary>
        /// Starts as the same Hit as hit; the two only differ once a caller reassigns one of them.
        /// </summary>
        public Hit source_hit;
        public DomeUnitCore unit;
        public DomeUnitCore attacker;
        public Emiter emiter;
        public Bullet bullet;
        public bool triger_effects;

        public bool triger_shift;
        public Vector3 shift_start;
        public Vector3 shift_end;

        public int bullet_index = 1;
        public int attack_number = -1;
        //---------------------------------

        public HitHelper(Hit hit,float start_time)
        {
            this.start_time = start_time;
            this.hit = hit;
            source_hit = hit;
        }

        public static implicit operator bool(HitHelper exists)
        {
            return exists != null;
        }
    }

    public class ActionHelper
    {
        public float start_time;
        public int action_index;
        /// <summary>
        /// Stays -1 until SkillHelper.GenActionHelperStage assigns it while the helper list is
        /// built.
        /// </summary>
        public int stage_id = -1;
        public SkillHelper skill_helper;
        public Action action;
        /// <summary>
        /// Copied from the attack_id passed to the constructor; -1 when none is given.
        /// </summary>
        public int iAttackNumber; 
        //---------------------------------

        public ActionHelper(Action action,SkillHelper skill_helper,int id ,int attack_id = -1)
        {
            this.skill_helper = skill_helper;
            action_index = id;
            this.action = action;
            this.iAttackNumber = attack_id;
        }

        public static implicit operator bool(ActionHelper exists)
        {
            return exists != null;
        }
    }

    public class SkillHelper
    {
        public Skill skill;
        public float start_time;
        public int skill_id = -1;
        public int attack_id = -1;
        public int skill_level = 1;
        public DomeUnitCore master;
        /// <summary>
        /// Cursor into action_list. It is null before the first switch and again after the last
        /// action has been passed.
        /// </summary>
        public ActionHelper current_action_pointer = null;
        public LinkedList<ActionHelper> action_list = new LinkedList<ActionHelper>();

        //技能封装体身上携带的目标点信息
        public bool enforce_target_pos = false;      //是否附加上了目标点（以屏幕坐标点为单位）
        public Vector3 target_pos;                   //附加上的目标点
        public DomeUnitCore last_target;      //触发时刻，触发者朝向的目标                                   
                                                    //---------------------------------

        public SkillHelper(Skill skill, DomeUnitCore master,int id,int attack_id,bool has_target_pos,Vector3 target_pos)
        {
            skill_id = id;
            this.attack_id = attack_id;
            this.skill = skill;
            this.master = master;
            this.enforce_target_pos = has_target_pos;
            this.target_pos = target_pos;
            // SwitchToNextAction stamps start_time only when it moves to a following node, so the
            // first action's start_time keeps its default and this skill-level time marks the
            // start.
            start_time = Time.time;
            //为所有的action生成阶段编号
            int action_stage_index = 0;
            for (int i = 0; i < skill.actions.Count; ++i)
            {
                ActionHelper tmp_helper = new ActionHelper(skill.actions[i],this, i, attack_id);
                GenActionHelperStage(tmp_helper,ref action_stage_index);
                action_list.AddLast(tmp_helper);
            }
            //不让action逻辑自己开始，说要跳转到第0个，来做初始化的相关事情
            SwitchToNextAction();
        }

        /// <summary>
        /// Groups actions into stages. A Branch action shares the stage of the action before it,
        /// and any other mode first increments the counter. For modes [Normal, Branch, Click]
        /// starting from 0 the ids come out 1, 1, 2; a leading Branch action gets stage 0.
        /// </summary>
        public static void GenActionHelperStage(ActionHelper action_helper, ref int stage_counter)
        {
            if (ActionTriggerMode.Branch == action_helper.action.triger_mode)
            {
                action_helper.stage_id = stage_counter;
            }
            else
            {
                action_helper.stage_id = ++stage_counter;
            }
        }

        /// <summary>
        /// Returns the action after the cursor without moving the cursor. It gives the first action
        /// when nothing is current yet, and null when the list is empty, the cursor is last, or the
        /// cursor is no longer in the list. Find scans from the head, so each read is linear in the
        /// number of actions.
        /// </summary>
        public ActionHelper NextAction
        {
            get
            {
                if (action_list.Count > 0)
                {
                    if (current_action_pointer == null)
                    {
                        return action_list.First.Value;
                    }
                    else
                    {
                        var node = action_list.Find(current_action_pointer);
                        if (node != null && node.Next != null)
                        {
                            return node.Next.Value;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Same lookup as NextAction, but returns the list node so callers can keep walking with
        /// Next.
        /// </summary>
        public LinkedListNode<ActionHelper> NextActionNode
        {
            get
            {
                if (action_list.Count > 0)
                {
                    if (current_action_pointer == null)
                    {
                        return action_list.First;
                    }
                    else
                    {
                        var node = action_list.Find(current_action_pointer);
                        if (node != null && node.Next != null)
                        {
                            return node.Next;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Advances the cursor and returns it. From null it moves to the first action, which is how
        /// the constructor sets the starting cursor. From the last action it falls back to null, so
        /// a further call restarts at the first. An empty list leaves the cursor null.
        /// </summary>
        public ActionHelper SwitchToNextAction()
        {
            if (action_list.Count > 0)
            {
                if (current_action_pointer == null)
                {
                    current_action_pointer = action_list.First.Value;
                }
                else
                {
                    var node = action_list.Find(current_action_pointer);
                    if (node != null && node.Next != null)
                    {
                        current_action_pointer = node.Next.Value;
                        current_action_pointer.start_time = Time.time;
                    }
                    else
                    {
                        current_action_pointer = null;
                    }
                }
            }
            return current_action_pointer;
        }

        public static implicit operator bool(SkillHelper exists)
        {
            return exists != null;
        }
    }
}
