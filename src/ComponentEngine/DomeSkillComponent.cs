/*
 * Runtime side of skill elements. ElemImplement holds the element data and the affected unit, and
 * subclasses apply the effect in start and advance it in update. PlayVisualEffect finds the
 * element's visual effect list by type and hands each entry to VisualManager to play on the unit.
 * BrokenArmorElemImplement evaluates a formula once in start and lowers the unit's current armor
 * by the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace ComponentEngine
{
    public abstract class ElemImplement
    {
        protected BaseElem elem_data;
        protected DomeUnitCore unit;

        public abstract void start();
        public abstract bool update(float delta);

        public virtual BaseElem elem {
            get { return elem_data; }
        }

        public void PlayVisualEffect()
        {
            if (elem_data != null)
            {
                List<VisualEffect> vfx = null;
                // Types are tested in this order and the first match supplies the list; any other
                // element type leaves vfx null, so nothing plays.
                if (elem_data is HurtBuffElem)
                {
                    vfx = (elem_data as HurtBuffElem)._vfx;
                }
                else if (elem_data is SlowDownElem)
                {
                    vfx = (elem_data as SlowDownElem)._vfx;
                }
                else if (elem_data is SpeedUpElem)
                {
                    vfx = (elem_data as SpeedUpElem)._vfx;
                }
                else if (elem_data is CureBuffElem)
                {
                    vfx = (elem_data as CureBuffElem)._vfx;
                }
                else if (elem_data is BuffElem)
                {
                    vfx = (elem_data as BuffElem)._vfx;
                }
                else if (elem_data is DebuffElem)
                {
                    vfx = (elem_data as DebuffElem)._vfx;
                }
                else if (elem_data is StunElem)
                {
                    vfx = (elem_data as StunElem)._vfx;
                }
                else if (elem_data is FreezeElem)
                {
                    vfx = (elem_data as FreezeElem)._vfx;
                }
                else if (elem_data is EnchainElem)
                {
                    vfx = (elem_data as EnchainElem)._vfx;
                }
                else if (elem_data is SilenceElem)
                {
                    vfx = (elem_data as SilenceElem)._vfx;
                }
                else if (elem_data is SummonElem)
                {
                    vfx = (elem_data as SummonElem)._vfx;
                }
                else if (elem_data is ShieldElem)
                {
                    vfx = (elem_data as ShieldElem)._vfx;
                }
                else if (elem_data is ParryShieldElem)
                {
                    vfx = (elem_data as ParryShieldElem)._vfx;
                }
                else if (elem_data is HurtDeepenElem)
                {
                    vfx = (elem_data as HurtDeepenElem)._vfx;
                }
                else if (elem_data is BunshinElem)
                {
                    vfx = (elem_data as BunshinElem)._vfx;
                }
                else if (elem_data is InvisableElem)
                {
                    vfx = (elem_data as InvisableElem)._vfx;
                }

                if (vfx != null)
                {
                    for (int i = 0; i < vfx.Count; i++)
                    {
                        // Each entry plays on the unit's transform as EHit, scaled by RealScale
                        // and with no SkillHelper, so InterruptSkillVisual never removes these.
                        // VisualManager still skips any entry that is too far from the local
                        // player.
                        VisualManager.Instance.PlayVisualEffect(null, unit.Transform, vfx[i], VisualType.EHit, unit.RealScale);
                    }
                }
            }
        }

        /// <summary>
        /// An override that skips the base call leaves IsDone unchanged.
        /// </summary>
        public virtual void finish() { IsDone = true; }

        public bool IsDone { get; set; }
        /// <summary>
        /// By default there is no duration (0) and no texture (-1) unless a subclass overrides
        /// them.
        /// </summary>
        public virtual float Duration { get { return 0; } }
        public virtual int TexId { get { return -1; } }

        /// <summary>
        /// Lets callers write if (impl) as a null test; ReferenceEquals avoids any overloaded
        /// equality.
        /// </summary>
        public static implicit operator bool(ElemImplement exists) { return !object.ReferenceEquals(exists, null); }
    }

	// try to update the armor elem of the unit.
    public sealed class BrokenArmorElemImplement : ElemImplement
    {
        private string formula;
        private DomeUnitCore attacker;
        private SkillHelper skill;
        private Bullet bullet;

        public BrokenArmorElemImplement(BrokenArmorElem brokenArmor, DomeUnitCore unit, DomeUnitCore attacker, SkillHelper skill, Bullet bullet)
        {
            this.formula = brokenArmor.formula;
            this.unit = unit;
            this.attacker = attacker;
            this.skill = skill;
            this.bullet = bullet;
            elem_data = brokenArmor;
        }

        public override void start()
        {
            // The formula is evaluated against attacker, target, skill and bullet, converted to an
            // int and applied once as a negative change; a result of 30 lowers iCurrArmor by 30.
            int value = Convert.ToInt32(FightManager.CalculatorValue(this.formula, this.attacker, this.unit, this.skill, this.bullet));
            unit.CombatPart.ChangeAttribute(EnumAttrType.iCurrArmor, -value, false);
        }

        public override bool update(float delta)
        {
            // Always reports true; nothing changes after start.
            return true;
        }
    }
}
