/*
 * Points a flat arrow from a unit toward a chosen monster, or toward the nearest scene event when
 * no monsters are tracked. Activated collects every other monster unit already in the scene into
 * hatreds, builds two textured planes under the unit and registers the component. The unit add,
 * remove and die callbacks then keep hatreds current. Each FixedUpdated sorts hatreds, takes the
 * first entry and turns both planes toward it on the horizontal plane, hiding them when that
 * monster is within 10 units. IsShow and ResetPos adjust visibility and height from outside, and
 * Deactivated destroys the planes and materials.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ComponentEngine
{
    // 渲染guideComp
    public sealed class FindMonsterComponent : DomeComponent, DomeInterface, DomeSceneUnitAddedEvent, DomeSceneUnitRemovedEvent, DomeSceneUnitDiedEvent, DomeSceneFixedUpdateEvent, DomeUnitAddedEvent, DomeUnitRemovedEvent, DomeUnitDiedEvent
    {
        private Texture2D bgTex;
        private Texture2D flagTex;
        /// <summary>
        /// Tracked monsters, each wrapped in a Hatreder created with 0 as its second argument.
        /// Activated and UnitAdded add entries, and UnitRemoved and UnitDied remove them.
        /// </summary>
        private List<Hatreder> hatreds;
        private DomeSceneCore scene;
        /// <summary>
        /// Index 0 holds the background plane and index 1 the arrow plane; Deactivated, IsShow and
        /// FixedUpdated all iterate both.
        /// </summary>
        private Transform[] planeTrans;
        private DomeUnitCore unitCore;
        private Material bg_material;
        private Material flag_material;
        /// <summary>
        /// Only false stops FixedUpdated. Setting true leaves the planes as they are until the next
        /// FixedUpdated activates them again.
        /// </summary>
        private bool isShow;
        public FindMonsterComponent()
        {

        }

        public override void Activated()
        {
            unitCore = (DomeUnitCore)base.Entity;
            bgTex = Resource.LoadUI("ui_chazhaoguaiwu_ditu", typeof(Texture2D));
            flagTex = Resource.LoadUI("ui_chazhaoguaiwu_jiantou", typeof(Texture2D));
            scene = DomeSceneCore.Instance;
            hatreds = new List<Hatreder>();

            if (scene != null)
            {
                Dictionary<int,DomeComponentManager>.ValueCollection valueCol = scene.GetAllUnits();
                if (valueCol != null && valueCol.Count > 0)
                {
                    foreach (DomeComponentManager unit in valueCol)
                    {
                        // Skips the owner so the unit never tracks itself.
                        if (unit == base.Entity)
                        {
                            continue;
                        }
                        if (!(unit is DomeUnitCore))
                        {
                            continue;
                        }
                        if (((DomeUnitCore)unit).uType == EUnitType.EMonster)
                        {
                            Hatreder tempHatreder = new Hatreder((DomeUnitCore)unit, 0);
                            this.hatreds.Add(tempHatreder);
                        }
                    }
                }
            }

            planeTrans = new Transform[2];
            bg_material = new Material(Shader.Find("Transparent/Diffuse"));
            bg_material.mainTexture = bgTex;
            // Unity's plane primitive is 10 by 10 units, so the 0.2 scale makes the background 2
            // by 2, while the arrow plane at scale 1 stays 10 by 10; both sit 0.2 above the unit's
            // origin.
            GameObject bgGO = GameObject.CreatePrimitive(PrimitiveType.Plane);
            bgGO.transform.localScale = new Vector3(0.2f, 1, 0.2f);
            bgGO.transform.parent = unitCore.Transform;
            bgGO.transform.localPosition = new Vector3(0f, 0.2f, 0f);
            bgGO.GetComponent<Renderer>().material = bg_material;

            // CreatePrimitive attaches a MeshCollider; removing it keeps the planes out of physics
            // and raycasts.
            UnityEngine.Object.Destroy(bgGO.GetComponent<MeshCollider>());
            planeTrans[0] = bgGO.transform;

            flag_material = new Material(Shader.Find("Transparent/Diffuse"));
            flag_material.mainTexture = flagTex;
            GameObject flagGO = GameObject.CreatePrimitive(PrimitiveType.Plane);
            flagGO.transform.localScale = new Vector3(1f, 1, 1f);
            flagGO.transform.parent = unitCore.Transform;
            flagGO.transform.localPosition = new Vector3(0f, 0.2f, 0f);
            flagGO.GetComponent<Renderer>().material = flag_material;
            UnityEngine.Object.Destroy(flagGO.GetComponent<MeshCollider>());
            planeTrans[1] = flagGO.transform;

            // Paired with UnRegistryObject in Deactivated.
            DomeComponentMeta.RegistryObject(this);
            this.IsShow = true;
        }

        public override void Deactivated()
        {
            for (int index = 0; index < planeTrans.Length; index++)
            {
                if (planeTrans[index] != null)
                {
                    UnityEngine.Object.Destroy(planeTrans[index].gameObject);
                }
            }
            Resources.UnloadAsset(bgTex);
            UnityEngine.Object.Destroy(bg_material);
            UnityEngine.Object.Destroy(flag_material);
            DomeComponentMeta.UnRegistryObject(this);
        }

        /// <summary>
        /// Places both planes 0.2 above the unit's origin, or lowers them by the mount's Height
        /// when the entity has a mount with a mount_node; a Height of 1.5 puts them at local y =
        /// 0.2 - 1.5 = -1.3.
        /// </summary>
        public void ResetPos()
        {
            if (base.Entity.Mount == null || base.Entity.Mount.mount_node == null)
            {
                if (planeTrans[0] != null)
                {
                    planeTrans[0].localPosition = new Vector3(0f, 0.2f, 0f);
                }
                if (planeTrans[1] != null)
                {
                    planeTrans[1].transform.localPosition = new Vector3(0f, 0.2f, 0f);
                }
            }
            else
            {
                if (planeTrans[0] != null)
                {
                    planeTrans[0].localPosition = new Vector3(0f, 0.2f - base.Entity.Mount.Height, 0f);
                }
                if (planeTrans[1] != null)
                {
                    planeTrans[1].transform.localPosition = new Vector3(0f, 0.2f - base.Entity.Mount.Height, 0f);
                }
            }
        }

        public bool IsShow
        {
            set
            {
                this.isShow = value;

                if (!isShow)
                {
                    for (int index = 0; index < planeTrans.Length; index++)
                    {
                        planeTrans[index].gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Drops the first entry whose castUnit is the removed unit; the break right after Remove
        /// ends the foreach before the changed list is enumerated again.
        /// </summary>
        public void UnitRemoved(DomeUnitCore unit, DomeSceneCore unitManager)
        {
            if (unit == null)
            {
                return;
            }
            foreach (Hatreder tempHatreder in hatreds)
            {
                if (tempHatreder.castUnit == unit)
                {
                    this.hatreds.Remove(tempHatreder);
                    break;
                }
            }
        }

        /// <summary>
        /// Only monsters are tracked, and a unit already present is not added a second time.
        /// </summary>
        public void UnitAdded(DomeUnitCore unit, DomeSceneCore unitManager)
        {
            if (unit.uType == EUnitType.EMonster)
            {
                foreach (Hatreder tempHatreder in hatreds)
                {
                    if (tempHatreder.castUnit == unit)
                    {
                        return;
                    }
                }
                Hatreder tempHatreder1 = new Hatreder(unit, 0);
                this.hatreds.Add(tempHatreder1);
            }
        }

        /// <summary>
        /// Same removal as UnitRemoved, so a dead monster stops being pointed at.
        /// </summary>
        public void UnitDied(DomeUnitCore unit, DomeSceneCore unitManager)
        {
            if (unit == null)
            {
                return;
            }
            foreach (Hatreder tempHatreder in hatreds)
            {
                if (tempHatreder.castUnit == unit)
                {
                    this.hatreds.Remove(tempHatreder);
                    break;
                }
            }
        }

        public void FixedUpdated(DomeSceneCore scene)
        {
            if (!isShow)
            {
                return;
            }
            Vector3 start = base.Entity.Position.CurrPosition;
            Vector3 pos = start;
            if (this.hatreds != null && this.hatreds.Count > 0)
            {
                // Sorting uses Hatreder's own ordering, and whatever lands at index 0 becomes the
                // target.
                this.hatreds.Sort();
                if (this.hatreds[0].castUnit != null)
                {
                    pos = this.hatreds[0].castUnit.Position.CurrPosition;
                    // The squared distance is compared with 100, so the planes show only beyond 10
                    // units. An offset of (6, 0, 8) gives exactly 100 and hides them, while (8, 0,
                    // 8) gives 128 and shows them. Height difference counts toward the distance
                    // here.
                    if (Vector3.SqrMagnitude(pos - start) > 100f)
                    {
                        pos = pos - start;
                        // Zeroing y keeps the look direction horizontal, so the planes stay flat
                        // and turn only about the vertical axis.
                        pos.y = 0;
                        for (int index = 0; index < planeTrans.Length; index++)
                        {
                            planeTrans[index].gameObject.SetActive(true);
                            planeTrans[index].rotation = Quaternion.LookRotation(pos);
                        }
                    }
                    else
                    {
                        for (int index = 0; index < planeTrans.Length; index++)
                        {
                            planeTrans[index].gameObject.SetActive(false);
                        }
                    }
                }
            }
            else if (scene.GetNearestEventPos(start, ref pos))
            {
                // Reached only when no monsters are tracked; if GetNearestEventPos returns false,
                // the planes keep whatever visibility and rotation they had.
                pos = pos - start;
                pos.y = 0;
                for (int index = 0; index < planeTrans.Length; index++)
                {
                    planeTrans[index].gameObject.SetActive(true);
                    planeTrans[index].rotation = Quaternion.LookRotation(pos);
                }
            }
        }
    }
}
