/*
 * Decides which scene units show their body and their UI label, and which distant units are
 * removed, by their distance from a viewer transform. Four DisChecker triggers cover the label
 * range, the player and pet body range, the other body range and the leave range. They sit under
 * one kinematic rigidbody object that Updated keeps at the viewer, and each reports enters and
 * exits to DisCheckModifyUnit with its own event id. Player and pet bodies can be capped by
 * MaxBodyCount: units over the cap are hidden and queued, and the nearest queued unit fills each
 * freed slot. Init must run before SetViewer, which builds the checkers and replays UnitAdded for
 * every scene unit.
 */
using System.Collections.Generic;
using UnityEngine;
using ComponentEngine;

namespace ComponentEngine
{
    public sealed class UnitDisplayManagerComponent : DomeComponent, DomeInterface,
        DomeSceneUnitAddedEvent,
        DomeSceneUnitRemovedEvent,
        DomeSceneUnitDiedEvent,
        DomeSceneUpdateEvent, 
        DomeUnitAddedEvent,
        DomeUnitRemovedEvent,
        DomeUnitDiedEvent
    {
        /// <summary>
        /// The default label radius and the fixed radius beyond which units are removed from the
        /// scene.
        /// </summary>
        private const float UI_HIDE_DIS = 15;
        private const float DEL_UNIT_DIS = 35;

        private float fUiDisplayRange;
        private float fOtherBodyDisplayRange;
        private float fPlayerBodyDisplayRange;
        private float fUnitLeaveDisplayRange;

        /// <summary>
        /// Players and pets that currently hold a capped body slot, keyed by iRealId. Other unit
        /// types are never stored here.
        /// </summary>
        private Dictionary<int, DomeUnitCore> currBodyDisplayUnits;
        /// <summary>
        /// Players and pets hidden because the cap was full, waiting for a slot in nearest-first
        /// order.
        /// </summary>
        private List<DomeUnitCore> currBodyHideUnits;

        private DisChecker unitPlayerBodyDisplayChecker;
        private DisChecker unitOtherBodyDisplayChecker;
        private DisChecker unitUiDisplayChecker;
        private DisChecker unitLeaveChecker;

        private Transform viewerTrans;
        private float fViewHeight;

        private Transform trans;

        /// <summary>
        /// A negative value means no cap. 0 means every player and pet body is hidden.
        /// </summary>
        private int iMaxBodyCount = -1;


        public UnitDisplayManagerComponent() : base()
        {
        }

        /// <summary>
        /// Builds the root object, whose kinematic rigidbody lets the child triggers report
        /// contacts without being moved by physics, and one child checker per range. Each checker
        /// takes its radius from the field current at build time.
        /// </summary>
        private void InitColliders()
        {
            // 初始化碰撞器
            var t = new GameObject("UnitDisplayManager");
            trans = t.transform;
            var rigidbody = t.AddComponent<Rigidbody>();
            rigidbody.isKinematic = true;

            var unitUiGo = new GameObject("Ui_Checker");
            unitUiGo.transform.parent = trans;
            unitUiGo.transform.localPosition = Vector3.zero;
            unitUiDisplayChecker = unitUiGo.gameObject.AddComponent<DisChecker>();
            unitUiDisplayChecker.Init(ECheckerModel.EAll, fUiDisplayRange, Vector3.zero, DisCheckModifyUnit, DomeWorld.UI_DIS_MODIFY);     

            var unitPlayBody = new GameObject("Player_Body_Checker");
            unitPlayBody.transform.parent = trans;
            unitPlayBody.transform.localPosition = Vector3.zero;
            unitPlayerBodyDisplayChecker = unitPlayBody.gameObject.AddComponent<DisChecker>();
            unitPlayerBodyDisplayChecker.Init(ECheckerModel.EAll, fPlayerBodyDisplayRange, Vector3.zero, DisCheckModifyUnit, DomeWorld.UI_PLAYER_BODY_MODIFY);

            var unitOtherBody = new GameObject("Other_Body_Checker");
            unitOtherBody.transform.parent = trans;
            unitOtherBody.transform.localPosition = Vector3.zero;
            unitOtherBodyDisplayChecker = unitOtherBody.gameObject.AddComponent<DisChecker>();
            unitOtherBodyDisplayChecker.Init(ECheckerModel.EAll, fOtherBodyDisplayRange, Vector3.zero, DisCheckModifyUnit, DomeWorld.UI_OTHER_BODY_MODIFY);

            var leaveCheck = new GameObject("Leave_Checker");
            leaveCheck.transform.parent = trans;
            leaveCheck.transform.localPosition = Vector3.zero;
            unitLeaveChecker = leaveCheck.gameObject.AddComponent<DisChecker>();
            unitLeaveChecker.Init(ECheckerModel.EAll, fUnitLeaveDisplayRange, Vector3.zero, DisCheckModifyUnit, DomeWorld.UNIT_LEAVE_MODIFY);
        }

        /// <summary>
        /// A ui_dis of -1 keeps the default label radius. A max_count of 0 turns labels off unless a
        /// ui_dis is given.
        /// </summary>
        public void Init(float player_body_dis, float other_body_dis, int max_count= -1, float ui_dis=-1)
        {
            fOtherBodyDisplayRange = other_body_dis;
            fUiDisplayRange = UI_HIDE_DIS;

            fUiDisplayRange = UI_HIDE_DIS;
            // The MaxBodyCount setter resets fUiDisplayRange, so it is set before any custom ui_dis.
            MaxBodyCount = max_count;
            if (ui_dis != -1)
            {
                fUiDisplayRange = ui_dis;
            }

            fPlayerBodyDisplayRange = player_body_dis;
            fUnitLeaveDisplayRange = DEL_UNIT_DIS;
            currBodyHideUnits = new List<DomeUnitCore>();
            currBodyDisplayUnits = new Dictionary<int, DomeUnitCore>();   

            DomeComponentMeta.RegistryObject(this);
        }

        /// <summary>
        /// Setting the cap also resets the label radius to its default, and to 0 when the cap is 0.
        /// IsInDisplayRange treats range 0 as out of range, so labels turn off.
        /// </summary>
        private int MaxBodyCount
        {
            set
            {
                iMaxBodyCount = value;
                fUiDisplayRange = UI_HIDE_DIS;
                if (iMaxBodyCount == 0)
                {
                    fUiDisplayRange = 0;
                }
            }

            get
            {
                return iMaxBodyCount;
            }
        }

        /// <summary>
        /// Only the two body checkers get new radii here. The label checker keeps the radius it was
        /// built with, while the new fUiDisplayRange is used by the distance checks during the
        /// rebuild.
        /// </summary>
        public void ResetDis(float player_body_dis, float other_body_dis, float ui_dis = -1)
        {
            fOtherBodyDisplayRange = other_body_dis;
            fPlayerBodyDisplayRange = player_body_dis;
            fUiDisplayRange = UI_HIDE_DIS;

            if (ui_dis != -1)
            {
                fUiDisplayRange = ui_dis;
            }
            if (unitPlayerBodyDisplayChecker != null)
            {
                unitPlayerBodyDisplayChecker.SetTriggerRadius(fPlayerBodyDisplayRange);
            }
            if (unitOtherBodyDisplayChecker != null)
            {
                unitOtherBodyDisplayChecker.SetTriggerRadius(fOtherBodyDisplayRange);
            }

            // The lists are rebuilt so that existing units are classified again under the new
            // ranges.
            ResetUnitList();
        }

        public void ResetMaxShowCount(int max_count)
        {
            MaxBodyCount = max_count;
            // Rebuilding lets the new cap decide again which players and pets keep a slot.
            ResetUnitList();
        }

        public override void Deactivated()
        {
            // The checkers exist only after SetViewer, so with no viewer there is nothing to
            // destroy.
            if (viewerTrans == null)
            {
                return;
            }
            base.Deactivated();
            GameObject.Destroy(unitPlayerBodyDisplayChecker.gameObject);
            GameObject.Destroy(unitOtherBodyDisplayChecker.gameObject);
            GameObject.Destroy(unitLeaveChecker.gameObject);
            GameObject.Destroy(unitUiDisplayChecker.gameObject);
            DomeComponentMeta.UnRegistryObject(this);
        }

        public void SetViewer(Transform tr)
        {
            // A null transform is ignored, and the previous viewer stays in place.
            if (tr == null)
            {
                return;
            }

            viewerTrans = tr;            

            fViewHeight = 1.0f;

            var controller = viewerTrans.gameObject.GetComponent<CharacterController>();

            if (controller != null)
            {
                // The checker root sits this far above the viewer. For example, a controller
                // height of 1.8 gives 0.9. Without a controller the offset is 1.
                fViewHeight = controller.height * 0.5f;
            }

            if (trans == null)
            {
                // The checkers are built only once, on the first viewer, using the ranges set by
                // Init.
                InitColliders();
            }

            ResetUnitList();
        }   

        public void Clear() 
        {
            currBodyDisplayUnits.Clear(); 
            currBodyHideUnits.Clear();
        }

        /// <summary>
        /// Clears both lists without showing or hiding anything, then runs every scene unit through
        /// UnitAdded nearest first. With a cap in force, the nearest players and pets therefore
        /// take the slots.
        /// </summary>
        private void ResetUnitList()
        {
            currBodyDisplayUnits.Clear();
            currBodyHideUnits.Clear();

            if (viewerTrans == null)
            {
                return;
            }

            var unitList = DomeSceneCore.Instance.GetAllUnitsList();
            unitList.Sort(SorUnit);
            foreach (DomeComponentManager unit in unitList)
            {
                UnitAdded(unit as DomeUnitCore, DomeSceneCore.Instance);
            }
        }

        public void DisCheckModifyUnit(bool enter, DomeUnitCore unit, int event_id)
        {
            // Dead units, skill display actors and the local player are never touched by the
            // checkers.
            if (viewerTrans == null || unit == null || unit.IsDead ||  unit.isShowSkillActor) 
            {
                return;
            }

            if (unit.iRealId == DomeSceneCore.Instance.LocalPlayerId)
            {
                return;
            }

            switch (event_id)
            {
                // This range handles only players and pets. Other types leave the switch, and the
                // local player's own pet is ignored.
                case DomeWorld.UI_PLAYER_BODY_MODIFY:
                    {
                        if (unit.uType != EUnitType.EPlayer && unit.uType != EUnitType.EPet)
                        {
                            break;
                        }
                        if (unit.uType == EUnitType.EPet && unit.iMasterRefId == DomeSceneCore.Instance.LocalPlayerId)
                        {
                            return;
                        }
                        if (enter)
                        {
                            AddBodyDisplayUnit(unit);
                        }
                        else
                        {
                            // The viewer's own object and the local player never lose their body
                            // here.
                            if (unit.BaseGameObject.transform == viewerTrans)
                            {
                                return;
                            }
                            if (unit.iRealId == DomeSceneCore.Instance.LocalPlayerId)
                            {
                                return;
                            }
                            RemoveBodyDisplayUnit(unit);
                        }
                    }
                    break;
                // The label range applies to every unit type except the local player's pet.
                case DomeWorld.UI_DIS_MODIFY:
                    {
                        if (unit.uType == EUnitType.EPet && unit.iMasterRefId == DomeSceneCore.Instance.LocalPlayerId)
                        {
                            return;
                        }
                        if (enter)
                        {
                            AddUiDisplayUnit(unit);
                        }
                        else
                        {
                            RemoveUiDisplayUnit(unit);
                        }
                    }
                    break;
                // This range handles every type except players and pets, which have their own
                // range.
                case DomeWorld.UI_OTHER_BODY_MODIFY:
                    {
                        if (unit.uType == EUnitType.EPlayer || unit.uType == EUnitType.EPet)
                        {
                            break;
                        }
                        if (enter)
                        {
                            AddBodyDisplayUnit(unit);
                        }
                        else
                        {
                            RemoveBodyDisplayUnit(unit);
                        }
                    }
                    break;
                case DomeWorld.UNIT_LEAVE_MODIFY:
                    // Only an exit matters. Units that move beyond the leave range may be removed
                    // from the scene.
                    if (!enter)
                    {
                        UnitOutLeaveRange(unit);
                    }
                    break;
            }
        }

        /// <summary>
        /// Hides the unit unless it died. If it held a slot, that slot goes to the nearest queued
        /// unit while a cap is in force. Example: cap 2, slots {A, B}, queue [C at 8, D at 5]. When
        /// A leaves, the queue sorts to [D, C], D appears and takes A's slot, and C keeps waiting.
        /// A unit that held no slot is taken out of the queue.
        /// </summary>
        private void RemoveBodyDisplayUnit(DomeUnitCore unit, bool die = false)
        {
            if (!die)
            {
                unit.Hide(true, 0, 1);
            }
            
            if (currBodyDisplayUnits.ContainsKey(unit.iRealId))
            {
                currBodyDisplayUnits.Remove(unit.iRealId);
                if (iMaxBodyCount >= 0 && currBodyHideUnits.Count > 0)
                {
                    currBodyHideUnits.Sort(SorUnit);
                    currBodyHideUnits[0].Emerge();
                    currBodyDisplayUnits.Add(currBodyHideUnits[0].iRealId, currBodyHideUnits[0]);
                    currBodyHideUnits.RemoveAt(0);
                }
            }
            else if (currBodyHideUnits.Contains(unit))
            {
                currBodyHideUnits.Remove(unit);
            }
        }

        // 升序
        private int SorUnit(DomeUnitCore m1, DomeUnitCore m2)
        {
            // A unit without a position compares as equal, so it keeps no particular place in the
            // order.
            if (m1.Position == null || m2.Position == null)
            {
                return 0;
            }
            // Compares squared 3D distances to the viewer, which gives the same order as true
            // distances. Height counts here, although IsInDisplayRange ignores it.
            return (m1.Position.CurrPosition - viewerTrans.position).sqrMagnitude.CompareTo((m2.Position.CurrPosition - viewerTrans.position).sqrMagnitude);
        }

        private void AddBodyDisplayUnit(DomeUnitCore unit)
        {
            if (unit.BaseGameObject.transform == viewerTrans)
            {
                return;
            }

            if (currBodyDisplayUnits.ContainsKey(unit.iRealId))
            {
                return;
            }

            // Only players and pets are counted against the cap. For example, with cap 3 and three
            // slots taken, a fourth player is hidden and queued once. Other types just appear and
            // are not tracked.
            if (unit.uType == EUnitType.EPlayer || unit.uType == EUnitType.EPet)
            {
                if (iMaxBodyCount >= 0 && currBodyDisplayUnits.Count >= iMaxBodyCount)
                {
                    unit.Hide(false, 0, 1);
                    if (!currBodyHideUnits.Contains(unit))
                    {
                        currBodyHideUnits.Add(unit);
                    }
                }
                else
                {
                    currBodyDisplayUnits.Add(unit.iRealId, unit);
                    unit.Emerge();
                }
            }
            else
            {
                unit.Emerge();
            }
        }

        private void RemoveUiDisplayUnit(DomeUnitCore unit)
        {
            // Units without a Draw have no label state to change.
            if (unit.Draw)
            {
                unit.Draw.InUiShowDis = false;
            }
        }

        private void AddUiDisplayUnit(DomeUnitCore unit)
        {
            if (unit.Draw)
            {
                unit.Draw.InUiShowDis = true;
            }
        }

        private void UnitOutLeaveRange(DomeUnitCore unit)
        {
            // Removal by distance happens only in EScene and EWild scenes.
            if (DomeSceneCore.Instance.eSceneType != ESceneType.EScene && DomeSceneCore.Instance.eSceneType != ESceneType.EWild)
            {
                return;
            }

            if (unit.BaseGameObject.transform == viewerTrans)
            {
                return;
            }

            if (unit.iRealId == DomeSceneCore.Instance.LocalPlayerId)
            {
                return;
            }

            // While the local player is missing or dead, no unit is removed for being far away.
            if (DomeSceneCore.Instance.LocalPlayerUnit == null || DomeSceneCore.Instance.LocalPlayerUnit.IsDead)
            {
                return;
            }
            
            DomeSceneCore.Instance.RemoveUnit(unit.iRealId);            
        }

        public void UnitDied(DomeUnitCore unit, DomeSceneCore unitManager)
        {
            if (unit == null || unit.isShowSkillActor)
            {
                return;
            }
            // Players are skipped, so a dead player keeps its slot and label state until it is
            // removed or leaves a range.
            if (unit.uType == EUnitType.EPlayer)
            {
                return;
            }
            // A dying unit frees its slot without being hidden, and its label is turned off.
            RemoveBodyDisplayUnit(unit, true);
            RemoveUiDisplayUnit(unit);
        }

        public void UnitRemoved(DomeUnitCore unit, DomeSceneCore unitManager)
        {
            if (unit == null || unit.isShowSkillActor)
            {
                return;
            }
            // A removed unit is hidden, its slot or queue place is freed, and its label is turned
            // off.
            RemoveBodyDisplayUnit(unit);
            RemoveUiDisplayUnit(unit);
        }

        public void UnitAdded(DomeUnitCore unit, DomeSceneCore unitManager)
        {
            // Works only once a viewer exists. Units without a position, skill display actors, the
            // local player and the local player's pet are skipped.
            if (viewerTrans == null || unit == null || unit.Position == null || unit.isShowSkillActor)
            {
                return;
            }

            if (unit.iRealId == DomeSceneCore.Instance.LocalPlayerId)
            {
                return;
            }
            if (unit.uType == EUnitType.EPet && unit.iMasterRefId == DomeSceneCore.Instance.LocalPlayerId)
            {
                return;
            }

            // Classifies the unit by its current distance instead of waiting for a checker event.
            // Example: a player at (3, 10, 4) with the viewer at the origin is 5 away on the
            // ground plane, so a body range of 10 shows it.
            var pos = unit.Position.CurrPosition;

            if (IsInDisplayRange(pos, fUiDisplayRange))
            {
                AddUiDisplayUnit(unit);
            }
            else
            {
                RemoveUiDisplayUnit(unit);
            }

            if (unit.uType == EUnitType.EPlayer || unit.uType == EUnitType.EPet)
            {
                if (IsInDisplayRange(pos, fPlayerBodyDisplayRange))
                {
                    AddBodyDisplayUnit(unit);
                }
                else
                {
                    RemoveBodyDisplayUnit(unit);
                }
            }
            else
            {
                if (IsInDisplayRange(pos, fOtherBodyDisplayRange))
                {
                    AddBodyDisplayUnit(unit);
                }
                else
                {
                    RemoveBodyDisplayUnit(unit);
                }
            }

            // A unit that appears beyond DEL_UNIT_DIS (35) on the ground plane may be removed
            // straight away.
            if (!IsInDisplayRange(pos, fUnitLeaveDisplayRange))
            {
                UnitOutLeaveRange(unit);
                return;
            }
        }

        private bool IsInDisplayRange(Vector3 start, float range)
        {
            // A range of 0 is never satisfied, even by a unit standing exactly at the viewer. This
            // is how a zero range turns a feature off.
            if (range == 0)
            {
                return false;
            }

            // Height is dropped, so only ground distance counts. The comparison uses squares, so
            // range 10 means a squared length of at most 100.
            Vector3 len = start - viewerTrans.position;
            len.y = 0;
            if (len.sqrMagnitude <= range * range)
            {
                return true;
            }

            return false;
        }

        private Vector3 to_set_pos = new Vector3();
        public void Updated(DomeSceneCore scene)
        {
            if (trans == null || viewerTrans == null)
            {
                return;
            }
            // Each update moves the checker root to the viewer, raised by fViewHeight, so the
            // triggers follow the viewer.
            to_set_pos = viewerTrans.position;
            to_set_pos.y += fViewHeight;

            trans.position = to_set_pos;
        }
    }
}
