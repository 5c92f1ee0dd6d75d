/*
 * Keeps a process-wide skill table and a cache of parsed formulas, and exposes event and
 * calculation delegates for other code to hook into. Instance always refers to the most recently
 * constructed object. Skills and formulas are static, so they persist across instances.
 * Registering a new skill id pushes its max attack distance to every unit in the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ComponentEngine
{
    public class FightManager
    {
        public FightManager()
        {
            instance = this;
        }

        static FightManager instance = null;
        public static FightManager Instance { get { return instance; } }

        private LinkedList<DomeUnitCore> actors = new LinkedList<DomeUnitCore>();
        public LinkedList<DomeUnitCore> Actors { get { return actors; } }

        static Dictionary<int, Skill> allSkills = new Dictionary<int, Skill>();
        static Dictionary<string, RPN> allFormula = new Dictionary<string, RPN>();

        public static bool ShowDebugHUD = false;

        public static bool ShowOtherPlayerVisualEffect
        {
            get
            {
                return Config.ShowOtherPlayerSkillEffect;
            }
        }

        public Skill RandomSkill()
        {
            System.Random ro = new System.Random();
            // With no skills, Next(0) returns 0 and keys[0] throws ArgumentOutOfRangeException.
            // Each call creates a new System.Random.
            int index = ro.Next(allSkills.Count);
            List<int> keys = new List<int>(allSkills.Keys);
            return allSkills[keys[index]];
        }

        public Skill GetSkill(int _skill)
        {
            if(allSkills.ContainsKey(_skill))
            {
                return allSkills[_skill];
            }
 
            return null;
        }

        /// <summary>
        /// min and max are written only when skillid is known; otherwise they keep the caller's
        /// values. The return value is always 0.
        /// </summary>
        public float GetSkillRange(int skillid,ref float min, ref float max)
        {
            if (allSkills.ContainsKey(skillid))
            {
                min = allSkills[skillid].min_attack_dis;
                max = allSkills[skillid].max_attack_dis;
            }

            return 0;
        }

        public void AddSkill(int skillid,Skill skill)
        {
            // Replacing an existing id does not touch unit attack ranges; only the first
            // registration of an id runs the loop below.
            if(allSkills.ContainsKey(skillid))
            {
                allSkills[skillid] = skill;

            }

            else
            {
                allSkills.Add(skillid,skill);
                IEnumerable<DomeComponentManager> iter = DomeSceneCore.Instance.GetAllUnits();

                foreach(DomeComponentManager m in iter)
                {
                    if(m is DomeUnitCore == false)
                    {
                        continue;
                    }

                    DomeUnitCore actor = (DomeUnitCore)m;

                    actor.ModifySkillAttackRange(skillid,skill.max_attack_dis);
                }
            }
        }

        /// <summary>
        /// Parses each distinct formula text into an RPN once and reuses the cached one afterwards.
        /// A null or empty formula returns a boxed int 0.
        /// </summary>
        public static object CalculatorValue(string formula,DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill, Bullet bullet)
        {
            if (formula != null && formula != string.Empty)
            {
                if (!allFormula.ContainsKey(formula))
                {
                    RPN rpn = new RPN(formula);
                    allFormula.Add(formula, rpn);
                    return rpn.Evaluate(attacker, target, skill, bullet);
                }
                else
                {
                    return allFormula[formula].Evaluate(attacker, target, skill, bullet);
                }
            }

            return 0;
        }

        public PlaySkillDelegate OnPlaySkill;
        public EmitBulletDelegate OnEmitBullet;

        public PlayActionDelegate OnPlayAction;
        public PlayActionEndDelegate OnPlayActionEnd;

        public BulletHitDelegate OnBulletHit;
        public PlayHitDelegate OnPlayHit;

        public ShiftEndDelegate OnShiftEnd;

        /// <summary>
        /// RegenManagerComponent uses CalcRecovery when it is set and falls back to the flat
        /// recovery rate when it is null.
        /// </summary>
        public CalcRecovery CalcRecovery;
        public CalcFinaDamage CalcFinalDamage;
        public CalcCritRate CalcCritRate;

    }
}
