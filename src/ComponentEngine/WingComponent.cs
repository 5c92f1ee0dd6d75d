/*
 * Manages an optional wing model on a unit together with the Animation components found on it.
 * SetModel swaps the model: it destroys the previous one, collects the animations from the new
 * model's root and children, and then re-applies the entity's current move or idle animation.
 * PlayIdle and PlayMove look up a clip by name substring on each collected Animation and loop it,
 * and do nothing while no wing or no animations are held. Activation registers the component with
 * DomeComponentMeta, and deactivation unregisters it and destroys the wing.
 */
using UnityEngine;using System.Collections;using System.Collections.Generic;
namespace ComponentEngine
{
    public sealed class WingComponent : DomeComponent
    {
        /// <summary>
        /// Filled only by SetModel and cleared each time the model changes.
        /// </summary>
        private List<Animation> animations = new List<Animation>();
        public GameObject wing_node;

        public WingComponent()
        {

        }
        public override void Activated()
        {
            base.Activated();
            DomeComponentMeta.RegistryObject(this);
        }
        public override void Deactivated()
        {
            DomeComponentMeta.UnRegistryObject(this);
            base.Deactivated();
            if (wing_node)
            {
                GameObject.DestroyImmediate(wing_node);
            }
            RefreshAnimation();
        }
        public void SetModel(GameObject model)
        {
            // Passing the current model again returns early, so the wing is not destroyed and
            // rebuilt.
            if (model == this.wing_node)
            {
                return;
            }
            animations.Clear();
            if (wing_node)
            {
                GameObject.DestroyImmediate(wing_node);
            }
            if (model)
            {
                 // Animation component
                Animation[] aps=model.GetComponents<Animation>();
                if (aps!=null && aps.Length > 0) {
                     animations.AddRange(aps);
                }
                // Unity's GetComponentsInChildren also includes the root object, so an Animation
                // on the model itself is added here as well as above.
                aps = model.GetComponentsInChildren<Animation>();
                if (aps != null && aps.Length > 0)
                {
                    animations.AddRange(aps);
                }
            }
            wing_node=model;
            RefreshAnimation();
        }
        public void SetModelActive(bool ok)
        {
            if (this.wing_node != null)
                this.wing_node.SetActive(ok);
        }
        private void RefreshAnimation()
        {
            if (Entity.Action && Entity.Action.current_animation != null)
            {
                // The entity's current animation is matched by substring: either of the first two
                // substrings replays movement with an argument of 0, either of the other two
                // replays idle, and any other name is left alone.
                if (Entity.Action.current_animation.Contains("paobu")||Entity.Action.current_animation.Contains("cbpb"))
                {
                    Entity.Action.PlayMove(0);
                }
                else if (Entity.Action.current_animation.Contains("daiji") || Entity.Action.current_animation.Contains("cbdj"))
                {
                    Entity.Action.PlayIdle();
                }
            }
        }
        public void FreezeAnimation()
        {
            if (wing_node && this.animations.Count>0)
            {
                for (int i = 0; i < this.animations.Count; i++)
                {
                    this.animations[i].Stop();
                }
            }
        }
        public void PlayIdle()
        {
            if (wing_node && this.animations.Count > 0)
            {
                for (int i = 0; i < this.animations.Count; i++)
                {
                    // Only the first matching state on each Animation is played, because break
                    // ends the search there.
                    foreach (AnimationState state in this.animations[i])
                    {
                        if (state.name.Contains("daiji"))
                        {
                            state.wrapMode = WrapMode.Loop;
                            this.animations[i].Play(state.name);
                            break;
                        }
                    }
                }
            }
        }
        public void PlayMove(float scale=1.0f)
        {
            if (wing_node && this.animations.Count > 0)
            {
                for (int i = 0; i < this.animations.Count; i++)
                {
                    foreach (AnimationState state in this.animations[i])
                    {
                        if (state.name.Contains("yidong"))
                        {
                            // Speed is the inverse of scale: a scale of 2 halves the playback
                            // speed to 0.5, and a scale of 0.5 doubles it to 2.
                            state.speed = 1/scale;
                            state.wrapMode = WrapMode.Loop;
                            this.animations[i].Play(state.name);
                            break;
                        }
                    }
                }
            }
        }
    }
}
