/*
 * Runs one scene as a component manager: it registers units under three lookups, turns queued
 * server frame syncs and local input into unit actions, and retires removed units. FixedUpdate
 * drives each tick in a fixed order and feeds every role's queued syncs through
 * HandleRoleFrameSync. That method merges moves and attacks, and HandleRoleMoveAndAttackSync and
 * HandleFrameSync then apply them to the units. Removal is deferred: RemoveUnit queues ids, and
 * FixedUpdate later unlinks each unit and then deletes it after a death-effect delay. The
 * instance, the local player id and unit, the scene events and the fight, effect, bullet and
 * behavior-tree managers are static and shared across instances, and each new scene rebinds the
 * fight callbacks to itself.
 */
using UnityEngine;
using System.Collections.Generic;

using System;





namespace ComponentEngine
{
    //剧情场景
    public class DomeSceneCore : DomeComponentManager
    {
        public const float DEL_ROLE_DIS = 35f;
        const float DIS_TO_JUMP =10f;
        //角色死亡播放特效多久
        const float DIE_TO_DESTROY = 1.9f;
        public static float UI_BOSS_DIS = 15f;
        #region 属性

        /// <summary>
        /// Most recently constructed scene; each constructor call overwrites it, and Instance
        /// returns it.
        /// </summary>
        static DomeSceneCore instance ;
        /// <summary>
        /// Static, so the IsLocalFuben property reads and writes one value shared by every
        /// instance; each constructor call resets it from its argument.
        /// </summary>
        static bool isLocalFuben = false;

        /// <summary>
        /// Units waiting for final deletion, mapped to the time stamp FixedUpdate measures
        /// DIE_TO_DESTROY against; RemoveUnit fills it.
        /// </summary>
        Dictionary<DomeUnitCore, float> unitToDel;
        /// <summary>
        /// Scratch list for FixedUpdate: units due for deletion are gathered here first, because
        /// unitToDel cannot be changed while it is being enumerated.
        /// </summary>
        List<DomeUnitCore> toDel ;
        /// <summary>
        /// Real ids queued by RemoveUnit(int) and RemoveUnitByKeyId; FixedUpdate drains it after
        /// the frame syncs and the fixed-update listeners have run.
        /// </summary>
        List<int> toRemove ;

        /// <summary>
        /// Listener lists for scene callbacks; each is fetched again from DomeComponentMeta right
        /// before it is used, so the copies made in the constructor only serve until then.
        /// </summary>
        List<DomeComponent> sceneUpdateEvents;
        List<DomeComponent> sceneFixedUpdateEvents;
        List<DomeComponent> sceneRenderUIEvents;

        public long uRefid;
        public uint uUnitRefidIncr;

        public int iBaseId;
        /// <summary>
        /// Together with iCreateServerFrameNumber, the anchor that ModifySelfFrameNumber counts the
        /// local frame clock from.
        /// </summary>
        public long fCreateTime;
        public int iCreateServerFrameNumber;
        /// <summary>
        /// Highest begin frame seen on any unit's frame sync, including syncs not yet due;
        /// HandleRoleFrameSync raises it and never lowers it.
        /// </summary>
        public int iCurrServerFrameNumber;
        /// <summary>
        /// Local frame clock: sync begin frames are compared with it to decide what is due, and
        /// inputs, forks and rebased actions are stamped with it.
        /// </summary>
        public int iCurrSelfFrameNumber;
        public Colobj localcastColobj;
        public float fUpdateTime;

        public int iStartPartition;
        public int iEndPartition;

        public int iCurrBornPosIndex;
        public int iCurrPartition;
        /// <summary>
        /// These managers are shared by every scene instance and created once in the static
        /// constructor; FreeData clears their contents but keeps the objects.
        /// </summary>
        public static FightManager fightManager;
        public static VisualManager effectManager;
        public static BulletManager bulletManager;
        public static BehaviorTreeManager behaviorTreeManager;
 
        public string strName;
 
        public int iReliveCount;
        public int iReliveConsume;
 
        /// <summary>
        /// Static, so the local player's id and unit outlive a scene instance until the constructor
        /// resets the id or FreeData drops the unit.
        /// </summary>
        static int iLocalPlayerRefId = 0;
        static DomeUnitCore localPlayerUnit;
        GameObject localPlayerAvatar;

        /// <summary>
        /// Every registered unit keyed by iRealId; this is the main registry that the other two
        /// maps follow.
        /// </summary>
        Dictionary<int, DomeComponentManager> hadUnits;
        /// <summary>
        /// Reverse lookup from a unit's BaseGameObject, kept in step with hadUnits by AddUnit and
        /// RemoveUnitLink.
        /// </summary>
        Dictionary<GameObject, DomeComponentManager> gameObjectUnits;
        /// <summary>
        /// Maps a player's iBaseId to its iRealId; only players with a positive iBaseId are
        /// entered.
        /// </summary>
        Dictionary<int, int> keyIdUnits;
        List<DomeComponent> unitRemovedEvent;
        List<DomeComponent> unitAddedEvent;

        public bool IsShowWarnEffect = true;
        /// <summary>
        /// Health fraction below which ModifyLocalPlayerHp turns on the screen flash; with 0.2, 199
        /// of 1000 hp is below it and 200 of 1000 is not.
        /// </summary>
        public float fCloseToDeathRatio = 0.2f;
 
        public bool IsLocalFuben
        {
            get
            {
                return DomeSceneCore.isLocalFuben;
            }
            set
            {
                DomeSceneCore.isLocalFuben = value;
            }
        }

        /// <summary>
        /// 改变线路前的释放
        /// </summary>
        public void ChangeLine()
        {
            allFramEvents.Clear();

            toDel.Clear();
            toRemove.Clear();
            toRemoveFrameEvent.Clear();
            moveManager.FreeData(true);
            eventSycns.Clear();
            // Turns off the low-health flash that DrawUI draws.
            isCloseToDeath = false;
            // Every unit except the local player goes through RemoveUnit, which hides it and adds
            // it to unitToDel. The whole map, local player included, is then cleared, so the local
            // player has to be registered again with AddUnit before it can be found by id.
            if(this.hadUnits.Count>0)
            {
                foreach(KeyValuePair<int,DomeComponentManager> var in hadUnits)
                {
                    if (var.Key == LocalPlayerId)
                        continue;
                    RemoveUnit(var.Value,false);
                }
                hadUnits.Clear();
                keyIdUnits.Clear();
                gameObjectUnits.Clear();
            }
            // Deletes the pending units at once, including those just scheduled above, so a line
            // change skips the death-effect delay that FixedUpdate would apply.
            if (this.unitToDel.Count > 0)
            {
                foreach(KeyValuePair<DomeUnitCore,float> var in unitToDel)
                {
                    var.Key.Del();
                }
                unitToDel.Clear();
            }
            unitDisplayManager.Clear();
        }
        /// <summary>
        /// 释放场景中的数据
        /// </summary>
        public void FreeData()
        {
            allFramEvents.Clear();
            // Each component is deactivated before it is removed by its type.
            List<DomeComponent> comps = this.GetAllComponents();
            foreach (DomeComponent comp in comps)
            {
                comp.Deactivated();
                RemoveComponent(comp.GetType());
            }

            // The managers are static, so clearing them here also affects any other scene
            // instance.
            fightManager.Actors.Clear();

            bulletManager.Free();
            effectManager.Free();

            if (sceneUpdateEvents != null)
                sceneUpdateEvents.Clear();
            if (sceneFixedUpdateEvents != null)
                sceneFixedUpdateEvents.Clear();
            if (sceneRenderUIEvents != null)
                sceneRenderUIEvents.Clear();

            foreach(DomeUnitCore unit in this.hadUnits.Values)
            {
                unit.Del();
            } 
            foreach (DomeUnitCore unit in this.unitToDel.Keys)
            {
                unit.Del();
            }
            // sceneEventState is static; deleting its events here empties the map for every
            // instance.
            foreach (EventCore eventState in sceneEventState.Values)
            {
                eventState.Del();
            }
            sceneEventState.Clear();
            unitToDel.Clear();
            hadUnits.Clear();
            keyIdUnits.Clear();
            gameObjectUnits.Clear();
            // Resetting the static unit keeps LocalPlayerUnit from returning a unit that was just
            // deleted.
            DomeSceneCore.localPlayerUnit = null;
            nearestBoss = null;

        }


        /// <summary>
        /// The static fightManager callbacks are rebound to this instance, so the last scene
        /// constructed receives all fight callbacks. The static flag and local player id are reset,
        /// and instance is set to this scene.
        /// </summary>
        public DomeSceneCore(bool localFuben=false) : base()
        {
            isLocalFuben = localFuben;
            unitToDel = new Dictionary<DomeUnitCore, float>();
            toDel = new List<DomeUnitCore>();
            toRemove = new List<int>();

            sceneUpdateEvents =DomeComponentMeta.GetListenComponent(typeof(DomeSceneUpdateEvent));
            sceneFixedUpdateEvents = DomeComponentMeta.GetListenComponent(typeof(DomeSceneFixedUpdateEvent));
            sceneRenderUIEvents = DomeComponentMeta.GetListenComponent(typeof(DomeSceneRenderUIEvent));
            this.allFramEvents = new Dictionary<int, List<FrameSync>>();
            toRemoveFrameEvent = new List<int>();
            fightManager.OnPlayAction = PlayActionDelgate;
            fightManager.OnPlayHit = this.PlayHitDelegate;
            fightManager.OnPlaySkill = this.PlaySkillDelegate;
            fightManager.OnEmitBullet = this.EmitBulletDelegate;
            fightManager.OnShiftEnd = this.ShiftEndDelegate;
            // With the id reset to 0, AddUnit treats a unit whose iRealId is 0 as the local player
            // until LocalPlayerId is set.
            iLocalPlayerRefId = 0;
            combatManager = AddComponent<CombatManagerComponent>();
            moveManager = AddComponent<MoveManagerComponent>();
            inputCacheManager = AddComponent<InputCacheComponent>();
            unitDisplayManager = AddComponent<UnitDisplayManagerComponent>();
            DomeSceneCore.instance = this;
            hadUnits = new Dictionary<int, DomeComponentManager>();
            keyIdUnits = new Dictionary<int, int>();
            gameObjectUnits = new Dictionary<GameObject, DomeComponentManager>();
            sceneWallData = new Dictionary<int, SceneWall>();
            eventSycns = new Dictionary<int, List<EventSync>>();
            sceneEventState = new Dictionary<int, EventCore>();
        }



        /// <summary>
        /// Runs once before the class is first used; the managers and the death-warning texture it
        /// creates are shared by all instances.
        /// </summary>
        static DomeSceneCore()
        {

            DomeSceneCore.fightManager = new FightManager();
            DomeSceneCore.effectManager = new VisualManager();
            DomeSceneCore.bulletManager = new BulletManager();
            DomeSceneCore.behaviorTreeManager = new BehaviorTreeManager(Config.EXTERNAL_RES);
            deathWarning = Resource.LoadUI("ui_fuben_jiaobao", typeof(Texture2D));
        }

        public static DomeSceneCore Instance
        {
            get
            {
                return instance;
            }
        }


        /// <summary>
        /// 客户端帧变化时，当前服务器端的帧数
        /// </summary>
        /// <param name="currTime"></param>
        public void ModifySelfFrameNumber(long currTime)
        {
            // The cast applies to the difference, and integer division by 100 then gives whole
            // frames, clamped at 0 so a time earlier than fCreateTime cannot go below the creation
            // frame. Example: fCreateTime 5000, currTime 5350 and iCreateServerFrameNumber 40 give
            // 350 / 100 = 3, so frame 43; currTime 4900 gives -1, clamped to 0, so frame 40.
            this.iCurrSelfFrameNumber = Mathf.Max(0,(int)(currTime - fCreateTime) / 100) + iCreateServerFrameNumber;
        }

        public int LocalPlayerId
        {
            get
            {

                return iLocalPlayerRefId;
            }
            set
            {
                // Also rewrites the current local unit's iRealId; the key that unit was stored
                // under in hadUnits stays as it was added.
                iLocalPlayerRefId = value;
                if (localPlayerUnit != null)
                    localPlayerUnit.iRealId = value;
            }
        }

        public DomeUnitCore LocalPlayerUnit
        {
            get
            {
                return localPlayerUnit;
            }
        }

        public Transform LocalPlayerTrans
        {
            get
            {
                // Null whenever no local unit is registered, even if an avatar has been set.
                if(localPlayerUnit==null)
                {
                    return null;
                }
                if(localPlayerAvatar!=null)
                {
                    return localPlayerAvatar.transform;
                }
                return localPlayerUnit.Transform;
            }
        }
        public bool GamePause
        { set; get; }

        public void SetLocalPlayerAvatar(GameObject avatar)
        {
            // Runs only when the avatar changes, and LocalPlayerUnit must already be set, because
            // its Transform is read first. Each living unit that has a Position then refreshes its
            // reference to the local player's transform. The display manager is pointed at the
            // avatar's transform, or at the unit's own transform when avatar is null.
            if(localPlayerAvatar!=avatar)
            {
                Transform lca_trans = LocalPlayerUnit.Transform;
                if (avatar!=null) lca_trans = avatar.transform;
                localPlayerAvatar = avatar;
                foreach (DomeComponentManager var in this.hadUnits.Values)
                {
                    if (var==null||var.Position == null)
                        continue;
                    if (var is DomeUnitCore && ((DomeUnitCore)var).IsDead )
                        continue;
                    var.Position.SetLocalPlayerTrans();
                }
                unitDisplayManager.SetViewer(LocalPlayerTrans);
            }
        }

        DomeUnitCore nearestBoss;
        /// <summary>
        /// A dead boss is reported as null, but it stays in the field until ModifyNearestBoss or
        /// FreeData clears it.
        /// </summary>
        public DomeUnitCore NearestBoss
        {
            get
            {
                if (nearestBoss != null && !nearestBoss.IsDead)
                    return nearestBoss;
                return null;
            }
        }

        /// <summary>
        /// Only monsters count. Leaving clears the boss only if it is the current one, and then
        /// reports (unit, false). Entering needs an iSmallType of at least 3, and the newcomer
        /// replaces the current boss unless it is farther from the local player; an equal distance
        /// also replaces it. Example: with the current boss at squared distance 49, a new one at 36
        /// takes over and (unit, true) is reported, while one at 64 is ignored with no report.
        /// </summary>
        public void ModifyNearestBoss(DomeUnitCore unit, bool isOut)
        {
            if (unit.uType != EUnitType.EMonster)
                return;
            if (isOut)
            {
                if (nearestBoss == unit)
                {
                    nearestBoss = null;
                    if (enterBossAreaDelegate != null)
                        enterBossAreaDelegate(unit,false);
                }
            }
            else
            {
                if (unit.iSmallType < 3)
                    return;
                if (unit == nearestBoss)
                    return;
                if(nearestBoss==null)
                {
                    nearestBoss = unit;
                }else
                {
                    if (unit.SqrDisWithLocalPlayer > nearestBoss.SqrDisWithLocalPlayer)
                        return;
                    nearestBoss = unit;
                }
                if (enterBossAreaDelegate != null)
                    enterBossAreaDelegate(unit, true);
            }
        }


        /// <summary>
        /// 修改载骑状态
        /// </summary>
        /// <param name="keyId"></param>
        /// <param name="speed"></param>
        /// <param name="model"></param>
        /// <param name="skinTex"></param>
        /// <returns></returns>
        public bool ModifyMountStatus(int keyId,float speed,GameObject model,string skinTex)
        {
            // The id is looked up in the real-id map through GetUnitByRefid, not through
            // keyIdUnits; the method returns false when no unit has that id.
            DomeUnitCore unit = GetUnitByRefid(keyId);
            if(unit!=null)
            {
                unit.SetMountStatus(model,speed,skinTex);
                return true;
            }
            return false;
        }


        public void Fork(DomeTinyBacon bacon)
        {

        }

        // Forks by id: the frame each is due and its bacon; FixedUpdate bakes the due ones.
        Dictionary<int, KeyValuePair<long, DomeTinyBacon>> forks = new Dictionary<int, KeyValuePair<long, DomeTinyBacon>>();
        int iForkIncr;

        /// <summary>
        /// Ids come from a counter that starts at 1 and only grows, so a returned id stays unique
        /// for RemoveFork. Example: with the local frame at 120 and forward 5, the fork is due at
        /// frame 125 and is baked by the first FixedUpdate whose local frame is 125 or more.
        /// </summary>
        public int ForkAfter(uint forward, DomeTinyBacon bacon)
        {
            forks.Add(++iForkIncr, new KeyValuePair<long, DomeTinyBacon>((long)iCurrSelfFrameNumber + forward, bacon));
            return iForkIncr;
        }

        public void RemoveFork(int forkId)
        {
            forks.Remove(forkId);
        }

        void BakeForks()
        {
            // Iterates a copy so that Baked may add or remove forks. The Remove check skips any
            // fork that another bake has already removed in this pass, so each fork is baked at
            // most once.
            foreach (KeyValuePair<int, KeyValuePair<long, DomeTinyBacon>> fork in new List<KeyValuePair<int, KeyValuePair<long, DomeTinyBacon>>>(forks))
            {
                if (fork.Value.Key <= iCurrSelfFrameNumber && forks.Remove(fork.Key))
                    fork.Value.Value.Baked(this, 0);
            }
        }
        #endregion




        #region 角色操作方法
        public bool HadExistKeyId(int keyId)
        {
            return keyIdUnits.ContainsKey(keyId);
        }

        public bool HadExistRealId(int realId)
        {
            return hadUnits.ContainsKey(realId);
        }
        public int GetUnitCount()
        {
            return hadUnits.Count;
        }
        public int GetKeyedCount()
        {
            return keyIdUnits.Count;
        }
        
        /// <summary>
        /// 添加场景角色
        /// </summary>
        /// <param name="unit"></param>
        public void AddUnit(DomeUnitCore unit)
        {
            // A second unit whose iRealId is already present is ignored. gameObjectUnits uses Add,
            // which throws if the same BaseGameObject is already registered under another id.
            if (unit == null)
                return;
            if (hadUnits.ContainsKey(unit.iRealId))
                return;
            hadUnits.Add(unit.iRealId, unit);
            gameObjectUnits.Add(unit.BaseGameObject, unit);
            // Only players get a key-id entry, and a later player with the same positive iBaseId
            // overwrites the earlier mapping.
            if (unit.uType == EUnitType.EPlayer)
            {
                    int keyIdx = unit.iBaseId;
                    if (keyIdx > 0)
                    {
                        if (keyIdUnits.ContainsKey(keyIdx))
                        {
                            keyIdUnits[keyIdx] = unit.iRealId;
                        }
                        else
                        {
                            keyIdUnits.Add(keyIdx, unit.iRealId);
                        }
                    }
            }
            // This picks up the local unit when LocalPlayerId was set before the unit arrived.
            if (unit.iRealId == iLocalPlayerRefId)
                localPlayerUnit = unit;
            // The listener list is fetched fresh on every add, and each listener receives the unit
            // and this scene.
            unitAddedEvent = DomeComponentMeta.GetListenComponent(typeof(DomeSceneUnitAddedEvent));
            if (unitAddedEvent == null)
                return;
            foreach (DomeComponent comp in unitAddedEvent)
            {
                ((DomeSceneUnitAddedEvent)comp).UnitAdded(unit, this);
            }

        }

        /// <summary>
        /// 删除场景角色
        /// </summary>
        /// <param name="unit"></param>
        public void RemoveUnit(int realid)
        {
            // Removal is deferred: the id is queued once, and FixedUpdate removes the unit after
            // that tick's frame syncs, so lookups by id keep working until then.
            if (!hadUnits.ContainsKey(realid))
                return;
            if (!toRemove.Contains(realid))
                toRemove.Add(realid);
        }

        /// <summary>
        /// 删除场景角色(立即删除，不建议使用)
        /// </summary>
        /// <param name="unit"></param>
        public void RemoveUnitImmediate(int realid)
        {
            // Unlike RemoveUnit, this takes the unit out of every lookup map now. Its deletion
            // stamp is stored as 0, so the next FixedUpdate deletes it once game time is past
            // DIE_TO_DESTROY seconds.
            if (!hadUnits.ContainsKey(realid))
                return;
            RemoveUnit(hadUnits[realid],true);
            RemoveUnitLink(hadUnits[realid]);
        }


        /// <summary>
        /// 删除场景角色
        /// </summary>
        /// <param name="unit"></param>
        public void RemoveUnitByKeyId(int keyId)
        {
            // Resolves the key id to a real id and then takes the deferred removal path.
            if (!keyIdUnits.ContainsKey(keyId))
                return;
            RemoveUnit(keyIdUnits[keyId]);
        }
        /// <summary>
        /// Only DomeUnitCore units are handled. The unit is hidden and marked dead at once, but it
        /// stays in hadUnits and the other lookup maps; callers follow with RemoveUnitLink, except
        /// ChangeLine, which clears the maps itself.
        /// </summary>
        void RemoveUnit(DomeComponentManager unit,bool immediate=false)
        {
            if (unit == null)
                return;
            DomeUnitCore unitCore = unit as DomeUnitCore;
            if (unitCore == null)
                return;

            unitCore.BaseGameObject.SetActive(false);
            if (unitCore.Draw!=null)
                unitCore.Draw.IsDeath = true;
            // Repeat calls do not reset the timer, and unitRemoveDelegate fires only on the first
            // call for a unit.
            if (!unitToDel.ContainsKey(unitCore))
            {
                // Immediate removal stores 0. Otherwise, in an EScene scene the stamp is backdated
                // by DIE_TO_DESTROY, so the next FixedUpdate deletes the unit at once; in other
                // scene types it is the current time, which leaves 1.9 seconds for the death
                // effect. Example: a unit removed at Time.time 10.0 outside EScene is stored as
                // 10.0 and deleted once Time.time reaches about 11.9.
                unitToDel.Add(unitCore, immediate?0:(Time.time + (eSceneType == ESceneType.EScene?-DIE_TO_DESTROY:0)));
                if (unitRemoveDelegate != null)
                    unitRemoveDelegate(unitCore.iRealId);
            }


            // Unlike unitRemoveDelegate, these listeners run on every call for the unit, including
            // repeats.
            unitRemovedEvent = DomeComponentMeta.GetListenComponent(typeof(DomeSceneUnitRemovedEvent));
            if (unitRemovedEvent != null && unitRemovedEvent.Count > 0)
            {
                foreach (DomeComponent comp in unitRemovedEvent)
                {
                    ((DomeSceneUnitRemovedEvent)comp).UnitRemoved(unitCore, this);
                }
            }
            fightManager.Actors.Remove(unitCore);
            // Clears the nearest boss if this unit held that slot.
            ModifyNearestBoss(unitCore,true);


        }
        #endregion



        #region 操作集合



        /// <summary>
        /// 删除关联
        /// </summary>
        /// <param name="unit"></param>
        void RemoveUnitLink(DomeComponentManager unit)
        {
            // The cast assumes a DomeUnitCore. Only the first key-id entry that points at this
            // real id is removed, and the loop stops right after Remove, so the dictionary is not
            // enumerated after it has changed.
            hadUnits.Remove(unit.iRealId);
            gameObjectUnits.Remove(((DomeUnitCore)unit).BaseGameObject);
            foreach (KeyValuePair<int, int> kvp in keyIdUnits)
            {
                if (kvp.Value == unit.iRealId)
                {
                    keyIdUnits.Remove(kvp.Key);
                    break;
                }
            }
        }

        /// <summary>
        /// 一个追加的信息
        /// </summary>
        /// <param name="msg"></param>
        public void AppendMessage(float recvTime, object msg)
        {
        }



        /// <summary>
        /// Syncs are grouped by iRole in arrival order; HandleRoleFrameSync merges them in that
        /// order, and role -1 collects the scene-wide syncs.
        /// </summary>
        public void AppendFrameAction(List<FrameSync> actions)
        {
            foreach (FrameSync frameSync in actions)
            {
                if (!this.allFramEvents.ContainsKey(frameSync.iRole))
                {
                    this.allFramEvents.Add(frameSync.iRole, new List<FrameSync>());
                }
                this.allFramEvents[frameSync.iRole].Add(frameSync);
            }
        }


        /// <summary>
        /// 同步当前帧数的角色列表
        /// </summary>
        /// <param name="unitList"></param>
        private void FrameUpdateResUnitsSync(List<int> list)
        {
            // The list is treated as the full set of unit ids that should exist. A null or empty
            // list does nothing, so it can never clear the scene.
            if (list == null || list.Count == 0) return;
            
            foreach (int refid in list)
            {
                // Ids the list names but this scene lacks are reported, with one call per id.
                if (!hadUnits.ContainsKey(refid) && notFoundRoleDelegate != null)
                {
                    notFoundRoleDelegate(refid);
                }
            }
            List<int> dellist = new List<int>();
            foreach (KeyValuePair<int, DomeComponentManager> kvp in hadUnits)
            {
                if (!list.Contains(kvp.Key))
                {
                    // The local player is never removed by this pass, even when the list leaves it
                    // out.
                    if(kvp.Key==iLocalPlayerRefId)
                        continue;
                    dellist.Add(kvp.Key); 
                }
            }
            for (int i = 0; i < dellist.Count; i++)
            {
                // Negative ids are never removed here.
                if (dellist[i]< 0)continue;
                // Removal is immediate, so these units leave the lookup maps at once instead of
                // waiting for the deferred queue.
                this.RemoveUnitImmediate(dellist[i]);
            }
            // Clearing list empties the unitList of the FrameRoleSync that supplied it.
            dellist.Clear(); list.Clear(); dellist = null;
        }



        public DomeUnitCore GetUnitByRefid(int refid)
        {
            if (hadUnits.ContainsKey(refid))
                return hadUnits[refid] as DomeUnitCore;
            return null;
        }

        public DomeUnitCore GetUnitByGameObject(GameObject model)
        {
            if (gameObjectUnits.ContainsKey(model))
                return gameObjectUnits[model] as DomeUnitCore;
            return null;
        }

        public DomeUnitCore GetUnitByKeyid(int keyId)
        {
            if (keyIdUnits.ContainsKey(keyId))
            {
                int refid = keyIdUnits[keyId];
                return GetUnitByRefid(refid);
            }
            return null;
        }

        /// <summary>
        /// Returns the first monster whose iBaseId equals templete and whose iIndexid equals index;
        /// if several match, dictionary order decides which one is returned.
        /// </summary>
        public DomeUnitCore FindMonster(int templete, int index)
        {
            DomeUnitCore target = null;
            foreach (KeyValuePair<int, DomeComponentManager> pair in hadUnits)
            {
                if (pair.Value is DomeUnitCore)
                {
                    if (pair.Value.uType == EUnitType.EMonster)
                    {
                        target = pair.Value as DomeUnitCore;
                        if (target.iBaseId == templete)
                        {
                            if (target.iIndexid == index)
                                return target;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the live value view of the registry: it reflects later adds and removes, and
        /// enumerating it while units are added or unlinked throws.
        /// </summary>
        public Dictionary<int, DomeComponentManager>.ValueCollection GetAllUnits()
        {
            return hadUnits.Values;
        }

        public List<DomeUnitCore> GetAllUnitsList()
        {
            List<DomeUnitCore> all = new List<DomeUnitCore>();
            foreach (KeyValuePair<int, DomeComponentManager> pair in this.hadUnits)
            {
                if (pair.Value is DomeUnitCore)
                {
                    all.Add(pair.Value as DomeUnitCore);
                }
            }
            return all;
        }

        public List<DomeComponentManager> GetAllUnits(EUnitType type)
        {
            List<DomeComponentManager> all = new List<DomeComponentManager>();
            foreach (KeyValuePair<int, DomeComponentManager> pair in this.hadUnits)
            {
                if (pair.Value.uType == type)
                {
                    all.Add(pair.Value);
                }
            }
            return all;
        }

        /// <summary>
        /// Entries that are not DomeUnitCore reach match as null, so the predicate must accept
        /// null.
        /// </summary>
        public List<DomeUnitCore> GetUnits(Predicate<DomeUnitCore> match)
        {
            List<DomeUnitCore> all = new List<DomeUnitCore>();
            foreach (DomeComponentManager unit in this.hadUnits.Values)
            {
                if (match(unit as DomeUnitCore))
                    all.Add(unit as DomeUnitCore);
            }
            return all;
        }

        /// <summary>
        /// Considers events that are not deleted, have born monsters and have a transform, and
        /// picks the one with the smallest iEventId; curr_pos plays no part in the choice.
        /// target_pos is written only when some event qualifies, and the return value says whether
        /// one did.
        /// </summary>
        public bool GetNearestEventPos(Vector3 curr_pos,ref Vector3 target_pos)
        {
            if (sceneEventState.Count > 0)
            {
                int event_id = int.MaxValue;
                bool result = false;
                foreach (KeyValuePair<int, EventCore> var in    sceneEventState   )
                {
                    if (var.Value.iState == EEventStatus.EDel)
                        continue;
                        if (!var.Value.isBornMonster || var.Value.Transform == null)
                        continue;
                    if(event_id>var.Value.iEventId)
                    {
                        result = true;
                        event_id = var.Value.iEventId;
                        target_pos = var.Value.currPosition;
                    }
                }
                return result;
            }
            return false;
        }
        #endregion




        #region 帧循环
        public void UpdateAwake()
        {
        }

        
        /// <summary>
        /// One tick runs in a fixed order: due forks, the pending local input, each role's queued
        /// frame syncs, the scene fixed-update listeners, deferred unit removals, timed deletions,
        /// and last the scene events that are due. Removals come after the syncs, so a unit queued
        /// for removal still receives this tick's actions.
        /// </summary>
        public void FixedUpdate()
        {
            BakeForks();
            HandleCurrInput();
            // Role entries are not removed while Keys is enumerated; emptied roles go to
            // toRemoveFrameEvent and are dropped after the loop.
            foreach (int role_id in allFramEvents.Keys)
            {
                // toRemoveFrame is shared scratch, so it is cleared before each role.
                toRemoveFrame.Clear();
                try
                {
                    HandleRoleFrameSync(role_id, allFramEvents[role_id], ref toRemoveFrame);
                }
                catch (Exception ex)
                {
                    // On an exception the role's whole queue is dropped, so a bad sync is not
                    // retried every tick. The role itself is removed on a later tick, once its
                    // empty list is seen.
                    allFramEvents[role_id].Clear();
                    Control.errorReporter.CaptureLog(ex.StackTrace);
                    Debuger.LogError(ex.ToString());
                    continue;
                }
                foreach (FrameSync var in toRemoveFrame)
                {
                    allFramEvents[role_id].Remove(var);
                }
                if (allFramEvents[role_id].Count <= 0)
                {
                    toRemoveFrameEvent.Add(role_id);
                }
            }
            foreach (int var in toRemoveFrameEvent)
            {
                allFramEvents.Remove(var);
            }
            toRemoveFrameEvent.Clear();
            // Fetched fresh each tick; the listeners run in whatever order DomeComponentMeta
            // returns them.
            sceneFixedUpdateEvents = DomeComponentMeta.GetListenComponent(typeof(DomeSceneFixedUpdateEvent));
            if (sceneFixedUpdateEvents.Count > 0)
            {
                foreach (DomeSceneFixedUpdateEvent comp in sceneFixedUpdateEvents)
                {
                    comp.FixedUpdated(this);
                }
            }

            if (this.toRemove.Count > 0)
            {
                for (int i = 0; i < toRemove.Count; i++)
                {
                    int var = toRemove[i];
                    if (!hadUnits.ContainsKey(var))
                        continue;
                    // RemoveUnit leaves the unit in hadUnits, so the second lookup, for
                    // RemoveUnitLink, still finds it.
                    RemoveUnit(hadUnits[var]);
                    RemoveUnitLink(hadUnits[var]);
                }
                toRemove.Clear();
            }
            if (unitToDel.Count > 0)
            {

                foreach(KeyValuePair<DomeUnitCore,float> var in unitToDel)
                {
                    // A stamp of -1 also counts as due. Example outside EScene: a unit stamped
                    // 10.0 is kept at Time.time 11.0 and deleted from about 11.9 on.
                    if (var.Value == -1 || (Time.time - var.Value >= DIE_TO_DESTROY))
                        this.toDel.Add(var.Key);
                }
                for (int i = 0; i < toDel.Count; i++)
                { 
                    unitToDel.Remove(toDel[i]);
                    // Del runs after the entry has left unitToDel, and the scratch slot is nulled
                    // before the list is cleared.
                    toDel[i].Del();
                    toDel[i] = null;
                }
                toDel.Clear();
            }
            UpdateEventSync();
        }


        //根据帧数来处理所有角色的一些状态变化
        private void HandleRoleFrameSync(int role_id, List<FrameSync> frameSyncs, ref List<FrameSync> toRemove)
        {
            // Role -1 carries scene-wide syncs. Every one of them is consumed whatever its frame,
            // only the FrameRoleSync with the highest begin frame is applied, and dungeon star
            // syncs are passed to eventTrigger with their index and state.
            if (role_id == -1)
            {
                //全局性同步数据
                uint identity_sync = 0;
                FrameRoleSync frame_role_sync = null;
                foreach (FrameSync var in frameSyncs)
                {
                    toRemove.Add(var);
                    if (var is FrameRoleSync)
                    {
                        // identity_sync starts at 0 and must be exceeded, so a role sync with
                        // begin frame 0 is never chosen. Example: role syncs at frames 30 and 34
                        // in one batch apply only the one at 34.
                        if (identity_sync < var.iBeginFrameo)
                        {
                            identity_sync = var.iBeginFrameo;
                            frame_role_sync = var as FrameRoleSync;
                        }
                        continue;
                    }

                    if (var is FrameUpdateDungeonStarSync)
                    {
                        FrameUpdateDungeonStarSync condition = (FrameUpdateDungeonStarSync)var;
                        if (eventTrigger != null)
                            eventTrigger(EEventType.EFubenConditionSync, new object[] { condition.iIndex, condition.state });
                    }
                }
                if (frame_role_sync != null)
                {
                    HandleFrameSync(null, frame_role_sync);
                }
                return;
            }
            // When the unit is missing, its whole queue is dropped and the id is reported, once
            // for each tick in which syncs arrive for it.
            DomeUnitCore unitCore = this.GetUnitByRefid(role_id);
            if (unitCore == null)
            {
                //角色不存在
                toRemoveFrameEvent.Add(role_id);
                if (notFoundRoleDelegate != null)
                    notFoundRoleDelegate(role_id);
                return;
            }
            uint identity = (uint)iCurrSelfFrameNumber;
            Vector3 lastMoveGoal = Vector3.zero;
            FrameAttackSync last_attack = null;
            FrameTravelSync last_move = null;
            foreach (FrameSync var in frameSyncs)
            {
                // Only syncs due by the local frame are handled and consumed. Later ones stay
                // queued, though they still raise iCurrServerFrameNumber below.
                if (var.iBeginFrameo <= this.iCurrSelfFrameNumber)
                {
                    switch (var.actionType)
                    {
                        case EFrameSyncType.EAttack:
                            {
                                // Attacks collapse to the latest one: when a newer attack arrives,
                                // the held one goes to AddAttackCache. An attack whose begin frame
                                // is not later than the held one's is consumed without being used.
                                if (last_attack == null)
                                {
                                    last_attack = var as FrameAttackSync;
                                    break;
                                }
                                if (last_attack.iBeginFrameo < var.iBeginFrameo)
                                {
                                    unitCore.AddAttackCache(last_attack);
                                    last_attack = var as FrameAttackSync;
                                    break;
                                }
                            } break;
                        case EFrameSyncType.EMove:
                            {
                                FrameMoveSync move = (FrameMoveSync)var;
                                // ETell moves are consumed here with no effect.
                                if (move.iType == EMoveType.ETell)
                                {
                                    break;
                                }
                                if (last_move == null)
                                {
                                    // Jumps are applied at once. A jump that follows a held move
                                    // also discards that move, and merging starts over.
                                    if (move.iType == EMoveType.EJump)
                                    {
                                        this.HandleFrameSync(unitCore, move);
                                        break;
                                    }
                                    // A walk-type move becomes a one-frame travel from startPos to
                                    // goalPos. A later move extends it: the end frame is set one
                                    // past the newer move's begin frame, positions and facing come
                                    // from the newer move, and the begin frame and speed stay from
                                    // the first. Example: moves at frames 10 and 12 yield a travel
                                    // that begins at 10, ends at 13 and aims at the frame-12 goal.
                                    last_move = new FrameTravelSync(move.iRole, move.iBeginFrameo);
                                    last_move.iEndFameno = move.iBeginFrameo + 1;
                                    last_move.goalPos = move.goalPos;
                                    last_move.startPos = move.startPos;
                                    last_move.fSpeed = move.fSpeed;
                                    last_move.needToFace = true;
                                    last_move.faceDir = move.dir;
                                }
                                else if (last_move.iBeginFrameo < move.iBeginFrameo)
                                {
                                    if (move.iType == EMoveType.EJump)
                                    {
                                        this.HandleFrameSync(unitCore, move);
                                        last_move = null;
                                        break;
                                    }
                                    last_move.iEndFameno = move.iBeginFrameo + 1;
                                    last_move.goalPos = move.goalPos;
                                    last_move.startPos = move.startPos;
                                    last_move.needToFace = true;
                                    last_move.faceDir = move.dir;
                                    last_move.actionFlag = 1;
                                    last_move.fAnimationSpeed = 1;
                                }
                            } break;
                        case EFrameSyncType.ETravel:
                            {
                                if (last_move == null)
                                {
                                    // The first travel sync is held as it is and changed in place
                                    // by later ones; travel does not turn the unit to face a
                                    // direction.
                                    last_move = var as FrameTravelSync;
                                    last_move.needToFace = false;
                                }
                                else if (last_move.iBeginFrameo < var.iBeginFrameo)
                                {
                                    // A newer travel replaces the path, speed, animation speed and
                                    // action flag, and the first begin frame is kept.
                                    FrameTravelSync remove_replace = (FrameTravelSync)var;
                                    last_move.iEndFameno = remove_replace.iEndFameno;
                                    last_move.startPos = remove_replace.startPos;
                                    last_move.goalPos = remove_replace.goalPos;
                                    last_move.fSpeed = remove_replace.fSpeed;
                                    last_move.needToFace = false;
                                    last_move.fAnimationSpeed = remove_replace.fAnimationSpeed;
                                    last_move.actionFlag = remove_replace.actionFlag;
                                }
                            } break;
                        default:
                            {
                                // Every other sync type is applied immediately, in list order.
                                this.HandleFrameSync(unitCore, var);
                            } break;
                    }
                    toRemove.Add(var);
                }
                if (iCurrServerFrameNumber < var.iBeginFrameo)
                    iCurrServerFrameNumber = (int)var.iBeginFrameo;
            }
            // Called even when nothing is held, in which case HandleRoleMoveAndAttackSync does
            // nothing.
            HandleRoleMoveAndAttackSync(unitCore, last_move, last_attack);
        }



        /// <summary>
        /// Chooses which merged action the unit performs now. When there is both an attack and a
        /// move, the one that ends later wins. An attack that outlasts the move is played after
        /// snapping the unit to the move's goal, if it is 10 or more units away on the ground
        /// plane. Otherwise the attack is cached and the move is played.
        /// </summary>
        void HandleRoleMoveAndAttackSync(DomeUnitCore unitCore, FrameTravelSync last_move, FrameAttackSync last_attack)
        {
            bool use_move_sync = false;
            bool use_attack_sync = false;
            if (last_attack!=null)
            {
                // The attack's end frame is computed first, because both comparisons below use it.
                last_attack.ComputeEndFrameo();
                if (last_move!=null)
                {
                    if (last_attack.iEndFameno > last_move.iEndFameno)
                    {
                        Vector3 moveOffset = unitCore.Position.CurrPosition - last_move.goalPos;
                        moveOffset.y = 0;
                        if (moveOffset.sqrMagnitude >= 10 * 10)
                        {
                            Utils.GetTerrainPos(ref last_move.goalPos, unitCore.RealScale, EUnitType.EPlayer);
                            unitCore.SetPosition(last_move.goalPos, last_move.faceDir);
                        }
                        use_attack_sync = true;
                    }
                    else
                    {
                        unitCore.AddAttackCache(last_attack);
                        use_move_sync = true;
                    }
                }
                else
                {
                    use_attack_sync = true;
                }
            }
            else if (last_move!=null)
            {
                use_move_sync = true;
            }
            if (use_move_sync)
            {
                // The unit snaps to the start of the path only when it is more than 10 units off
                // horizontally, a squared distance above 100; smaller drifts are not corrected
                // here.
                Vector3 offset = last_move.startPos - unitCore.Position.CurrPosition;
                offset.y = 0;
                if (offset.sqrMagnitude > 10 * 10)
                {
                    Utils.GetTerrainPos(ref last_move.startPos,unitCore.RealScale, unitCore.uType);
                    unitCore.SetPosition(last_move.startPos, last_move.faceDir);
                }
                // The move always keeps at least one frame to run, which also keeps the speed
                // division below from using zero frames.
                if (last_move.iEndFameno <= iCurrSelfFrameNumber)
                    last_move.iEndFameno = (uint)(iCurrSelfFrameNumber + 1);
                offset = last_move.goalPos - unitCore.Position.CurrPosition;

                // A move that started more than 2 frames ago gets a new speed so that it still
                // ends on time: horizontal distance divided by remaining frames, at 0.1 per frame.
                // Example: a goal 6 units away, end frame 53 and local frame 50 give 6 / (3 * 0.1)
                // = 20.
                if ((iCurrSelfFrameNumber - (long)last_move.iBeginFrameo) > 2)
                {
                    offset.y = 0;
                    last_move.fSpeed = offset.magnitude / ((last_move.iEndFameno - iCurrSelfFrameNumber) * 0.1f);
                }
                // The begin frame is rebased to now, so the unit plays the move from the current
                // frame.
                last_move.iBeginFrameo = (uint)iCurrSelfFrameNumber;
                this.HandleFrameSync(unitCore, last_move);
            }else if(use_attack_sync)
            {
                // An attack that is still running is joined midway; one that is already over goes
                // to AddAttackCache.
                if (last_attack.iEndFameno > this.iCurrSelfFrameNumber)
                {
                    // A late attack gets a speed equal to its remaining length divided by its
                    // original length. Example: begin 40, end 60 and local frame 50 give 10 / 20 =
                    // 0.5.
                    if ((iCurrSelfFrameNumber - (long)last_attack.iBeginFrameo) > 2)
                    {
                        float use_time = last_attack.iEndFameno - iCurrSelfFrameNumber;
                        float ori_time = last_attack.iEndFameno - last_attack.iBeginFrameo;
                        last_attack.fSpeed = use_time / ori_time;
                    }
                    last_attack.iBeginFrameo = (uint)iCurrSelfFrameNumber;
                    this.HandleFrameSync(unitCore, last_attack);
                }else
                {
                    unitCore.AddAttackCache(last_attack);
                }
            }
        }

        /// <summary>
        /// Role syncs refresh the unit set and need no unit, which is why the role -1 path passes
        /// null. Every other action needs a non-null unit, which performs the action before any hit
        /// is fanned out to its targets.
        /// </summary>
        private void HandleFrameSync(DomeUnitCore unit, FrameSync action)
        {
            if (action.actionType == EFrameSyncType.ERoleSync)
            {
                this.FrameUpdateResUnitsSync((action as FrameRoleSync).unitList);
                
                return;
            }
            unit.DoAction(action,this);
            if (action.actionType == EFrameSyncType.EHit)
            {
                FrameHitSync unitHit = action as FrameHitSync;
                if (unitHit != null)
                {
                    // Each effect and damage entry becomes its own sync addressed to the receiving
                    // unit, stamped with the hit's begin frame and its caster; receivers missing
                    // from the scene are skipped.
                    foreach (FrameHitSync.HitEffect point in unitHit.effects)
                    {
                        FrameHitEffectSync effectHit = new FrameHitEffectSync(point.iRole, action.iBeginFrameo, point, unitHit.skill_hit);
                        effectHit.castUnit = unit; 
                        DomeUnitCore receiver = this.GetUnitByRefid(effectHit.iRole);
                        if (receiver != null)
                        {
                            receiver.DoAction(effectHit,this);
                        }
                    }
                    foreach (FrameHitSync.HitDamage point in unitHit.hurts.Values)
                    {
                        FrameHitDamageSync damageHit = new FrameHitDamageSync(point.iRole, action.iBeginFrameo, point, unitHit.skill_hit);
                        damageHit.castUnit = unit; 
                        DomeUnitCore receiver = this.GetUnitByRefid(damageHit.iRole);
                        if (receiver != null)
                        {
                             receiver.DoAction(damageHit,this);
                        }
                    }
                    if (unitHit.shifts!=null)
                    {
                        for(int i = 0; i < unitHit.shifts.Count; i++)
                        {
                            DomeUnitCore receiver = this.GetUnitByRefid(unitHit.shifts[i].iRole);
                            if(receiver!=null)
                            {
                                receiver.DoAction(unitHit.shifts[i],this);
                            }
                        }
                    }
                    // Dodging units only show a dodge prompt naming the caster; no action is run
                    // on them.
                    if(unitHit.dodges != null)
                    {
                        foreach(int role_id in unitHit.dodges)
                        {
                            DomeUnitCore receiver = this.GetUnitByRefid(role_id);
                            if (receiver != null)
                            {
                                receiver.Draw.AddPromptMsg(new CombatPromptMsg(unit, -1, dodge: true));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event syncs are keyed by frame. Every bucket at or before the local frame is applied in
        /// dictionary order, and the applied buckets are removed after enumeration ends.
        /// </summary>
        void UpdateEventSync()
        {
            if (eventSycns.Count <= 0)
                return;
            List<int> has_done = new List<int>();
            foreach (KeyValuePair<int, List<EventSync>> var in eventSycns)
            {
                if (var.Key <= this.iCurrSelfFrameNumber)
                {
                    foreach (EventSync sync in var.Value)
                    {
                        ModifySceneEvent(sync);
                    }
                    has_done.Add(var.Key);
                }
            }
            
            foreach (int var in has_done)
            {
                eventSycns.Remove(var);
            }
            has_done.Clear();
        }

        /// <summary>
        /// The first time an event id is seen, an EventCore is created for it. With no model name
        /// it gets an empty GameObject named after the event at its born position; otherwise the
        /// model is requested from AssetManager and attached later through SetSceneEventModel. The
        /// event's status is then updated on every sync.
        /// </summary>
        void ModifySceneEvent(EventSync sync)
        {
            if (sync == null)
                return;
            if (!sceneEventState.ContainsKey(sync.iEventId))
            {
                EventCore eventState = new EventCore(sync);
                sceneEventState.Add(sync.iEventId, eventState);
                // These four model values all take the placeholder path.
                if (sync.strModel == null || sync.strModel == string.Empty|| sync.strModel == "-1" || sync.strModel == "null")
                {
                    GameObject ob = new UnityEngine.GameObject(string.Format("SceneEvent:{0}", sync.iEventId));
                    ob.transform.position = sync.bornPos;
                    eventState.SetModel(ob.transform);
                }
                else
                {
                    EventAssetEvent loadEvent = new EventAssetEvent(sync.strModel);
                    loadEvent.iEventId = sync.iEventId;
                    loadEvent.bornDir = sync.bornDir;
                    loadEvent.bornPos = sync.bornPos;
                    loadEvent.scale = sync.scale;
                    AssetManager.Instance.LoadAsset(loadEvent, Resource.S_DIR + "a/");
                }
            }
            sceneEventState[sync.iEventId].SetStatus(sync.iState, sync.iActiveTime);

            if (eventSyncDelegate != null)
                eventSyncDelegate(sync);
            // Walls react according to the state. Activation shows the boss warning when flagged
            // and updates walls whose enable event is this one. Deletion updates only walls whose
            // finish event matches and whose model has loaded, and deactivation updates walls tied
            // by either event. A wall with no model yet is loaded instead; the request carries the
            // wall id, state and active frame, the same values SetSceneBlockModel takes.
            switch (sync.iState)
            {
                case EEventStatus.EActive:
                    {
                        if (sync.isBossWarning)//关卡BOSS事件
                        {
                            EventTriggerDelegate(EEventType.EBossWarning, null);
                        }
                        foreach (SceneWall var in sceneWallData.Values)
                        {
                            if (var.iEnableEvent == sync.iEventId)
                            {
                                if (var.model == null)
                                {
                                    SceneWallAssetEvent loadEvent = new SceneWallAssetEvent(var.strModel);
                                    loadEvent.iEventId = var.iEventId;
                                    loadEvent.iActiveFrame = sync.iActiveTime;
                                    loadEvent.state = sync.iState;
                                    loadEvent.bornDir = var.dir;
                                    loadEvent.bornPos = var.bornPos;
                                    loadEvent.scale = var.scale;
                                    loadEvent.strModelName = var.strModel;
                                    AssetManager.Instance.LoadAsset(loadEvent,Resource.S_DIR + "ef/sk/");
                                }
                                else
                                    var.SetStatus(sync.iState, sync.iActiveTime);
                            }
                        }
                    }
                    break;
                case EEventStatus.EDel:
                    {
                        foreach (SceneWall var in sceneWallData.Values)
                        {
                            // A wall that has not loaded its model is skipped here rather than
                            // loaded.
                            if (var.iFinishEvent == sync.iEventId && var.model != null)
                            {
                                var.SetStatus(sync.iState, sync.iActiveTime);
                            }
                        }
                    }
                    break;
                case EEventStatus.EUnActive:
                    {
                        foreach (SceneWall var in sceneWallData.Values)
                        {
                            if (var.iEnableEvent == sync.iEventId || var.iFinishEvent == sync.iEventId)
                            {
                                if (var.model == null)
                                {
                                    SceneWallAssetEvent loadEvent = new SceneWallAssetEvent(var.strModel);
                                    loadEvent.iEventId = var.iEventId;
                                    loadEvent.iActiveFrame = sync.iActiveTime;
                                    loadEvent.state = sync.iState;
                                    loadEvent.bornDir = var.dir;
                                    loadEvent.bornPos = var.bornPos;
                                    loadEvent.scale = var.scale;
                                    loadEvent.strModelName = var.strModel;
                                    AssetManager.Instance.LoadAsset(loadEvent,Resource.S_DIR + "ef/sk/");
                                }
                                else
                                    var.SetStatus(sync.iState, sync.iActiveTime);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Attaches a loaded wall model and applies the state it was requested with; an unknown id
        /// is ignored.
        /// </summary>
        public void SetSceneBlockModel(int refid,GameObject ob,EEventStatus state,int activeFrame)
        {
            if(sceneWallData.ContainsKey(refid))
            {
                sceneWallData[refid].SetModel(ob);
                sceneWallData[refid].SetStatus(state, activeFrame);
            }
        }
        /// <summary>
        /// ob must not be null, since its transform is read; unknown ids are ignored.
        /// </summary>
        public void SetSceneEventModel(int refid,GameObject ob)
        {
            if(sceneEventState.ContainsKey(refid))
            {
                sceneEventState[refid].SetModel(ob.transform);
            }
        }
        /// <summary>
        /// Each frame the scene listeners run first, then the shared effect manager.
        /// </summary>
        public void Update()
        {
            
            sceneUpdateEvents = DomeComponentMeta.GetListenComponent(typeof(DomeSceneUpdateEvent));
            if (sceneUpdateEvents.Count > 0)
            {
                foreach (DomeSceneUpdateEvent comp in sceneUpdateEvents)
                {
                    comp.Updated(this);
                }
            }
            effectManager.Update();
        }

        public void LateUpdate()
        {
            effectManager.LateUpdate();
            bulletManager.LateUpdate();
        }



        float last_sort_time;
        static Texture2D deathWarning;
        /// <summary>
        /// Listeners are re-sorted at most every half second, and only when a main camera exists.
        /// The farthest from the camera come first, so nearer units' UI is drawn later and lands on
        /// top. A pair in which either lacks a Position compares as equal.
        /// </summary>
        public void DrawUI()
        {
            sceneRenderUIEvents = DomeComponentMeta.GetListenComponent(typeof(DomeSceneRenderUIEvent));
            if (sceneRenderUIEvents == null || sceneRenderUIEvents.Count <= 0)
                return;
            if (Time.time - last_sort_time > 0.5f && Camera.main)
            {
                sceneRenderUIEvents.Sort(delegate(DomeComponent m1, DomeComponent m2)
                {
                    if (m1.Entity.Position == null||m2.Entity.Position==null)
                        return 0;
                    return (m2.Entity.Position.CurrPosition - Camera.main.transform.position).sqrMagnitude.CompareTo((m1.Entity.Position.CurrPosition - Camera.main.transform.position).sqrMagnitude);
                });
                last_sort_time = Time.time;
            }
            for (int i = 0; i < sceneRenderUIEvents.Count; i++)
            {
                ((DomeSceneRenderUIEvent)sceneRenderUIEvents[i]).OnGUI(this);
            }
            //检测角色死亡的临界值
            if (isCloseToDeath && deathWarning != null)
            {
                // Flashes the warning for the first 300 ms of each second. Example: Time.time
                // 12.25 gives 12250 % 1000 = 250, so the texture is drawn; 12.5 gives 500, so it
                // is not.
                if ((int)(Time.time * 1000) % 1000 < 300)
                    GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), deathWarning);
            }
        }
        
        bool isCloseToDeath = false;
        /// <summary>
        /// Does nothing in EScene scenes and leaves the flag as it was. Hp of 1 or less, or a max
        /// of 1 or less, turns the warning off. Example: 150 of 1000 is 0.15, below 0.2, so the
        /// warning turns on.
        /// </summary>
        public void ModifyLocalPlayerHp(int currhp, int maxhp)
        {
            if (eSceneType == ESceneType.EScene)
                return;
            if (maxhp <= 1||currhp<=1)
            {
                isCloseToDeath = false;
                return;
            }
            if ((float)(currhp) / maxhp < fCloseToDeathRatio)
            {
                isCloseToDeath = true;
            }
            else
            {
                isCloseToDeath = false;
            }
        }


        #endregion
        /// <summary>
        /// Called with ids for which the scene has no unit, from both the unit-list check and the
        /// per-role sync handling.
        /// </summary>
        public delegate void NotFoundRoleDelegate(int refid);
        public NotFoundRoleDelegate notFoundRoleDelegate;
        
        public delegate void UnitDeathDelegate(DomeUnitCore unit,Vector3 pos);
        public UnitDeathDelegate unitDeathDelegate;
        /// <summary>
        /// Fired by ModifyNearestBoss with true when a unit becomes the nearest boss, and with
        /// false when it leaves.
        /// </summary>
        public delegate void EnterBossAreaDelegate(DomeUnitCore unit,bool is_in);
        public EnterBossAreaDelegate enterBossAreaDelegate;

        public delegate void LocalPlayerHitDelegate(int value);
        public LocalPlayerHitDelegate localPlayHitDelegate;

        public delegate void LocalPlayerAttackDelegate(int skill_id,float cold_time,int type = 0);
        public LocalPlayerAttackDelegate localPlayAttackDelegate;

        /// <summary>
        /// Fired once per unit, the first time that unit is scheduled for deletion.
        /// </summary>
        public delegate void UnitRemoveDelegate(int refid);
        public UnitRemoveDelegate unitRemoveDelegate;

        public delegate void SceneEventSyncDelegate(EventSync sync);
        public SceneEventSyncDelegate eventSyncDelegate;

        public delegate void SceneUnitChat(string role, string chat);

        public SceneUnitChat unitChatDelegate;

        public delegate bool SceneGuideTrigger(int guideId);
        public SceneGuideTrigger guideTrigger;

        /// <summary>
        /// Receives dungeon star syncs, the boss warning and every EventTriggerDelegate call; its
        /// return value is not read here.
        /// </summary>
        public delegate bool SceneEventTrigger(EEventType type, object[] parms);
        public SceneEventTrigger eventTrigger;

        public delegate bool SceneSummonTrigger(int guideId,int flag);

        private CombatManagerComponent combatManager;
        public MoveManagerComponent moveManager;
        private InputCacheComponent inputCacheManager;
        public UnitDisplayManagerComponent unitDisplayManager;
        public string strResources;
        public string strScript;
        public string strBgMusic;
        public string strSpMusic;
        public byte bMusicMode;
        public float fMusicInterval;
        public int iLine;
        public float fAbsoluteHeight;
        public float fCameraAngle;
        public float fCameraDis;
        public float fCameraHeight;
        public int iWidth;
        public int iHeight;
        public ESceneType eSceneType;
        public byte bSmallType;
        public Vector3 bornPos;
        public Vector3 bornDir;


        public InputCache previousInput;
        public InputCache currInput;
        public DomeUnitCore current_target;
        public ActionHelper localPlayerAttack;
        public Vector2 JoystickMove;
        public InputCache localPlayerMove;
        /// <summary>
        /// Queued frame syncs per role id; FixedUpdate consumes them and drops the roles whose
        /// lists become empty.
        /// </summary>
        public Dictionary<int, List<FrameSync>> allFramEvents = new Dictionary<int,List<FrameSync>>();
        List<FrameSync> toRemoveFrame = new List<FrameSync>();
        /// <summary>
        /// Role ids to drop from allFramEvents after the loop, so the dictionary is not changed
        /// while it is enumerated.
        /// </summary>
        public List<int> toRemoveFrameEvent;
        public BaseCondition[] finishCondition;
        public BaseCondition failedCondition;


        
        /// <summary>
        /// Walls keyed by their own id; each one names an enable event and a finish event that
        /// drive it.
        /// </summary>
        public Dictionary<int, SceneWall> sceneWallData;
        /// <summary>
        /// Event syncs keyed by the frame at which they become due.
        /// </summary>
        public Dictionary<int, List<EventSync>> eventSycns;
        /// <summary>
        /// Static, so all instances share one event map; each constructor call replaces it with a
        /// new empty map.
        /// </summary>
        public static Dictionary<int, EventCore> sceneEventState;


        /// <summary>
        /// Every condition is reset, but only those flagged EndFubenWhenDone get the new callback;
        /// the rest keep whatever callback they already held.
        /// </summary>
        public void ResetCondition(ConditionDone finish,ConditionDone failed)
        {
            if (finishCondition != null)
            {
                for (int i = 0; i < finishCondition.Length; i++)
                {
                    finishCondition[i].Reset();
                    if(finishCondition[i].EndFubenWhenDone)
                        finishCondition[i].conditionDone = finish;
                }
            }
            if (failedCondition != null)
            {
                failedCondition.Reset();
                if(failedCondition.EndFubenWhenDone)
                    failedCondition.conditionDone = failed;
            }
        }

        /// <summary>
        /// Finish conditions match on equal type. The failure condition is checked when its Type
        /// value is exactly 100 more than the given type, so a call with type T checks finish
        /// conditions of type T and a failure condition of type T plus 100.
        /// </summary>
        public void CheckCondition(EConditionType type, params double[] parm)
        {
            if (finishCondition != null)
            {
                for (int i = 0; i < finishCondition.Length; i++)
                {
                    if (finishCondition[i].Type == type)
                        finishCondition[i].Check(parm);
                }
            }
            if (failedCondition != null)
            {
                if (failedCondition.Type - type == 100)
                    failedCondition.Check(parm);
            }
        }

        public delegate void UnitChangeTransform(DomeUnitCore unit);

        /// <summary>
        /// 角色死亡的响应
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="pos"></param>
        public void UnitDeath(DomeUnitCore unit, Vector3 pos)
        {
            if (unitDeathDelegate != null)
                unitDeathDelegate(unit, pos);
        }



        /// <summary>
        /// Only actions of the local player's skills are recorded, and only a skill's first action
        /// or one with a trigger mode. Follow-up actions without a trigger leave the stored attack
        /// and target unchanged.
        /// </summary>
        private void PlayActionDelgate(ActionHelper action_helper, DomeUnitCore current_target)
        {
            if (action_helper == null || action_helper.skill_helper == null)
                return;
            if (action_helper.skill_helper.master == null)
                return;
            if (action_helper.skill_helper.master.iRealId != iLocalPlayerRefId)
                return;
            if (action_helper.action_index == 0 || action_helper.action.triger_mode != ActionTriggerMode.None)
            {
                this.localPlayerAttack = action_helper;
                this.current_target = current_target;
            }
        }

        private void PlaySkillDelegate(SkillHelper skill_helper)
        {
        }

        private void EmitBulletDelegate(BulletHelper bullet_helper)
        {
        }

        /// <summary>
        /// Hits landed by the local player, grouped by the target's real id; entries are added here
        /// and not removed within this class.
        /// </summary>
        public Dictionary<int, List<HitHelper>> hits = new Dictionary<int, List<HitHelper>>();

        /// <summary>
        /// A hit is recorded only when a bullet, an emitter and a target are present and the local
        /// player is the attacker; each recorded hit reports 1 to localPlayHitDelegate.
        /// </summary>
        private void PlayHitDelegate(HitHelper hit_helper)
        {
            if (hit_helper == null || hit_helper.bullet == null || hit_helper.emiter == null
                || hit_helper.attacker.iRealId != iLocalPlayerRefId || hit_helper.unit == null)
                return;
            if (!hits.ContainsKey(hit_helper.unit.iRealId))
                hits.Add(hit_helper.unit.iRealId, new List<HitHelper>());
            hits[hit_helper.unit.iRealId].Add(hit_helper);
            if (localPlayHitDelegate != null)
                localPlayHitDelegate(1);
        }

        /// <summary>
        /// After a shift, a tell-type move at the unit's ground position is stored as the local
        /// player's latest move; it is stamped with the local player id whichever unit shifted.
        /// </summary>
        private void ShiftEndDelegate(DomeUnitCore unit)
        {
            if (unit == null || unit.Transform == null)
                return;
            InputCache cache = new InputCache();
            cache.iRole = iLocalPlayerRefId;
            cache.iCurrFrameNumber = iCurrSelfFrameNumber;
            cache.startMovePos = new Vector3(unit.Transform.position.x, 0, unit.Transform.position.z);
            cache.iMoveType = EMoveType.ETell;
            localPlayerMove = cache;
        }

        public void EventTriggerDelegate(EEventType type, params object[] parms)
        {
            if (eventTrigger != null)
                eventTrigger(type, parms);
        }

        public void GuideTriggerDelegate(int type)
        {
            if (guideTrigger != null)
                guideTrigger(type);
        }

        /// <summary>
        /// In a local dungeon only broken armor triggers. Elsewhere, any bullet not aimed at
        /// enemies triggers, and so does a hit on a monster of small type 1.
        /// </summary>
        public bool TrigerLocalShiftsElems(Bullet bullet, DomeUnitCore unit)
        {
            if (Instance.IsLocalFuben)
                return unit.CombatPart.IsBrokenArmor;
            if (bullet.target != BulletTarget.Enemy ||
                (unit.uType == EUnitType.EMonster && unit.iSmallType == 1))
                return true;
            return false;
        }
        /// <summary>
        /// Overwrites any pending input with an attack; HandleCurrInput consumes it on the next
        /// FixedUpdate.
        /// </summary>
        public void ReceiveAttackInput(int skillId, int skillType,bool ai_action = false)
        {
            if (currInput == null)
                currInput = new InputCache();
            currInput.Type = InputType.EAttack;
            currInput.iSkillId = skillId;
            currInput.skillType =(byte)skillType;
            currInput.isAiAction = ai_action;
            currInput.iCurrFrameNumber = iCurrSelfFrameNumber;
        }

        public void JoystickInput(float x, float y)
        {
            JoystickMove.x = x;
            JoystickMove.y = y;
        }

        public void ReceiveMoveInput(Vector3 start, Vector3 goal, EMoveType type = EMoveType.EWalk,bool ai_action = false)
        {
            // Waypoint moves bypass currInput: a flattened travel is tried on the local unit at
            // once and, if the unit accepts it, is recorded and enqueued. The local unit must
            // exist.
            if(type == EMoveType.EWaypoint)
            {
                FrameTravelSync syn_action = new FrameTravelSync(LocalPlayerId, (uint)iCurrSelfFrameNumber);
                syn_action.goalPos = new Vector3(goal.x, 0, goal.z);
                syn_action.isLocalPlayer = true;
                if (localPlayerUnit.DoAction(syn_action, this))
                {
                    InputCache cache = new InputCache();
                    cache.Type = InputType.EMove;
                    cache.startMovePos = start;
                    cache.iCurrFrameNumber = iCurrSelfFrameNumber;
                    cache.goalPos = goal;
                    cache.iMoveType = type;
                    cache.isAiAction = ai_action;
                    localPlayerMove = cache;
                    this.InputCache.Enqueue(cache);
                }
                return;
            }
            // A pending attack keeps priority, so other moves received before the next tick are
            // dropped.
            if (currInput != null&&currInput.Type == InputType.EAttack)
                return;
            if(currInput == null)
                currInput = new InputCache();
            currInput.Type = InputType.EMove;
            currInput.startMovePos = start;
            currInput.iCurrFrameNumber = iCurrSelfFrameNumber;
            currInput.goalPos = goal;
            currInput.iMoveType = type;
            currInput.isAiAction = ai_action;
        }

        /// <summary>
        /// Turns the pending input into a frame sync for the local unit. When the unit accepts it,
        /// the input is enqueued on InputCache and, unless it came from AI, the AI pauses for 0.5.
        /// A rejected input is dropped, because currInput is cleared either way.
        /// </summary>
        public void HandleCurrInput()
        {
            if (currInput == null)
                return;
            currInput.iRole = iLocalPlayerRefId;

            if (currInput.Type == InputType.EAttack)
            {
                FrameAttackSync syncAction = new FrameAttackSync(iLocalPlayerRefId, (uint)iCurrSelfFrameNumber);
                syncAction.iSkillId = currInput.iSkillId;
                syncAction.goalPos = Vector3.one;
                // The attack carries the current attack number, which grows only when the unit
                // accepts the attack.
                syncAction.iAttackNumber = localPlayerUnit.AttackNumber;
                syncAction.iSkillType = currInput.skillType;
                syncAction.hadTargetPos = false;

                if (localPlayerUnit.DoAction(syncAction, this))
                {
                    localPlayerUnit.AttackNumber++;
                    this.InputCache.Enqueue(currInput);
                    if (!currInput.isAiAction)
                        localPlayerUnit.TriggerAiPause(0.5f);
                }
            }
            else
            {
                // A move clears any queued attacks before it is tried.
                if (localPlayerUnit != null)
                    localPlayerUnit.AttackQueue.Clear();
                FrameMoveSync syncAction = new FrameMoveSync(LocalPlayerId, (uint)iCurrSelfFrameNumber, currInput.startMovePos, currInput.goalPos, currInput.iMoveType);
                if (localPlayerUnit.DoAction(syncAction, this))
                {
                    localPlayerMove = currInput;
                    this.InputCache.Enqueue(currInput);
                    if (!currInput.isAiAction)
                        localPlayerUnit.TriggerAiPause(0.5f);
                }
            }
            currInput = null;
        }

        /// <summary>
        /// Only the local unit is recorded. Its position is flattened to y 0, and no move type or
        /// input type is set.
        /// </summary>
        public void SyncWaypoint(DomeUnitCore enity)
        {
            if (enity == null||enity.iRealId!=iLocalPlayerRefId)
                return;
            InputCache cache = new InputCache();
            cache.iRole = iLocalPlayerRefId;
            cache.iCurrFrameNumber = iCurrSelfFrameNumber;
            cache.startMovePos = new Vector3(enity.Position.CurrPosition.x, 0, enity.Position.CurrPosition.z);
            localPlayerMove = cache;
        }
        /// <summary>
        /// Adds the component when it is missing, so callers always get one.
        /// </summary>
        public InputCacheComponent InputCache
        {
            get
            {
                if (GetComponent<InputCacheComponent>() == null)
                    AddComponent<InputCacheComponent>();
                return GetComponent<InputCacheComponent>();
            }
        }
    }

}
