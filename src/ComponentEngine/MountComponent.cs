/*
 * Seats a unit on a mount model and restores it afterwards. SetModel takes the mount's
 * CharacterController, collects its Animation components and adds a hidden selection halo. It then
 * parents the unit's transform to the mount's zq_pos bone with an identity local pose. Deactivated
 * unparents the unit, restores the scale cached in Activated, places the unit at the mount's
 * position and destroys the mount. Both end with RefreshAnimation, which replays the unit's
 * current move or idle action, while PlayIdle and PlayMove drive the mount's own clips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ComponentEngine
{
    public sealed class MountComponent : DomeComponent
    {
        private CharacterController controller;
        private string strSkinTex;
        private Vector3 gravity_volecity = Vector3.zero;
        /// <summary>
        /// Unit scale captured in Activated and restored on dismount, because SetModel forces the
        /// unit's local scale to one under the bone.
        /// </summary>
        private Vector3 parent_scale;
        private Transform player;
        private GameObject selectHalo;

        private List<Animation> animations = new List<Animation>();
        /// <summary>
        /// The current mount model; it is tested with Unity's bool conversion, so a destroyed mount
        /// counts as none.
        /// </summary>
        public GameObject mount_node;

        public MountComponent()
        {

        }

        public override void Activated()
        {
            DomeComponentMeta.RegistryObject(this);
            player = ((DomeUnitCore)this.Entity).Transform;
            parent_scale = player.localScale;
        }

        public override void Deactivated()
        {
            base.Deactivated();
            // Unparenting comes first so that DestroyImmediate on the mount does not take the
            // seated unit with it.
            if (mount_node)
            {
                ((DomeUnitCore)Entity).Transform.parent = null;
                player.localScale = parent_scale;

                Vector3 playerPos = mount_node.transform.position;
                // The mount's world position is passed through Utils.GetTerrainPos with the unit's
                // RealScale before the unit is moved there.
                Utils.GetTerrainPos(ref playerPos, ((DomeUnitCore)Entity).RealScale, EUnitType.EPlayer);
                player.position = playerPos;

                // Only yaw is kept, so any tilt inherited from the mount bone is dropped.
                player.localEulerAngles = new Vector3(0, player.localEulerAngles.y, 0);
                GameObject.DestroyImmediate(mount_node);
            }

            if (selectHalo != null)
            {
                GameObject.DestroyImmediate(selectHalo);
            }
            Resource.FreeIcon(this.strSkinTex);

            RefreshAnimation();
            DomeComponentMeta.UnRegistryObject(this);
        }


        public GameObject GameObject
        {
            get
            {
                return this.mount_node;
            }
        }

        /// <summary>
        /// Needs a mount to be set, because mount_node.transform is read without a check.
        /// </summary>
        public Transform Transform
        {
            get
            {
                return this.mount_node.transform;
            }
        }

        public CharacterController Controller
        {
            get
            {
                return controller;
            }
        }

        /// <summary>
        /// Returns 0 when no mount controller has been taken yet.
        /// </summary>
        public float Height
        {
            get
            {
                if (controller != null)
                {
                    return controller.height;
                }
                else
                {
                    return 0f;
                }
            }
        }

        public void SetModel(GameObject model, string skinTex, float radius)
        {
            // model must contain a CharacterController in its children, since its radius is read
            // at once. The smaller of that radius and the passed radius is kept: min(0.5, 0.4) =
            // 0.4.
            controller = model.GetComponentInChildren<CharacterController>();
            controller.radius = Mathf.Min(controller.radius, radius); // 取小值
            model.transform.position = this.Entity.Position.CurrPosition;

            GameObject zq = Utils.GetBodyBone(model, "zq_pos");
            if (zq == null)
            {
                // Without a zq_pos bone the method returns before any previous mount is replaced.
                return;
            }

            animations.Clear();
            Transform transform = ((DomeUnitCore)Entity).Transform;
            if (mount_node)
            {
                // When replacing a mount, the unit is detached from the old bone first, for the
                // same reason as in Deactivated, and the old skin icon is freed.
                transform.parent = null;
                Resource.FreeIcon(strSkinTex);
                GameObject.DestroyImmediate(mount_node);
            }
            strSkinTex = skinTex;
            if (model)
            {
                Animation[] pAnimComponents = model.GetComponentsInChildren<Animation>();
                if (pAnimComponents != null && pAnimComponents.Length > 0)
                {
                    animations.AddRange(pAnimComponents);
                }
            }
            mount_node = model;

            // The halo is a child of the mount, so destroying the mount removes it too. It starts
            // hidden at 2.5 times the prefab scale until SetSelected(true) is called.
            selectHalo = (GameObject)GameObject.Instantiate(Resource.GetPrefab("SelectHalo"));
            if (selectHalo != null)
            {
                selectHalo.transform.parent = mount_node.transform;
                selectHalo.transform.localPosition = new Vector3(0, 0, 0);
                selectHalo.transform.localScale = selectHalo.transform.localScale * 2.5f;
                selectHalo.SetActive(false);
            }
            transform.parent = zq.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            // With an identity local pose and unit scale, the unit's world placement and size now
            // follow the bone.
            transform.localScale = Vector3.one;
            RefreshAnimation();
        }

        public void SetSelected(bool select)
        {
            if (selectHalo != null)
            {
                selectHalo.SetActive(select);
            }
        }

        /// <summary>
        /// Replays the unit's action so it matches the new mounted or unmounted state. Current
        /// names containing paobu, cbpb, zqpb or zqxz restart the move action, names containing
        /// daiji, cbdj or zqzddj restart idle, and other names are left alone.
        /// </summary>
        private void RefreshAnimation()
        {
            if (((DomeUnitCore)this.Entity).Action && ((DomeUnitCore)this.Entity).Action.current_animation != null)
            {
                if (((DomeUnitCore)this.Entity).Action.current_animation.Contains("paobu")
                    || ((DomeUnitCore)this.Entity).Action.current_animation.Contains("cbpb")
                    || ((DomeUnitCore)this.Entity).Action.current_animation.Contains("zqpb")
                    || ((DomeUnitCore)this.Entity).Action.current_animation.Contains("zqxz"))
                {
                    ((DomeUnitCore)this.Entity).Action.PlayMove(0, -1, false, 1, true);
                }
                else if (((DomeUnitCore)this.Entity).Action.current_animation.Contains("daiji")
                    || ((DomeUnitCore)this.Entity).Action.current_animation.Contains("cbdj")
                    || ((DomeUnitCore)this.Entity).Action.current_animation.Contains("zqzddj"))
                {
                    ((DomeUnitCore)this.Entity).Action.PlayIdle(false, 1);
                }
            }

        }

        /// <summary>
        /// On each Animation component, plays the first state whose name contains daiji, set to
        /// loop.
        /// </summary>
        public void PlayIdle()
        {
            if (mount_node && animations.Count > 0)
            {
                for (int i = 0; i < animations.Count; i++)
                {
                    foreach (AnimationState state in animations[i])
                    {
                        if (state.name.Contains("daiji"))
                        {
                            state.wrapMode = WrapMode.Loop;
                            animations[i].Play(state.name);
                            break;
                        }
                    }
                }
            }
        }

        public void PlayMove(float scale = 1)
        {
            if (mount_node && animations.Count > 0)
            {
                for (int i = 0; i < animations.Count; i++)
                {
                    foreach (AnimationState state in animations[i])
                    {
                        if (state.name.Contains("paobu"))
                        {
                            // Playback speed is the inverse of scale: scale 0.5 plays at speed 2,
                            // and scale 2 plays at 0.5.
                            state.speed = 1.0f / scale;
                            state.wrapMode = WrapMode.Loop;
                            animations[i].Play(state.name);
                            break;
                        }
                    }
                }
            }
        }
    }
}
