/*
 * Keeps a weapon model floating beside a unit. SetModel loads a model asynchronously into a
 * MagicWeapon child of the unit, and Updated moves and spins that child every frame. Loading goes
 * through AssetManager with a LoadWeaponEvent, whose OnAssetLoad clones the asset, shows the parts
 * for the requested level and parents the clone under the holder. Updated does nothing until
 * SetModel stores a level other than -1. After that it alternates, at random intervals, between a
 * Dance state that orbits and bobs around the unit and an Idle state that hovers at a fixed
 * offset. Deactivated removes the current clone and unloads its asset.
 */
using UnityEngine;
using System;

namespace ComponentEngine
{
    public sealed class MagicWeaponComponent : DomeComponent, DomeInterface, DomeSceneUpdateEvent
    {
        /// <summary>
        /// Numbered from 1; Updated's switch handles both values.
        /// </summary>
        enum Status
        {
            Idle = 1,
            Dance,
        }

        private GameObject weapon_enity;
        /// <summary>
        /// Name the current clone is looked up by, and the key passed to AssetManager when
        /// unloading; empty means no model.
        /// </summary>
        private string current_model_file = string.Empty;
        /// <summary>
        /// Stays -1 until SetModel runs, which keeps Updated inactive.
        /// </summary>
        private short current_level = -1;
        /// <summary>
        /// Spin angle in degrees about world Y, increased by rotate_speed each frame.
        /// </summary>
        private float current_angle;
        /// <summary>
        /// Per-axis velocity state for Mathf.SmoothDamp, carried across frames and across state
        /// switches.
        /// </summary>
        private Vector3 velocity = Vector3.zero;
        /// <summary>
        /// Smoothed world position written to the holder each frame; it trails the target.
        /// </summary>
        private Vector3 current_pos = Vector3.zero;

        /// <summary>
        /// Randomized per instance, then re-rolled at each state switch.
        /// </summary>
        float jump_scale = UnityEngine.Random.Range(1.8f, 2.5f);
        float rotate_scale = UnityEngine.Random.Range(80f, 100f);
        /// <summary>
        /// Starts at 0, so during the first Dance period the weapon orbits but does not spin.
        /// </summary>
        float rotate_speed = 0;

        MagicWeaponComponent.Status current_status = MagicWeaponComponent.Status.Dance;
        /// <summary>
        /// Seconds left in the current state; the first switch, from Dance to Idle, comes after 10
        /// seconds.
        /// </summary>
        float next_switch_time = 10;

        public MagicWeaponComponent()
        {

        }

        public override void Activated()
        {
            base.Activated();
            DomeComponentMeta.RegistryObject(this);

            // Reuses an existing MagicWeapon child if the unit has one; otherwise creates it with
            // an identity local pose.
            Transform trans = ((DomeUnitCore)this.Entity).Transform.FindChild("MagicWeapon");

            if (trans)
            {
                weapon_enity = trans.gameObject;
            }
            else
            {
                weapon_enity = new GameObject("MagicWeapon");
                weapon_enity.transform.parent = ((DomeUnitCore)this.Entity).Transform;
                weapon_enity.transform.localScale = Vector3.one;
                weapon_enity.transform.localRotation = Quaternion.identity;
                weapon_enity.transform.localPosition = Vector3.zero;
            }
            // Seeding current_pos at the holder's position keeps the first SmoothDamp step from
            // starting at the world origin.
            current_pos = weapon_enity.transform.position;
        }

        public override void Deactivated()
        {
            ClearCurrent();
            current_model_file = string.Empty;
            DomeComponentMeta.UnRegistryObject(this);
            base.Deactivated();
        }

        #region DomeSceneUpdateEvent 成员

        public void Updated(DomeSceneCore scene)
        {
            if (current_level == -1)
            {
                return;
            }
            // Counts down in seconds; once below zero the state flips and the timer is re-rolled.
            next_switch_time -= Time.deltaTime;
            if (next_switch_time < 0)
            {
                switch (current_status)
                {
                    // Leaving Dance selects a slower spin of 40 to 60 degrees per second for 5 to
                    // 10 seconds of Idle. The Idle branch reads only rotate_speed of these values.
                    case MagicWeaponComponent.Status.Dance:
                        jump_scale = UnityEngine.Random.Range(1.8f, 2.5f);
                        rotate_scale = UnityEngine.Random.Range(30f, 50f);
                        next_switch_time = UnityEngine.Random.Range(5f, 10f);
                        rotate_speed = UnityEngine.Random.Range(40f, 60f);
                        current_status = MagicWeaponComponent.Status.Idle;
                        break;
                    // Leaving Idle selects a fast spin of 300 to 350 degrees per second and an
                    // orbit of 80 to 100 degrees per second, lasting 10 to 25 seconds.
                    case MagicWeaponComponent.Status.Idle:
                        jump_scale = UnityEngine.Random.Range(0.8f, 1.5f);
                        rotate_scale = UnityEngine.Random.Range(80f, 100f);
                        next_switch_time = UnityEngine.Random.Range(10f, 25f);
                        rotate_speed = UnityEngine.Random.Range(300f, 350f);
                        current_status = MagicWeaponComponent.Status.Dance;
                        break;
                }
            }

            Vector3 target_pos = Vector3.zero;

            switch (current_status)
            {
                case MagicWeaponComponent.Status.Dance:
                    // The local offset is 2.5 controller radii sideways and one controller height
                    // up, both multiplied by the unit's x scale. With radius 0.4, height 2 and
                    // scale 1 it is (1, 2, 0).
                    target_pos.x = ((DomeUnitCore)Entity).Controller.radius * 2.5f * ((DomeUnitCore)Entity).Transform.localScale.x;
                    target_pos.y = ((DomeUnitCore)Entity).Controller.height * ((DomeUnitCore)Entity).Transform.localScale.x;
                    // Rotating the offset by Time.time times rotate_scale degrees about Y makes it
                    // orbit; at 90 degrees per second one lap takes 4 seconds. The sine then bobs
                    // it by up to half the controller height.
                    target_pos = (Quaternion.Euler(0, (Time.time * rotate_scale), 0f)) * target_pos;
                    target_pos.y += Mathf.Sin(Time.time * jump_scale) * ((DomeUnitCore)Entity).Controller.height * 0.5f;

                    // TransformPoint converts the local offset to world space, so the orbit
                    // follows the unit's position, rotation and scale. The extra 0.1 sine is added
                    // in world units.
                    target_pos = ((DomeUnitCore)Entity).Transform.TransformPoint(target_pos);
                    target_pos.y += Mathf.Sin(Time.time) * 0.1f;

                    // SmoothDamp with a 0.4 second smooth time eases each axis toward the target
                    // separately.
                    current_pos.x = Mathf.SmoothDamp(current_pos.x, target_pos.x, ref velocity.x, 0.4f);
                    current_pos.y = Mathf.SmoothDamp(current_pos.y, target_pos.y, ref velocity.y, 0.4f);
                    current_pos.z = Mathf.SmoothDamp(current_pos.z, target_pos.z, ref velocity.z, 0.4f);
                    current_angle += Time.deltaTime * rotate_speed;
                    break;
                case MagicWeaponComponent.Status.Idle:
                    // Idle uses the same offset without orbit or jump, so the weapon settles at
                    // one side of the unit and bobs by 0.1 with a slower 0.5 second smoothing.
                    target_pos.x = ((DomeUnitCore)Entity).Controller.radius * 2.5f * ((DomeUnitCore)Entity).Transform.localScale.x;
                    target_pos.y = ((DomeUnitCore)Entity).Controller.height * ((DomeUnitCore)Entity).Transform.localScale.x;
                    target_pos = ((DomeUnitCore)Entity).Transform.TransformPoint(target_pos);
                    current_pos.x = Mathf.SmoothDamp(current_pos.x, target_pos.x, ref velocity.x, 0.5f);
                    current_pos.y = Mathf.SmoothDamp(current_pos.y, target_pos.y + Mathf.Sin(Time.time) * 0.1f, ref velocity.y, 0.5f);
                    current_pos.z = Mathf.SmoothDamp(current_pos.z, target_pos.z, ref velocity.z, 0.5f);
                    current_angle += Time.deltaTime * rotate_speed;
                    break;
            }
            weapon_enity.transform.position = current_pos;
            // The rotation is set in world space from current_angle alone, so the unit's facing
            // does not turn or tilt the weapon.
            weapon_enity.transform.rotation = Quaternion.Euler(0, current_angle, 0);
        }

        #endregion

        /// <summary>
        /// Finds the clone by current_model_file, destroys it immediately and tells AssetManager to
        /// unload that file. It does nothing when no model is set.
        /// </summary>
        private void ClearCurrent()
        {
            if (current_model_file != null && current_model_file.Length > 0)
            {
                GameObject child_obj = Utils.FindGameObjectInChilds(weapon_enity, current_model_file);
                if (child_obj)
                {
                    GameObject.DestroyImmediate(child_obj);
                }
                AssetManager.Instance.UnLoadAsset(current_model_file, false);

            }
        }

        /// <summary>
        /// A new model name replaces the old clone and starts an asynchronous load from
        /// Resource.S_DIR plus ef/sk/; the clone appears only when LoadWeaponEvent.OnAssetLoad
        /// runs. The same name instead re-applies the level to the existing clone.
        /// </summary>
        public void SetModel(string model, short level)
        {
            if (current_model_file != model)
            {
                ClearCurrent();
                if (model != null && model.Length > 0)
                {
                    AssetManager.Instance.LoadAsset(new LoadWeaponEvent(model, level, weapon_enity), Resource.S_DIR + "ef/sk/");
                }
            }
            else
            {
                GameObject child_obj = Utils.FindGameObjectInChilds(weapon_enity, model);
                // If the clone has not loaded yet, the method returns before current_level and the
                // scale are updated.
                if (!child_obj)
                {
                    return;
                }

                // Hides every direct child, then shows each child named 0 up to level, then shows
                // only the highest-numbered underscore child that exists. For level 2 that shows
                // 2, 1 and 0, plus the first of _2, _1, _0 found. LoadWeaponEvent.OnAssetLoad
                // applies the same rule, and the two must stay in step.
                for (int i = 0; i < child_obj.transform.childCount; i++)
                {
                    child_obj.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = level; i > -1; i--)
                {
                    GameObject low_obj = Utils.FindGameObjectInChilds(child_obj, i.ToString());
                    if (low_obj)
                    {
                        low_obj.SetActive(true);
                    }
                }
                for (int i = level; i > -1; i--)
                {
                    GameObject low_obj = Utils.FindGameObjectInChilds(child_obj, "_" + i.ToString());
                    if (low_obj)
                    {
                        low_obj.SetActive(true);
                        break;
                    }
                }
            }
            // Recorded even when model is empty, so a level other than -1 with no model still lets
            // Updated move the empty holder.
            current_model_file = model;
            current_level = level;
            // The holder is scaled relative to a 0.3 radius: radius 0.3 gives scale 1, and radius
            // 0.6 gives 2.
            weapon_enity.transform.localScale =Vector3.one * (((DomeUnitCore)this.Entity).Controller.radius / 0.3f);
        }

        /// <summary>
        /// Carries the level and the holder from SetModel to the moment the asset arrives.
        /// </summary>
        private class LoadWeaponEvent : IAssetEvent
        {
            short level;
            GameObject target;

            public LoadWeaponEvent(string file_name, short level, GameObject target):base(file_name)
            {
                this.level = level;
                this.target = target;
            }

            public override bool OnAssetLoad(Asset asset)
            {
                // With no main asset, nothing is created and false is returned.
                if (asset.main_asset)
                {
                    GameObject cloned_weapon = GameObject.Instantiate(asset.main_asset) as GameObject;

                    Renderer[] weapon_renders = cloned_weapon.GetComponentsInChildren<Renderer>();
                    for (int i = 0; i < weapon_renders.Length; i++)
                    {
                        // Shadows are switched off on every renderer in the clone.
                        weapon_renders[i].receiveShadows = false;
                        weapon_renders[i].castShadows = false;
                    }

                    for (int i = 0; i < cloned_weapon.transform.childCount; i++)
                    {
                        cloned_weapon.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    for (int i = level; i > -1; i--)
                    {
                        GameObject low_obj = Utils.FindGameObjectInChilds(cloned_weapon, i.ToString());
                        if (low_obj)
                        {
                            low_obj.SetActive(true);
                        }
                    }
                    for (int i = level; i > -1; i--)
                    {
                        GameObject low_obj = Utils.FindGameObjectInChilds(cloned_weapon, "_" + i.ToString());
                        if (low_obj)
                        {
                            low_obj.SetActive(true);
                            break;
                        }
                    }

                    // The clone is named asset.asset_name, while ClearCurrent and SetModel search
                    // for it by the model file name, so the two names need to match.
                    cloned_weapon.name = asset.asset_name;
                    // Parented under the holder with zero local position and identity rotation, so
                    // it follows the holder's motion and spin.
                    cloned_weapon.transform.parent = target.transform;
                    cloned_weapon.transform.localRotation = Quaternion.identity;
                    cloned_weapon.transform.localPosition = Vector3.zero;
                    return true;
                }
                return false;
            }

            public override void OnAssetLoadFailed(string error)
            {

            }
        }
    }
}
