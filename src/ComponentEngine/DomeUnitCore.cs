/*
 * Represents one scene unit built on a Unity GameObject. It holds the unit's display and gameplay
 * fields, owns a CharacterController, a selection halo and a Fabric that schedules affairs and
 * actions by frame number, and reaches its other behaviour through inherited component accessors
 * such as Position, Action, CombatPart, Draw, Mount, Wing and AI. Frame sync messages arrive
 * through DoAction, which checks the death state and sends each message type to the matching
 * component; movement messages become actions attached to the Fabric with a begin and an expected
 * frame. The constructor creates the controller, collections and Fabric, and InitComponent must
 * follow it to add the drawing, weapon and attack-queue components and hook the action and
 * attribute events. Death and revival flip is_dead and notify listener components found through
 * DomeComponentMeta, and Del tears the unit down by destroying its GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ComponentEngine
{
    /// <summary>
    /// Most members dereference Position, Action, CombatPart or Draw without a null check, so those
    /// components must already be on the manager before DoAction, SetPosition or the mount methods
    /// run.
    /// </summary>
    public sealed class DomeUnitCore : DomeComponentManager
    {
        //////////////////////////////////////////////////////////

        // 玩家原始类型
        public const int kTypePlayer = 1;

        //////////////////////////////////////////////////////////
        public int iLevel;
        public long iTeamId;
        public int iSmallType;
        public short bCamp;					// 1 player , 2 monster
        public int iBaseId;
        public int iIndexid;				// various usage.
        public uint iBaseSeed;				// rand seed base value.
        public string strName;
        public string strPhoto;
        public string strModel;
        public int bProfession = 3;
        public byte bBodyType;
        /// <summary>
        /// With the default 1.0, RealScale equals the controller radius.
        /// </summary>
        public float fBodyScale = 1.0f;
        public Vector3 originPos;
        public Vector3 originFacing;

        public bool isVisible;
        public bool isNormalPet;

        // visual effect
        public EffectBundle iBlindVisual;       // 致盲被控
        public EffectBundle iBornVisual;

        public int iBornAction;

        public EffectBundle iHitVisual;
        public EffectBundle iNormalDeathVisual;
        public EffectBundle iCritDeathVisual;

        public string strIcon;

        public byte bProfessionCamp;            // 玩家的阵营 
        public string strCampDuty;              // 玩家的阵营的职务
        public Color myNameColor = Color.cyan;  // 玩家名字的颜色

        // 
        public string strMagicWeaponModel;
        public short sMagicWeaponLevel;
        public Color skinColor;
        public string strSkinTex;
        public string strWeaponFlag = "-1";

        public string strAiScript;
        public int iMasterRefId;

        /// <summary>
        /// SetWingStatus sets NeedSwith to true only while no wing model is given.
        /// </summary>
        public IdleSwitch idleSwitch;

        // client related
        public Vector3[] patrols;
        public float fClothAffectScale;

        // 时装特效 -1 代表没有特效
        public int iClothStarLevel;

        public bool isFreshman;     //是否为新手
        public bool isShowName;		//是否要显示名字
        public bool isShowHp;		//是否要显示HP
        public byte bVipLevel;      //VIP等级

        // guild
        public long lGuildId;
        public string strGuildName;
        public Color guildNameColor = Color.cyan;       //玩家名字的颜色
        public string strGuildDuty;
        public int iGuildFlag;
        public string strGuildFlagIcon;

        public bool isOnlyShowName;

        // 新增
        public string[] strTitleName;
        public string[] strTitleIcon;
        public Color titleNameColor = Color.cyan; // 玩家名字的颜色
        public Color campNameColor = Color.cyan; // 国家职位的颜色
        public Color petTitleColor = Color.cyan;

        // 各种组件
        public Dictionary<string, CharacterElement> elements;

        public bool IsInSafeZone = false;		//用于庄园切磋

		//是否显示技能动作，不适用技能的CD时间和走动停下转换时间
        public bool isShowSkillActor = false;

        //////////////////////////////////////////////////////////
        private bool isAiControl = false;
        /// <summary>
        /// Read only through IsInBattle, which clears it once STAND_BATTLE_TIME seconds have passed
        /// since it was last set to true.
        /// </summary>
        private bool isInBattle;
        /// <summary>
        /// Time.time at the last moment IsInBattle was set to true.
        /// </summary>
        private float fEnterBattleTime = 0f;
        private const float STAND_BATTLE_TIME = 5f;			// 无操作加载面的时间（当超过这个时间，自动发送站立）

        // 组件
        private GameObject gameObject;
        private GameObject selectHalo;
        private Transform trans;
        /// <summary>
        /// The unit's own collider; the Controller property returns the mount's controller instead
        /// while mounted.
        /// </summary>
        private CharacterController controller;      // 根据角色类型 (type )创建对应component 组件

        // 技能
        private List<SkillData> skillDatas;
        private Dictionary<int, AttackCache> attackCache; // 攻击缓存数据 （攻击编号为主键key）
        /// <summary>
        /// Every attach, squeeze and finish call in the framesync region goes through this
        /// scheduler, which reports lifecycle events to callBack.
        /// </summary>
        private Fabric fabric;              // 事务及动作织布机

        // 每个unit 局部内增增量
        private int affairRefidIncr;
        /// <summary>
        /// Per-unit reference id counters, starting at 1 in the constructor; AttachAffair and
        /// AttachAction take the next value before the Fabric decides to accept, so a rejected
        /// attach still uses up an id.
        /// </summary>
        private int actionRefidIncr;
        private int castRefidIncr;

        /// <summary>
        /// Bound to this unit and the scene singleton at construction; its methods are the Fabric's
        /// callbacks.
        /// </summary>
        private DomeActionCallBack callBack;

        /// <summary>
        /// Set only by the EDeath branch of DoAction and cleared only in Relive; read through
        /// IsDead.
        /// </summary>
        private bool is_dead;

        public DomeUnitCore(GameObject ob)
        {
            gameObject = ob;
            trans = ob.transform;

            // An existing controller on the object is reused as is; the default capsule is built
            // only when none is present.
            controller = ob.GetComponent<CharacterController>();
            if (controller == null)
            {
                controller = ob.AddComponent<CharacterController>();
                controller.radius = 0.5f;
                controller.height = 2;
                // Radius 0.5, height 2 and center (0,1,0) put the capsule from local y 0 to y 2,
                // so the object's pivot sits at the capsule's base.
                controller.center = Vector3.up;
            }

            elements = new Dictionary<string, CharacterElement>();
            skillDatas = new List<SkillData>();
            attackCache = new Dictionary<int, AttackCache>();

            // callBack must exist before the Fabric is built, because its instance methods are
            // bound into the Fabric's delegates below.
            callBack = new DomeActionCallBack(this, DomeSceneCore.Instance);

            // Affair and action start, squeeze and finish events are each forwarded to the
            // matching DomeActionCallBack method.
            fabric = new Fabric(new AffairStartedCallback(callBack.AffairStarted), 
                                new AffairSqueezedCallback(callBack.AffairSqueezed),
                                new AffairFinishedCallback(callBack.AffairFinished),
                                new ActionStartedCallback(callBack.ActionStarted), 
                                new ActionSqueezedCallback(callBack.ActionSqueezed),
                                new ActionFinishedCallback(callBack.ActionFinished), 
                                100, 50);

            affairRefidIncr = 1;
            actionRefidIncr = 1;
            castRefidIncr = 1;

            // create mainhand weapon node
            if (gameObject.transform.FindChild("MagicWeapon") == null)
            {
                GameObject weapon_node = new GameObject("MagicWeapon");
                weapon_node.transform.parent = gameObject.transform;
                weapon_node.transform.localScale = Vector3.one;
                weapon_node.transform.localRotation = Quaternion.identity;
                weapon_node.transform.localPosition = Vector3.zero;
            }

            // temp code for create select halo
            selectHalo = (GameObject)GameObject.Instantiate(Resource.GetPrefab("SelectHalo"));
            if (selectHalo != null)
            {
                selectHalo.transform.parent = gameObject.transform;
                selectHalo.transform.localPosition = new Vector3(0, 0, 0);
                selectHalo.transform.localScale *= 2.5f;
                selectHalo.SetActive(false);
            }
        }
        public void HandleChangeLine()
        {
            // Dropping every scheduled affair and action comes first, so nothing queued before the
            // switch plays afterwards; bonuses are stripped and idle is played only when those
            // components exist.
            fabric.Clear();
            if (CombatPart)
            {
                CombatPart.RemoveAllBonus();
            }
            if (Action)
            {
                Action.PlayIdle(false);
            }
        }

        private int iAttackNumber = 1;
        public int AttackNumber
        {
            set { iAttackNumber = value; }
            get { return iAttackNumber; }
        }

        public void SetSelected(bool select)
        {
            // Silently does nothing when the halo prefab could not be instantiated.
            if (selectHalo != null)
            {
                selectHalo.SetActive(select);
            }
        }

        public GameObject BaseGameObject
		{
            get { return gameObject; }
        }

        public float RealScale
        {
            // Example: the default radius 0.5 with fBodyScale 1.5 gives 0.75; the unit's own
            // controller is used even while mounted.
            get { return controller.radius * fBodyScale; }
        }

        // 动作相关
        public CharacterController Controller
        {
            get 
            {
                // While mounted, movement and collision code that reads Controller works on the
                // mount's capsule.
                if (Mount != null)
                {
                    return Mount.Controller;
                }
                return controller;
            }
        }

        public Transform Transform
        {
            get { return trans; }
        }

        public Queue<Vector3> CurrNavPathPoint
        {
            get 
            {
                // Returns null rather than an empty queue when the unit has no Position component.
                if (Position == null)
                {
                    return null;
                }
                return Position.NavPathPoint;
            }
        }

        public float SqrDisWithLocalPlayer
        {
            get 
            {
                if (Position == null)
                {
                    // Fallback for units without a Position component; 10000 reads as a squared
                    // distance of 100 units.
                    return 10000f;
                }
                return Position.SqrDisWithLocalPlayer;
            }
        }

        // 状态相关
        public bool IsDead
        {
            get 
            {
                return is_dead;
            }
        }

        public void InitComponent()
        {
            // Must run after the constructor and after strMagicWeaponModel and sMagicWeaponLevel
            // are filled, since the weapon component takes them here.
            DrawComponent draw_component = AddComponent<DrawComponent>();
            draw_component.Init(this);
            MagicWeaponComponent weapon_component = AddComponent<MagicWeaponComponent>();
            weapon_component.SetModel(strMagicWeaponModel, sMagicWeaponLevel);

            //关注所有动作的播放
            AddComponent<AttackQueueComponent>();
            // Action and CombatPart are used without null checks, so both must already exist when
            // this runs.
            Action.PlayIdle(false);

            // Each call adds another subscription; calling InitComponent twice would cache every
            // played action twice and report energy changes twice.
            Action.OnPlayAction += AddAttackCache;

            CombatPart.CombatAttrChangeDelegate += EnergyChange;
        }

        // 战斗状态相关
        public bool IsInBattle
        {
            get
            {
                // Example: set to true at Time.time 10, a read at 14.9 returns true and a read at
                // 15 clears the flag and returns false.
                if ((Time.time - fEnterBattleTime) >= STAND_BATTLE_TIME)
                {
                    isInBattle = false;
                }
                return isInBattle;
            }
            set
            {
                // Only setting true refreshes the timestamp; setting false ends battle at once.
                if (value)
                {
                    fEnterBattleTime = Time.time;
                }
                isInBattle = value;
            }
        }

        public bool IsAiControl
        {
            get { return isAiControl; }
        }

        public void TurnTo(Vector3 position)
        {
            Transform body = trans;
            // While mounted the mount's transform is turned, so the rider follows it.
            if (Mount != null && Mount.GameObject != null)
            {
                body = Mount.Transform;
            }
            Vector3 direction = position - body.position;
            // Height difference is dropped so the unit only yaws and never tilts toward a target
            // above or below it.
            direction.y = 0;
            TurnToDir(direction);
        }

        public void TurnToDir(Vector3 dir)
		{
            // Towers and EMechansiam units keep their facing whatever direction is requested.
            if (uType == EUnitType.ETower || uType == EUnitType.EMechansiam)
            {
                return;
            }

			Transform body = trans;
            if(Mount != null && Mount.GameObject != null)
            {
                body = Mount.Transform;
            }
			
			Vector3 direction = dir;
			direction.y = 0;
			// A zero direction, e.g. a target at the same XZ position, leaves the current rotation
			// unchanged instead of calling LookRotation with a zero vector.
			if (direction.sqrMagnitude > 0)
			{
				body.rotation = Quaternion.LookRotation(direction);
			}
		}

        public void CheckStartAi()
        {
            // Only in checkpoint scenes are monsters and towers given AI, with a 200 alert radius
            // and no target list.
            if (DomeSceneCore.Instance.eSceneType == ESceneType.ECheckpoint)
            {
                if (uType == EUnitType.EMonster || uType == EUnitType.ETower)
                {
                    StartAiControl(200f, null);
                }
            }
        }

        public void SetAi(string ai, float alert_radius = 15f)
        {
            // The AI component is created and initialised only once; alert_radius is ignored on
            // later calls until EndAiControl removes it.
            if (AI == null)
            {
                AddComponent<AIComponent>();
                AI.Init(this, skillDatas, alert_radius);
            }
            // Switches the AI script before starting, so the new script runs from the first tick.
            AI.ChangeAiControl(ai);
            AI.Start();
            isAiControl = true;
        }

        public bool FindRoad(Vector3 pos, PositionComponent.OnFinishMoveToGoalDelegate finish = null)
        {
            TravelAction action = new TravelAction(this);

            action.iBeginFrameno = (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber;
            // Move speed is scaled by 0.001; e.g. fMoveSpeed 5000 gives 5 distance units per
            // second.
            action.fSpeed = this.CombatPart.fMoveSpeed * 0.001f;
            action.goalPos = pos;

            Vector3 dir = action.goalPos - Position.CurrPosition;
            dir.y = 0;

            float time = dir.magnitude / action.fSpeed;
            // Example: a flat distance of 12 at speed 5 takes 2.4 s, CeilToInt(24) adds 24 frames
            // of 100 ms to the current frame.
            action.iExpectedFrameno = (uint)(action.iBeginFrameno + Mathf.CeilToInt(time * 10));//计时单位为100毫秒

            if (AttachAction(action, action.iBeginFrameno, action.iExpectedFrameno))
            {
                // The finish callback is installed only when the Fabric accepts the travel action,
                // so a rejected path never fires it.
                Position.OnFinishMoveToGoal = finish;
                return true;
            }
            return false;
        }

        public void StartAiControl(float alert_radius = 15f, List<string> target = null)
        {
            // Same lazy creation as SetAi; here the current AI script is kept and only the target
            // list is passed to Start.
            if (AI == null)
            {
                AddComponent<AIComponent>();
                AI.Init(this, skillDatas, alert_radius);
            }
            AI.Start(target);
            isAiControl = true;
        }

        public void EndAiControl()
        {
            if (AI != null)
            {
                // Removing the component means the next SetAi or StartAiControl re-initialises it
                // with the radius given then.
                RemoveComponent(typeof(AIComponent));
            }
            isAiControl = false;
        }

        public void TriggerAiPause(float time = 0.5f)
        {
            // Units without AI ignore pause requests.
            if (AI == null)
            {
                return;
            }
            AI.TriggerAiPause(time);
        }

        public void ModifySkillAttackRange(int skill_id, float range)
        {
            if (skillDatas == null)
            {
                return;
            }
            // Only the first entry with the matching base id is changed; an unknown id leaves
            // everything as it was.
            for (int i = 0; i < skillDatas.Count; i++)
            {
                if (skillDatas[i].iBaseSkillId == skill_id)
                {
                    skillDatas[i].fMaxAttackRange = range;
                    return;
                }
            }
        }

        public void ResetSkillData()
        {
            skillDatas.Clear();
        }

        public void AddSkillData(SkillData skill)
        {
            if (skill == null)
            {
                return;
            }
            for (int i = 0; i < skillDatas.Count; i++)
            {
                // An entry with the same base id is refreshed in place rather than replaced, so
                // references to the existing SkillData stay valid and the list never holds two
                // entries for one skill.
                if (skillDatas[i].iBaseSkillId == skill.iBaseSkillId)
                {
                    skillDatas[i].Refresh(skill);
                    return;
                }
            }

            skillDatas.Add(skill);
        }

        private void EnergyChange(DomeUnitCore unit, EnumAttrType type, int curr, int max)
        {
            // Only energy attributes matter; every other attribute change returns at once.
            if (type != EnumAttrType.iMaxEnergy && type != EnumAttrType.iCurEnergy)
            {
                return;
            }

            // Reports are made only for the local player and only while the scene has a listener.
            if(iRealId == DomeSceneCore.Instance.LocalPlayerId && DomeSceneCore.Instance.localPlayAttackDelegate != null)
            {
                foreach(SkillData skill in skillDatas)
                {
                    // Each skill slot gets 1 when its cost fits in the current value and -1
                    // otherwise; e.g. with curr 30, a cost of 30 reports 1 and a cost of 40
                    // reports -1.
                    DomeSceneCore.Instance.localPlayAttackDelegate(skill.iPos, skill.iCostEnergy <= curr ? 1 : -1);
                }
            }
        }

        /// <summary>
        /// 缓存攻击行为
        /// </summary>
        /// <param name="atk"></param>
        public void AddAttackCache(FrameAttackSync attack)
        {
            // The cache is keyed by attack number, so a later attack with the same number
            // overwrites the earlier entry and its hadHandleHit goes back to false.
            AttackCache cache = new AttackCache();
            cache.iAttackNumber = attack.iAttackNumber;
            cache.iBaseSkillId = attack.iSkillId;
            cache.hadHandleHit = false;

            if(attackCache.ContainsKey(cache.iAttackNumber))
            {
                attackCache[cache.iAttackNumber] = cache;
            }
            else
            {
                attackCache.Add(cache.iAttackNumber,cache);
            }
        }

        public void AddAttackCache(ActionHelper action_helper, DomeUnitCore curr_target)
        {
            // Only the first action of a skill, or a later one with a trigger mode other than
            // None, creates a cache entry; other follow-up actions keep the entry already stored
            // for their attack number.
            if(action_helper.action_index == 0 || action_helper.action.triger_mode != ActionTriggerMode.None)
            {
                AttackCache cache = new AttackCache();
                cache.iAttackNumber = action_helper.iAttackNumber;
                cache.iBaseSkillId = action_helper.skill_helper.skill_id;
                cache.hadHandleHit = false;

                if (attackCache.ContainsKey(cache.iAttackNumber))
                {
                    attackCache[cache.iAttackNumber] = cache;
                }
                else
                {
                    attackCache.Add(cache.iAttackNumber, cache);
                }
            }
        }

        public AttackCache GetAttackCacheByAttackNumber(int attack_number)
        {
            // Returns null when the attack number was never cached; the EEmit branch of DoAction
            // relies on that to skip emission.
            AttackCache cache = null;
            attackCache.TryGetValue(attack_number, out cache);
            return cache;
        }

        public SkillData GetSkillData(int skill_id)
        {
            // Linear search by base skill id; null when this unit does not have the skill.
            foreach(SkillData skill in skillDatas)
            {
                if(skill.iBaseSkillId == skill_id)
                {
                    return skill;
                }
            }
            return null;
        }

        public void ModifyComponent()
        {
            // The whole refresh is skipped when there is no Draw component, including the weapon
            // model and move speed updates.
            if (Draw != null)
            {
                Draw.ModifyFreshman(isFreshman);
                Draw.ModifyVipLevel(bVipLevel);
                Draw.ModifyProfessionCamp(bProfessionCamp, strCampDuty);
                Draw.ModifyTitleInfo(strTitleName, strTitleIcon);
                Draw.ModifyGuildInfo(strGuildName, strGuildDuty, strGuildFlagIcon);
                // Assumes the MagicWeaponComponent added by InitComponent is still present.
                GetComponent<MagicWeaponComponent>().SetModel(strMagicWeaponModel, sMagicWeaponLevel);

                // Copies CombatPart's move speed into Position so movement matches the latest
                // attributes.
                if (Position && CombatPart)
                {
                    Position.SetMoveSpeed(CombatPart.fMoveSpeed);
                }
            }
           
        }

        public void ResetRoleTran()
        {
            if (RoleTransparent != null)
            {
                // Transparency is reset against the mount's transform while mounted and against
                // the unit's own transform otherwise.
                if(Mount != null)
                {
                    RoleTransparent.Reset(Mount.Transform);
                }
                else
                {
                    RoleTransparent.Reset(trans);
                }
            }
        }

        public void SetMountStatus(GameObject model, float speed, string skinTex)
        {
            // 上坐骑
            if (model)
            {
                // A dead unit cannot mount; the call returns before anything changes, including
                // the FindMonster reset below.
                if (IsDead)
                {
                    return;
                }

                // The mount component is created only when missing, so mounting again just swaps
                // the model.
                if (Mount == null)
                {
                    AddComponent<MountComponent>();
                }

                // Only the first child of the body's "xy" node is moved; it is detached first and
                // then reparented under the mount model's "xy" node with an identity local pose.
                if (elements.ContainsKey("xy"))
                {
                    //挂件 存在 且 找到挂载节点 则先 从玩家身上脱离
                    Transform xyNode = BaseGameObject.transform.Find("xy");
                    if (xyNode != null && xyNode.childCount > 0)
                    {
                        Transform oTran = xyNode.GetChild(0);
                        if (oTran != null)
                        {
                            oTran.parent = null;

                            //精艺标记 新挂件 挂在 历史挂点 挂载节点
                            Transform lastMarkXyNode = model.transform.Find("xy");
                            // When the mount model has no "xy" node, one is created under it with
                            // identity rotation and zero position.
                            if (lastMarkXyNode == null)
                            {
                                GameObject newXyNode = new GameObject("xy");
                                lastMarkXyNode = newXyNode.transform;
                                lastMarkXyNode.parent = model.transform;
                                lastMarkXyNode.localRotation = Quaternion.identity;
                                lastMarkXyNode.localPosition = Vector3.zero;
                            }

                            if (lastMarkXyNode != null)
                            {
                                oTran.parent = lastMarkXyNode.transform;
                                oTran.localRotation = Quaternion.identity;
                                oTran.localPosition = Vector3.zero;
                            }
                        }
                    }
                }

                // The mount model takes the unit's layer so layer-based rendering and picking
                // treat it like the unit.
                Layers.SetLayer(model, gameObject.layer);
                Mount.SetModel(model, skinTex, controller.radius);
                // Position now drives the mount model, so movement moves the mount with the rider
                // on it.
                Position.SetController(model);
                Draw.SetMount(model != null);
            }
            else
            {
                //下坐骑 
                if (Mount != null)
                {
                    // On dismount the first child of the mount's "xy" node goes back to the body's
                    // "xy" bone with an identity local pose; if the body has no such bone it is
                    // left with no parent.
                    if (Mount.mount_node != null )
                    {
                        //存在坐骑 与 挂件的挂载
                        Transform mountXyNode = Mount.GameObject.transform.Find("xy");
                        if (mountXyNode != null && mountXyNode.childCount > 0)
                        {
                            Transform tran = mountXyNode.GetChild(0);
                            if (tran != null)
                            {
                                tran.parent = null;
                                GameObject playerXyNode = Utils.GetBodyBone(BaseGameObject, "xy");
                                if (playerXyNode != null)
                                {
                                    tran.parent = playerXyNode.transform;
                                    tran.localRotation = Quaternion.identity;
                                    tran.localPosition = Vector3.zero;
                                }
                            }
                        }
                    }

                    // The mount component is removed only after the attached object is moved off
                    // the mount model.
                    RemoveComponent(typeof(MountComponent));
                    // Position goes back to driving the unit's own object.
                    Position.SetController(gameObject);
                    Draw.SetMount(model != null);
                }
            }

            // Runs after both mounting and dismounting so FindMonster works from the new position.
            if (FindMonster != null)
            {
                FindMonster.ResetPos();
            }
        }

        public void SetWingStatus(GameObject model)
        {
            if (Draw != null)
            {
                // Draw is told whether a wing is present before the wing component is added or
                // removed.
                Draw.SetWing(model != null);
            }
            if (idleSwitch)
            {
                idleSwitch.NeedSwith = (model == null);
            }
           
            // A given model creates the wing component once and swaps its model; a null model
            // removes the component entirely.
            if (model)
            {
                if (Wing == null)
                {
                    AddComponent<WingComponent>();
                }
                Wing.SetModel(model);
            }
            else if (Wing != null)
            {
                RemoveComponent(typeof(WingComponent));
            }
        }

        public bool HasWing
        {
            get
            {
                // A wing component without a wing_node does not count as having a wing.
                WingComponent wings = GetComponent<WingComponent>();
                return (wings != null && wings.wing_node != null);
            }
        }

        public bool HasMount
        {
            get
            {
                // Same rule as HasWing: the component alone is not enough, a mount_node must be
                // set.
                return (Mount != null && Mount.mount_node != null);
            }
        }

        // @不需求法emerge 和hide 的等级@
        public bool Hide(bool needFade = true, float value = 0, int level = 1, bool hide_to_destroy = false)// 增加一个渐变的值（0到1）和渐变的速度
        {
            if (RoleTransparent != null)
            {
                // The destroy flag is set before Hide is called so it is in place when hiding
                // begins; the method returns false when there is no transparency component to act
                // on.
                RoleTransparent.DestroyAfterHide = hide_to_destroy;
                RoleTransparent.Hide(needFade, value, level);
                return true;
            }
            return false;
        }

        public bool Emerge(bool needFade = true, float value = 1, int level = 1)
        {
            // Returns false, doing nothing, when the unit has no transparency component.
            if (RoleTransparent != null)
            {
                RoleTransparent.Emerge(needFade, value, level);
                return true;
            }
            return false;
        }

        public override void Del()
        {
            // Base cleanup runs first, then the GameObject and all its children are destroyed
            // within this call rather than at frame end.
            base.Del();
            if (gameObject) 
            {
                GameObject.DestroyImmediate(gameObject);
            }

            // The skin texture is released unless strSkinTex is the empty string.
            if (strSkinTex != string.Empty)
            {
                Resource.FreeIcon(strSkinTex);
            }
        }

        public void SetPosition(Vector3 pos, Vector3 dir)
        {
            // Requires a Position component; sets position then facing direction.
            Position.CurrPosition = pos;
            Position.Forward = dir;
        }

        public bool DoAction(FrameSync action, DomeSceneCore scene)
        {
            // A false return means the message was rejected; most handled messages return true.
            if (action == null || scene == null)
            {
                return false;
            }

            // 死亡了，技能动作不允许在做了
            if (IsDead &&
                action.actionType != EFrameSyncType.ERevive &&
                action.actionType != EFrameSyncType.EDeath &&
                action.actionType != EFrameSyncType.EHitDamage )
            {
                return false;
            }

            switch (action.actionType)
            {
            case EFrameSyncType.EAttack:
                {
                    FrameAttackSync attack = (FrameAttackSync)action;
                    // When the skill id is unknown the message is dropped but still reported as
                    // handled by the return true after this block.
                    attack.skillData = FightManager.Instance.GetSkill(attack.iSkillId);
                    if (attack.skillData != null)
                    {
                        // 进行攻击检查，能量不足不允许攻击
                        if(iRealId == scene.LocalPlayerId)
                        {
                            // Energy is checked only for the local player and only against this
                            // unit's own SkillData for that skill; a skill missing from skillDatas
                            // is not checked.
                            foreach(SkillData skill in skillDatas)
                            {
                                if(skill.iBaseSkillId == attack.iSkillId)
                                {
                                    if (CombatPart.iCurrEnergy < skill.iCostEnergy)
                                    {
                                        Draw.AddPromptMsg(new NormalPromptMsg(S.@_("能量不足"), Color.red));
                                        return false;
                                    }
                                    break;
                                }
                            }
                        }
                        // The unit enters battle only when the attack queue accepts the skill.
                        if (AttackQueue.PlaySkill(attack, scene))
                        {
                            IsInBattle = true;
                            return true;
                        }
                        return false;//当释放技能失败时返回false
                    }
                }
                return true;
            case EFrameSyncType.EDeath:
                {
                    // is_dead is set first, so the dismount below runs as a dead unit and later
                    // attacks or moves are refused.
                    is_dead = true;
                    if (Mount != null)
                    {
                        // The mount's position is saved before dismounting, snapped to the terrain
                        // and given to the unit, so the body stays where the mount was.
                        Vector3 position = Mount.Transform.position;
                        SetMountStatus(null, 5f, null);
                        Utils.GetTerrainPos(ref position, RealScale, uType);
                        Position.CurrPosition = position;
                    }

                    if (Wing != null)
                    {
                        Wing.SetModelActive(false);
                    }

                    FrameDeathSync deathRst = (FrameDeathSync)action;

                    // Safe zones, collections and messages with iBigType 5 fade out and are
                    // destroyed, with no death animation, no died listeners and no victory checks.
                    if(uType == EUnitType.ESafeZone || uType == EUnitType.ECollection || deathRst.iBigType == 5)
                    {
                        Hide(true, 0, 1, true);
                    }
                    else
                    {
                        scene.UnitDeath(this, Position.CurrPosition);
                        
                        // 直接播放死亡动作，由于动作队列机制，存在延迟播放的可能性
                        Action.PlayDie(deathRst);
                        // 需要播放特效
                        CombatPart.PlayDie();

                        // AI is stopped only for units other than the local player.
                        if (iRealId != scene.LocalPlayerId && IsAiControl)
                        {
                            EndAiControl();
                        }

                        // Every component registered for DomeSceneUnitDiedEvent is notified with
                        // this unit and the scene.
                        List<DomeComponent> comps = DomeComponentMeta.GetListenComponent(typeof(DomeSceneUnitDiedEvent));

                        if(comps != null)
                        {
                            foreach(DomeComponent c in comps)
                            {
                                (c as DomeSceneUnitDiedEvent).UnitDied(this, scene);
                            }
                        }

                        // 胜利条件检查
                        if (uType == EUnitType.EMonster)
                        {
                            // Victory conditions are checked with the unit's base id: killed
                            // monsters and destroyed towers each feed their own condition type.
                            scene.CheckCondition(EConditionType.EKillMonster, new double[] { iBaseId });
                        }
                        else if (uType == EUnitType.ETower)
                        {
                            scene.CheckCondition(EConditionType.EDestroyTower, new double[] { iBaseId });
                        }
                    }
                    

                    // Both death paths mark the name display and position marker as dead.
                    if(Draw)
                    {
                        Draw.IsDeath = true;
                    }
                    if(PosSign)
                    {
                        PosSign.IsDeath = true;
                    }
                }
                return true;
            case EFrameSyncType.EHitEffect:
                {
                    FrameHitEffectSync hit_effect = (FrameHitEffectSync)action;
                    if (hit_effect.skill_hit != null && hit_effect.skill_hit.elems != null)
                    {
                        // Only the first element whose baseid matches iElemBaseId is attached,
                        // starting at the message's begin frame.
                        for (int i = 0; i < hit_effect.skill_hit.elems.Count; i++)
                        {
                            if (hit_effect.skill_hit.elems[i].baseid == hit_effect.iElemBaseId)
                            {
                                CombatPart.AttachElem(hit_effect.skill_hit.elems[i], hit_effect.iBeginFrameo);
                                break;
                            }
                        }
                    } 
                }
                return true;
            case EFrameSyncType.EHitDamage:
                {
                    FrameHitDamageSync hit_damage = (FrameHitDamageSync)action;
                    // HP is set to the absolute value sent in the message, not reduced by iHurt,
                    // so lost messages cannot make the local HP drift.
                    CombatPart.SetAttribute(EnumAttrType.iCurrHp, hit_damage.iHpAfter);
                    if (AI != null)
                    {
                        // The caster is looked up by refid and the hurt value adds to the AI's
                        // hatred.
                        AI.ModifyHatred(scene.GetUnitByRefid(hit_damage.iCast), hit_damage.iHurt);
                    }

                    // A zero hurt shows no prompt and checks no condition, but still puts the unit
                    // into battle below.
                    if(hit_damage.iHurt != 0)
                    {
                        if(hit_damage.iHurt > 0)
                        {
                            // Positive values pass true as the third prompt argument; iFactor
                            // above 1000 sets the fourth, e.g. 1500 gives true and 1000 gives
                            // false.
                            Draw.AddPromptMsg(new CombatPromptMsg(hit_damage.castUnit, hit_damage.iHurt, true, hit_damage.iFactor > 1000, false, false));
                            if(hit_damage.iElemBaseid > 0 && hit_damage.skill_hit != null && hit_damage.skill_hit.elems != null)
                            {
                                for (int i = 0; i < hit_damage.skill_hit.elems.Count; i++)
                                {
                                    if (hit_damage.skill_hit.elems[i].baseid == hit_damage.iElemBaseid)
                                    {
                                        // For a positive value, a matching CureBuffElem gets an
                                        // implementation whose iValue is the hurt amount; any
                                        // other element type with that baseid ends the search
                                        // without attaching.
                                        if (hit_damage.skill_hit.elems[i] is CureBuffElem)
                                        {
                                            ElemImplement impl = hit_damage.skill_hit.elems[i].CreateImplemention(hit_damage.iBeginFrameo, hit_damage.castUnit, this);
                                            ((CureBuffElemImplement)impl).iValue = hit_damage.iHurt;
                                            CombatPart.AttachElem(impl);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            Draw.AddPromptMsg(new CombatPromptMsg(hit_damage.castUnit, hit_damage.iHurt, false, hit_damage.iFactor > 1000, false, false));
                            if (hit_damage.iElemBaseid > 0 && hit_damage.skill_hit != null && hit_damage.skill_hit.elems != null)
                            {
                                for (int i = 0; i < hit_damage.skill_hit.elems.Count; i++)
                                {
                                    if (hit_damage.skill_hit.elems[i].baseid == hit_damage.iElemBaseid)
                                    {
                                        // For a negative value the same lookup applies to
                                        // HurtBuffElem.
                                        if (hit_damage.skill_hit.elems[i] is HurtBuffElem)
                                        {
                                            ElemImplement impl = hit_damage.skill_hit.elems[i].CreateImplemention(hit_damage.iBeginFrameo, hit_damage.castUnit, this);
                                            ((HurtBuffElemImplement)impl).iValue = hit_damage.iHurt;
                                            CombatPart.AttachElem(impl);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        

                        // 胜负条件检查
                        if (iRealId == scene.LocalPlayerId)
                        {
                            // Only the local player's hits feed the hurt-count condition.
                            scene.CheckCondition(EConditionType.EHurtTimeLessThan);
                        }
                    }
                    IsInBattle = true;
                }
                return true;
            case EFrameSyncType.EShift:
                {
                    FrameShiftSync shift = (FrameShiftSync)action;

                    // The shift animation runs on Action; the unit enters battle and, for the
                    // local player, the shift condition is checked.
                    Action.PlayShift(shift.hit, shift.hit_pos, shift.dst_pos, shift.attacker);

                    IsInBattle = true;
                    if (iRealId == scene.LocalPlayerId)
                    {
                        scene.CheckCondition(EConditionType.EShiftTimeLessThan);
                    }
                }
                return true;
            case EFrameSyncType.EHit:
                FrameHitSync hit = (FrameHitSync)action;
                // Energy is set to the absolute iEnergyAfter, and only when some energy was
                // regained.
                if (hit.iEnergyRegain > 0)
                {
                    CombatPart.SetAttribute(EnumAttrType.iCurEnergy, hit.iEnergyAfter);
                }
                if (hit.iHpRegain > 0)
                {
                    // HP regain is shown and added as a delta, and the hit's elements are attached
                    // only in this case.
                    Draw.AddPromptMsg(new CombatPromptMsg(this, Mathf.Abs(hit.iHpRegain), false, false, false, false));
                    CombatPart.ChangeAttribute(EnumAttrType.iCurrHp, hit.iHpRegain);
                    CombatPart.AttachElem(hit.skill_hit, hit.iBeginFrameo);
                }
                return true;
            case EFrameSyncType.EMove:
                FrameMoveSync move = (FrameMoveSync)action;

                // @server 服务器填充的数据不可靠，会受到丢失消息的影响，这里根据自己的移动状态再填一次
                if (move.fSpeed <= 0)
                {
                    move.fSpeed = CombatPart.fMoveSpeed * 0.001f;
                }

                switch (move.iType)
                {
                    case EMoveType.EJump:
                        {
                            JumpAction jump = new JumpAction(this, move);
                            // Jumps and walks are scheduled to end one frame after they begin.
                            move.iExpectedFameno = move.iBeginFrameo + 1;
                            return AttachAction(jump, move.iBeginFrameo, move.iExpectedFameno);
                        }
                    case EMoveType.EWalk:
                        {
                            MoveAction walk = new MoveAction(this, move);
                            move.iExpectedFameno = move.iBeginFrameo + 1;
                            return AttachAction(walk, move.iBeginFrameo, move.iExpectedFameno);
                        } 
                }
                // Any other move type attaches nothing and the method returns true at the end.
                break;
            case EFrameSyncType.ETravel:
                FrameTravelSync travel = (FrameTravelSync)action;
                // @server 服务器填充的数据不可靠，会受到丢失消息的影响，这里根据自己的移动状态再填一次
                if (travel.fSpeed <= 0)
                {
                    travel.fSpeed = CombatPart.fMoveSpeed * 0.001f;
                }
                Vector3 dir = travel.goalPos - Position.CurrPosition;
                dir.y = 0;
                float time = dir.magnitude / travel.fSpeed;
                // Example: begin frame 100, flat distance 3 at speed 2 gives 1.5 s, so the
                // expected frame is 100 + 15 = 115.
                travel.iExpectedFameno = (uint)(travel.iBeginFrameo + Mathf.CeilToInt(time * 10));//计时单位为100毫秒

                TravelAction t = new TravelAction(this, travel);
                
                return AttachAction(t, travel.iBeginFrameo, travel.iExpectedFameno);
            case EFrameSyncType.EStatusSync:
                {
                    // Units without a Status component ignore status messages.
                    if(Status != null)
                    {
                        FrameStatusSync status_sync = (FrameStatusSync)action;
                        Status.ModifyStatus(status_sync.iStatus);
                    }
                }
                return true;
            case EFrameSyncType.EAi:
                {
                    FrameAISync ai = (FrameAISync)action;
                    switch (ai.type)
                    {
                        case FrameAISync.AiType.EChat:
                            {
                                // The chat text goes to the scene listener with the unit's name,
                                // then shows as a bubble over the unit.
                                if (scene.unitChatDelegate != null)
                                {
                                    scene.unitChatDelegate(strName, ai.strMsg);
                                }

                                Draw.UpdateMonsterChat(ai.strMsg, ai.fDuration);//怪物气泡聊天框
                            }
                            break;
                        case FrameAISync.AiType.EStandy:
                            {
                                Action.PlayIdle(false);
                            }
                            break;
                    }
                }
                return true;
            case EFrameSyncType.ERevive:
                {
                    FrameReviveSync revive = (FrameReviveSync)action;
                    switch (revive.type)
                    {
                        // Type 0 heals in place: the prompt appears only when the new HP is above
                        // the current one, e.g. current 200 and new 500 shows 300, then HP is set
                        // to the sent value.
                        case 0:
                            VisualManager.Instance.PlaySpecialEffectBundle(Transform, "ztx_jiaxue");
                            if(revive.iCurrHp - CombatPart.iCurrHp > 0)
                            {
                                Draw.AddPromptMsg(new CombatPromptMsg(this, Mathf.Abs(revive.iCurrHp - CombatPart.iCurrHp), false, false, false, false));
                            }
                            CombatPart.SetAttribute(EnumAttrType.iCurrHp, revive.iCurrHp);
                            break;
                        case 1:
                            {
                                // Type 1 runs the full Relive only for units other than the local
                                // player, and is_dead is cleared only inside Relive; the HP sent
                                // in the message then overrides the full HP Relive applied.
                                if (iRealId != scene.LocalPlayerId)
                                {
                                    Relive();
                                }
                                CombatPart.SetAttribute(EnumAttrType.iCurrHp, revive.iCurrHp);
                                Draw.IsDeath = false;
                                if (PosSign)
                                {
                                    PosSign.IsDeath = false;
                                }
                            }
                            break;
                    }
                }
                return true;
            case EFrameSyncType.EEmit:
            {
                    FrameEmitSync emit = (FrameEmitSync)action;
                    // Emits are matched to the skill through the attack cache filled by
                    // AddAttackCache; an unknown cast id or skill is dropped but still reported as
                    // handled.
                    AttackCache cache = GetAttackCacheByAttackNumber(emit.iCastId);
                    if (cache == null)
                    {
                        return true;
                    }
                    Skill skill = FightManager.Instance.GetSkill(cache.iBaseSkillId);
                    if (skill == null)
                    {
                        return true;
                    }
                    BulletManager.Instance.EmitBullet(this, skill, emit.sEmiterBaseId, emit.sBulletIndex, emit.pos, emit.dir);
                }
                return true;
            case EFrameSyncType.EAppendBonus:
                {
                    FrameAppendBonusSync append_bonus = (FrameAppendBonusSync)action;
                    // Bonuses are tracked by refid, so ERemoveBonus later removes exactly the
                    // bonus this added.
                    CombatPart.AppendAttrBonus(append_bonus.iBonusRefid, append_bonus.attrName, append_bonus.iBonusValue, append_bonus.bonusType);
                }
                break;
            case EFrameSyncType.ERemoveBonus:
                {
                    FrameRemoveBonusSync remove_bonus = (FrameRemoveBonusSync)action;
                    CombatPart.RemoveAttrBonus(remove_bonus.iBonusRefid);
                }
                break;
            }
            return true;
        }

        public void Relive()
        {
            Vector3 position = Position.CurrPosition;
            // The unit is snapped to the terrain before anything else so the revival effect plays
            // on the ground.
            Utils.GetTerrainPos(ref position, RealScale, uType);
            Position.CurrPosition = position;

            Action.ResetStatus();

            // HP and energy are raised by their maximum values through ChangeAttribute, the same
            // delta call used for HP regain.
            CombatPart.ChangeAttribute(EnumAttrType.iCurrHp, CombatPart.iMaxHp);
            CombatPart.ChangeAttribute(EnumAttrType.iCurEnergy, CombatPart.iMaxEnergy);

            VisualManager.Instance.PlaySpecialEffectBundle(Transform, "ztx_fuhuo");

            // Clearing is_dead lets DoAction accept attacks and movement again.
            is_dead = false;

            if (Wing != null)
            {
                Wing.SetModelActive(true);
            }

            // Each revive listener is called through the interface it was fetched by.
            List<DomeComponent> comps = DomeComponentMeta.GetListenComponent(typeof(DomeSceneUnitReliveEvent));

            if (comps != null)
            {
                foreach (DomeComponent c in comps)
                {
                    (c as DomeSceneUnitReliveEvent).UnitRelive(this, DomeSceneCore.Instance);
                }
            }
        }

        public void StandBy()
        {
            // A one-frame standby starting at the scene's current frame; the Fabric's result is
            // ignored.
            CombatStandbyAction standby = new CombatStandbyAction();
            standby.iBeginFrameno = (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber;
            standby.iExpectedFrameno = standby.iBeginFrameno + 1;
            standby.iKeepTime = 1;
            AttachAction(standby, standby.iBeginFrameno, standby.iExpectedFrameno);
        }

        #region  framesync
        public uint GetAffairState(int frameno)
        {
            // The int frame is cast to uint, so a negative value such as -1 wraps to 4294967295.
            return fabric.GetAffairState((uint)frameno);
        }

        public uint GetActionState(int frameno)
        {
            return fabric.GetActionState((uint)frameno);
        }

        public bool AttachAffair(AffairBase new_affair, uint begin_frameno, uint expected_frameno = uint.MaxValue, int respect_group = 0, int squeeze_group = 0)
        { 
            if (new_affair == null)
            {
                return false;
            }
            //以帧编号作begin_time及frame_no

            uint cur_frameno = begin_frameno;
            // Ownership and timing fields are filled before the Fabric call; an expected frame of
            // uint.MaxValue leaves the affair without a set end.
            new_affair.iRefid = affairRefidIncr ++;
            new_affair.actor = this;
            new_affair.iBeginFrameno = begin_frameno;
            new_affair.iExpectedFrameno = expected_frameno;
            return fabric.AttachAffair(cur_frameno, begin_frameno, expected_frameno, new_affair.metainfo, respect_group, squeeze_group, new_affair);
        }

        public bool AttachAction(ActionBase new_action, uint begin_frameno, uint expected_frameno = uint.MaxValue)
        {
            if(new_action == null)
            {
                return false;
            }
            uint cur_frameno = begin_frameno;
            new_action.iRefid = actionRefidIncr++;
            new_action.actor = this;
            new_action.iBeginFrameno = begin_frameno;
            new_action.iExpectedFrameno = expected_frameno;
            // Same steps as AttachAffair without respect or squeeze groups.
            if (fabric.AttachAction(cur_frameno, begin_frameno, expected_frameno, new_action.metainfo, new_action))
            {
                return true;
            }
            return false;
        }

        public bool SqueezeAffair(AffairBase affair)
        {
            if (affair == null)
            {
                return false;
            }

            // Squeezing and finishing use the scene's current frame together with the item's own
            // begin frame, so the item must have been attached first for its iBeginFrameno to be
            // set.
            uint cur_frameno = (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber;
            return fabric.SqueezeAffair(cur_frameno, affair.iBeginFrameno, affair);
        }

        public bool SqueezeAction(ActionBase action)
        {
            if (action == null)
            {
                return false;
            }

            uint cur_frameno = (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber;
            return fabric.SqueezeAction(cur_frameno, action.iBeginFrameno, action);
        }

        public bool FinishAffair(AffairBase affair)
        {
            if (affair == null)
            {
                return false;
            }

            uint cur_frameno = (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber;
            return fabric.FinishAffair(cur_frameno, affair.iBeginFrameno, affair);
        }

        public bool FinishAction(ActionBase action)
        {
            if (action == null)
            {
                return false;
            }

            uint cur_frameno = (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber;
            return fabric.FinishAction(cur_frameno, action.iBeginFrameno, action);
        }
        #endregion
    }
}
