/*
 * Drives a unit's damage-state visuals. Init binds a model transform, finds an Animation beneath
 * it and applies the normal status. ModifyStatus then maps a short status code to a named
 * animation, played through the owning entity's action component, and can add an effect bundle
 * that was set beforehand. The damage and death visuals must be assigned before the status
 * changes, or those effects are skipped.
 */
using UnityEngine;using System.Collections;using System.Collections.Generic;
namespace ComponentEngine
{
    public sealed class StatusComponent : DomeComponent
    {
        private const string ANIMATION_NORMAL="zhengchang";
        private const string ANIMATION_DESTROY="pohuai";
        private const string ANIMATION_SERIOUS_DESTROY="yanzhongpohuai";
        private const string ANIMATION_DISAPPEAR="xiaoshi";
        private EffectBundle iDamageVisual;
        private EffectBundle iDeathVisual;
        private Animation animation;
        private Transform baseModel;
        /// <summary>
        /// These values are the codes ModifyStatus accepts; death is -1 and does not follow the
        /// positive sequence.
        /// </summary>
        public enum EStatus : short
        {   ENormal=0,
            EDamage=1,
            EHavoc=2,
            EDie=-1,
		}
        public StatusComponent()
        {

        }
        public void Init(Transform ob)
        {
            // With a null transform nothing is bound and no initial status is applied.
            if (ob == null)
            {
                return;
            }
            baseModel = ob;
            animation = ob.gameObject.GetComponentInChildren<Animation>();
            ModifyStatus(0);
        }
        public void SetDamageVisual(EffectBundle ef)
        {
            iDamageVisual=ef;
        }
        public void SetDeathVisual(EffectBundle ef)
        {
            iDeathVisual=ef;
        }
        public void ModifyStatus(short status)
        {
            // Codes outside the enum, such as 3, fall through to the default case and change
            // nothing.
            switch((EStatus)status)
            {
                case EStatus.ENormal:
                    Entity.Action.PlaySpecifiedAnimation(ANIMATION_NORMAL);
                    break;
                 case EStatus.EDamage:
                    Entity.Action.PlaySpecifiedAnimation(ANIMATION_DESTROY);
                    if (iDamageVisual != null)
                    {
                        VisualManager.Instance.PlayVisualEffect(null, baseModel, iDamageVisual.visual, VisualType.EOther);
                    }
                    break;
                // Heavy damage plays the same damage effect as ordinary damage; only the animation
                // is different.
                case EStatus.EHavoc:
                    Entity.Action.PlaySpecifiedAnimation(ANIMATION_SERIOUS_DESTROY);
                    if (iDamageVisual != null)
                    {
                        VisualManager.Instance.PlayVisualEffect(null, baseModel, iDamageVisual.visual, VisualType.EOther);
                    }
                    break;
                case EStatus.EDie:
                    Entity.Action.PlaySpecifiedAnimation(ANIMATION_DISAPPEAR);
                    if (iDeathVisual != null)
                    {
                        VisualManager.Instance.PlayVisualEffect(null, baseModel, iDeathVisual.visual, VisualType.EOther);
                    }
                    break;
                default:
                    break;
            }
        }

    }
}
