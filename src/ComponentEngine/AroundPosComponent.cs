/*
 * Hands out spots on a circle around this entity, one per unit, in 45-degree slots. GetPos first
 * frees the unit's old slot. It then picks the free slot nearest the unit's current bearing and
 * records it in the parallel all_unit and all_angle lists. Finally it moves the spot if a map
 * collider blocks the line to it. Activated registers the component for scene events, and
 * UnitRemoved then releases a unit's slot when that unit leaves the scene.
 */
using UnityEngine;

using System.Collections.Generic;

namespace ComponentEngine
{
    public sealed class AroundPosComponent : DomeComponent, DomeSceneUnitRemovedEvent
    {
        private const float ANGLE_PET_UNIT = 45.0f;		// 每个unit需要的角度

        /// <summary>
        /// Kept index-aligned with all_angle: entry i of each belongs to the same unit, so both
        /// lists are added to and removed from together.
        /// </summary>
        private List<DomeUnitCore> all_unit = new List<DomeUnitCore>();
        private List<float> all_angle = new List<float>();

        public AroundPosComponent()
            : base()
        {
        }

        public override void Activated()
        {
            base.Activated();
            DomeComponentMeta.RegistryObject(this);
        }

        public override void Deactivated()
        {
            base.Deactivated();
            DomeComponentMeta.UnRegistryObject(this);
        }

        // 获取停靠的坐标
        public Vector3 GetPos(DomeUnitCore unitObject, float radius)
        {
            Remove(unitObject);

            Vector3 dstPos = this.Entity.Position.CurrPosition;
            Vector3 unitPos = unitObject.Position.CurrPosition;

            Vector3 dir = unitPos - dstPos;
            dir.y = 0.0f;

            // Vector3.Angle is unsigned (0 to 180), so the bearing does not depend on which side
            // of forward the unit stands. Example: a bearing of 100 gives r = 10 and a base slot
            // angle1 = 90.
            float angle = Vector3.Angle(dir, Vector3.forward);	// 0度朝上，以45度为一个块，方便计算靠近的角度
            float r = angle % ANGLE_PET_UNIT;
            float angle1 = angle - r;

            Vector3 pos = dstPos;
            if (!this.all_angle.Contains(angle1))
            {
                pos = this.GetPos(unitObject, angle1, radius);
            }
            else
            {
                // 往角度大的方向
                angle1 = angle + (ANGLE_PET_UNIT - r);
                // The second choice is the next multiple of 45 above the bearing, 135 in the
                // example. When r is 0 this is one full slot away.
                if (!this.all_angle.Contains(angle1))
                {
                    pos = this.GetPos(unitObject, angle1, radius);
                }
                else
                {
                    // 判断最佳的一个位置
                    float angle2 = angle1 + ANGLE_PET_UNIT;
                    // Steps through the other slots from angle1 + 45, wrapping past 360 (135 + 225
                    // becomes 0). If all seven are taken, the loop ends on the last one tried and
                    // that slot is booked anyway.
                    for (int i = 1; i * ANGLE_PET_UNIT < 360.0f; ++i)
                    {
                        angle2 = angle1 + i * ANGLE_PET_UNIT;
                        if (angle2 >= 360.0f)
                        {
                            angle2 -= 360.0f;
                        }
                        if (!this.all_angle.Contains(angle2))
                        {
                            break;
                        }
                    }
                    pos = this.GetPos(unitObject, angle2, radius);
                }
            }

            //检查是否会碰地图
            var target_pos = pos + (pos - dstPos).normalized * unitObject.RealScale;
            // Layer mask covering layers 1 and 2.
            int check_layer = (1 << 1) | (1 << 2);
            RaycastHit hit_info;
            bool collid_test = false;
            // Casts run both ways because a linecast starting inside a collider does not report
            // that collider; the reverse cast catches that case.
            if (Physics.Linecast(dstPos, target_pos, out hit_info, check_layer))
            {
                pos = hit_info.point;
                collid_test = true;
            }
            else if (Physics.Linecast(target_pos, dstPos, out hit_info, check_layer))
            {
                pos = hit_info.point;
                collid_test = true;
            }

            if (collid_test)
            {
                // On a hit the spot is flipped to the opposite side of the entity from the hit
                // point, at radius. The slot angle already recorded stays as it was.
                var return_dir = dstPos - pos;
                return_dir.y = 0;
                pos = dstPos + return_dir.normalized*radius;
            }
            return pos;
        }

        private Vector3 GetPos(DomeUnitCore unitObject, float angle, float radius)
        {
            Vector3 pos = this.Entity.Position.CurrPosition;

            Quaternion dir_rot = Quaternion.Euler(0, angle, 0);
            Vector3 dir = dir_rot * Vector3.forward;
            pos += dir*radius;

            this.all_unit.Add(unitObject);
            this.all_angle.Add(angle);

            return pos;
        }

        #region DomeSceneUnitRemovedEvent 成员

        public void UnitRemoved(DomeUnitCore unitObject, DomeSceneCore unitManager)
        {
            this.Remove(unitObject);
        }

        /// <summary>
        /// Removes only the first matching entry, at the same index in both lists.
        /// </summary>
        private void Remove(DomeUnitCore unitObject)
        {
            for (int i = 0; i < all_unit.Count; ++i)
            {
                if (all_unit[i] == unitObject)
                {
                    all_unit.RemoveAt(i);
                    all_angle.RemoveAt(i);
                    break;
                }
            }
        }

        #endregion
    }
}
