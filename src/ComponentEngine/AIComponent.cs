/*
 * Runs one unit's behaviour from a behavior tree and acts on the result. The scene's fixed update
 * re-runs the tree at most once per BehaviorTreeManager.LIMIT_TIME. Each run fills "next" lists of
 * action nodes, condition results and cooldown nodes. CheckConditionDif copies them into the
 * current set only when the target or a condition result changed, and CheckNodeQueue then runs the
 * current actions in order. The tree calls back into the public condition and action methods,
 * which read the hatred and friend lists kept current by Start, scene unit events and two distance
 * checkers, and attach movement or attack actions to the owning unit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace ComponentEngine
{
    /// <summary>
    /// AI组件
    /// </summary>
	public sealed class AIComponent : DomeComponent,
            DomeInterface,
            DomeSceneUnitAddedEvent, DomeSceneUnitRemovedEvent, DomeSceneUnitDiedEvent, DomeSceneUnitReliveEvent,
            DomeSceneFixedUpdateEvent,
            DomeUnitAddedEvent, DomeUnitRemovedEvent, DomeUnitDiedEvent, DomeUnitReliveEvent
    {
        /// <summary>
        /// Sentinel stored in curr_navigate_index once the last patrol point is reached. Navigate
        /// returns false while it is set. It is negative, so it can never equal a real array index.
        /// </summary>
        private const int FINISH_NAVIGATE_FLAG = -100;
        /// <summary>
        /// FixedUpdated subtracts 0.1 from this countdown on each call and skips the tree while it
        /// is positive, so the default 0.5 skips about five calls. Passing -1 holds the AI paused
        /// until this is called again, because the countdown only decrements values of zero or
        /// more.
        /// </summary>
        public void TriggerAiPause(float time = 0.5f)
        {
            AI_PAUSE = time;
        }
        #region member
        /// <summary>
        /// Looked up by the unit's script name in Init or by ChangeAiControl. While it is null,
        /// FixedUpdated never runs a tree.
        /// </summary>
        private BehaviorTree bt;
        //指定可用攻击目标的队列
		private List<string> strFixedTarget = new List<string>();
        //敌对目标
		private List<Hatreder> hatreds;
        //友方目标
		private List<Hatreder> friends;
        //当前脚本拥有者
		private DomeUnitCore currUnitCore;
        //目标
		private DomeUnitCore currTargetUnit;
		/// <summary>
		/// Set by SetTarget during a tree run. It becomes currTargetUnit only in CopyNextAiData.
		/// Until then, the target checks in the same run (distance, hp, armor) still read the
		/// previously committed target.
		/// </summary>
		private DomeUnitCore nextTargetUnit;
        //阵营
        private short bCamp;
        //警戒范围
        private float fAlertRange;
        //追逐范围
        private float fChaseRange;
        /// <summary>
        /// Scene cached in Init. Start and CheckEnemyNear enumerate units from it, and BackToBorn
        /// asks it for event positions.
        /// </summary>
        private DomeSceneCore scene;
        //是否怪物要回出生点
        private bool moveToMonsterBornPos;
        
        /// <summary>
        /// 键值对 节点id,计数器
        /// </summary>
        private Dictionary<int, int> counterDict;
        /// <summary>
        /// 键值对 节点id,冷却剩余时间
        /// </summary>
        private Dictionary<int, float> cdTimeDict;
        /// <summary>
        /// AI运行计时
        /// </summary>
        private float fRunTime;
        //AI行走的状态
        private bool is_move_end = true;
        /// <summary>
        /// Kind of the last movement started. FinishMove reads it so that only a completed patrol
        /// leg advances the patrol index.
        /// </summary>
        private AIMoveType move_type;
        //巡逻点
        private Vector3[] navigate_points;
        //当前巡逻点
        private int curr_navigate_index;
        private Vector3 curr_navigate_point;
        /// <summary>
        /// True when this unit is the local player's own unit. TravelMove and SelectSkill branch on
        /// it.
        /// </summary>
        private bool localPlayer;
        /// <summary>
        /// Placed at enterBattlePos and not parented to the unit. It reports units leaving the
        /// chase range to ModifyUnit, which drops them from both lists.
        /// </summary>
        private DisChecker chaseChecker;
        /// <summary>
        /// Child of the unit, so it moves with it. It reports units entering the alert range to
        /// ModifyUnit.
        /// </summary>
        private DisChecker alertChecker;
        /// <summary>
        /// Resolved once in Init from iMasterRefId. While it is null, Follow does nothing and both
        /// master distance checks return false.
        /// </summary>
        private DomeUnitCore masterScript;
        /// <summary>
        /// Set from the chosen skill by SelectSkill and zero until then. WithinAttackRadius and
        /// Pursue use these ranges when no explicit radius is given, and use the minimum only when
        /// it is above zero.
        /// </summary>
        private float fMaxSkillRange;
        private float fMinSkillRange;
        private SkillData selectSkill;
        private List<SkillData> skillDatas;
        /// <summary>
        /// Position of the unit when Start ran. It is the centre of the chase range, the fallback
        /// wander centre, the BackToBorn goal and the reference for FarFormBorn.
        /// </summary>
        private Vector3 enterBattlePos;

        private bool isCurrActionCanIntupt = false;
        /// <summary>
        /// The "curr" containers hold the plan being executed. The "next" containers are handed by
        /// ref to bt.Run each accepted tick. CopyNextAiData copies next into curr element by
        /// element.
        /// </summary>
        private List<ConditionNode> currConditonList;
        private List<ConditionNode> nextConditonList;
        private List<BTNode> currColdNode;
        private List<BTNode> nextColdNode;
        private Queue<BTNode> nextNodesToDo;
        private Queue<BTNode> nodesToDo;
        /// <summary>
        /// Defaults to zero, so the AI may run on the first fixed update unless TriggerAiPause sets
        /// it.
        /// </summary>
        private float AI_PAUSE;
        #endregion

        #region AI 基于dome仿真
        /// <summary>
        /// Must run before Start, because it creates the friend and hatred lists that Start clears.
        /// An alert_radius of -1 means the unit's own CombatPart.fAlertRange is used.
        /// </summary>
        public void Init(DomeUnitCore core, List<SkillData> skillData, float alert_radius = -1)
        {

            hatreds = new List<Hatreder>();
            friends = new List<Hatreder>();
            strFixedTarget = new List<string>();
            nodesToDo = new Queue<BTNode>();
            nextNodesToDo = new Queue<BTNode>();
            currConditonList = new List<ConditionNode>();
            nextConditonList = new List<ConditionNode>();
            currColdNode = new List<BTNode>();
            nextColdNode = new List<BTNode>();
            skillDatas = skillData;
            currUnitCore = core;
            bt = DomeSceneCore.behaviorTreeManager.GetBT(currUnitCore.strAiScript);
            counterDict = new Dictionary<int, int>();
            cdTimeDict = new Dictionary<int, float>();
            scene = DomeSceneCore.Instance;
            // Compares this unit's real id with the scene's local player id. The result decides
            // whether moves go through player input or directly attached actions.
            localPlayer = currUnitCore.iRealId == scene.LocalPlayerId;
            // True for every scene type except EWild. BackToBorn only looks up a nearby event
            // position when it is true.
            moveToMonsterBornPos =  scene.eSceneType != ESceneType.EWild;
            // Registers this component with DomeComponentMeta. Deactivated undoes it.
            DomeComponentMeta.RegistryObject(this);
            bCamp = currUnitCore.bCamp;
            fChaseRange = currUnitCore.CombatPart.fChaseRange;
            fAlertRange = alert_radius;
            masterScript = DomeSceneCore.Instance.GetUnitByRefid(core.iMasterRefId);
            // The exact -1 comparison matches the parameter default. Any other value, including
            // other negatives, is used as given.
            if (alert_radius == -1)
            {
                fAlertRange = currUnitCore.CombatPart.fAlertRange;
            }
            // Raises the chase range to at least the alert range. For example, alert 8 and chase 5
            // make the chase range 8.
            if (fChaseRange < fAlertRange)
            {
                fChaseRange = fAlertRange;
            }
            // Patrol points come from the unit core. Patrolling always starts again from the first
            // point.
            navigate_points = core.patrols;
            curr_navigate_index = 0;
        }

        /// <summary>
        /// Clears the moving flag so movement nodes can issue a new move. When a patrol leg reached
        /// its end, it advances to the next point. For example, with 3 points, finishing the third
        /// leg makes the index 3, which is at least the length. The index is then set to the finish
        /// flag and the EFinishEscort condition is raised with this unit's base id.
        /// </summary>
        public void FinishMove(bool to_end)
        {
            is_move_end = true;
            if (to_end)
            {
                switch (move_type)
                {
                    case AIMoveType.ENavigate:
                        curr_navigate_index++;
                        if (curr_navigate_index >= navigate_points.Length)
                        {
                            curr_navigate_index = FINISH_NAVIGATE_FLAG;
                            DomeSceneCore.Instance.CheckCondition(EConditionType.EFinishEscort, currUnitCore.iBaseId);
                        }
                        break;
                }
            }
        }

        public override void Deactivated()
        {
            // Destroys both checker objects. The alert checker is detached from the unit's
            // transform before it is destroyed. The component is then unregistered.
            base.Deactivated();
            if (chaseChecker != null)
            {
                GameObject.Destroy(chaseChecker.gameObject);
            }
            if (alertChecker != null)
            {
                alertChecker.transform.parent = null;
                GameObject.Destroy(alertChecker.gameObject);
            }
            DomeComponentMeta.UnRegistryObject(this);
        }
        
        //每0.1秒运算一次AI的时间. 
		public void FixedUpdated(DomeSceneCore scene)
        {
            // The countdown runs before the born-animation check, so a pause keeps expiring while
            // the animation plays.
            if (AI_PAUSE >= 0)
            {
                AI_PAUSE -= 0.1f;
            }
            if (Entity.Action.IsPlayBornAnimation)
            {
                return;
            }
			// Skips while a pause is pending. The -1 case is the hold state set by
			// TriggerAiPause(-1).
			if(AI_PAUSE >0 || AI_PAUSE == -1)
			{
				return;
			}

            if (bt != null && !scene.GamePause)
            {

                // Throttled by real time since startup, not game time. However often this is
                // called, the tree runs at most once per LIMIT_TIME seconds.
                if (Time.realtimeSinceStartup - fRunTime > BehaviorTreeManager.LIMIT_TIME)
                {
                    fRunTime = Time.realtimeSinceStartup;
                    // bt.Run fills the three next containers and may call SetTarget and the
                    // condition methods on this component.
                    bt.Run(this, ref nextNodesToDo, ref nextConditonList, ref nextColdNode);
                    // Adopting a changed plan must happen before CheckNodeQueue. Otherwise the old
                    // plan's head node would run once more after its conditions stopped holding.
                    CheckConditionDif();
                    CheckNodeQueue();
                }
            }
        }

        //用来检查条件的改变. 是否停止原本的动作. 转为新的AI节点行为.
        public void CheckConditionDif()
        {
            // A new target always replaces the plan. The cooldown nodes of the plan being dropped
            // are charged first.
            if (currTargetUnit != nextTargetUnit)
            {
                CooldownNodeList();
                CopyNextAiData();
            }
            else
            {
                // An empty current condition list means the last plan finished or was cleared. The
                // new one is adopted without charging cooldowns again, since CheckNodeQueue
                // already charged them.
                if (currConditonList.Count == 0)
                {
                    CopyNextAiData();
                }
                else
                {
                    // Compares the condition paths pairwise by node id and result. For example,
                    // current [A:true, B:false] against next [A:true, B:true] differs at index 1,
                    // so the plan switches. When all pairs match, the running queue keeps going
                    // and the freshly computed queue is ignored, so an action in progress is not
                    // restarted.
                    if (currConditonList.Count != nextConditonList.Count)
                    {
                        CooldownNodeList();
                        CopyNextAiData();
                    }
                    else
                    {

                        for (int i = 0; i < currConditonList.Count; i++)
                        {
                            if ((currConditonList[i].iNodeId != nextConditonList[i].iNodeId) ||
                                 (currConditonList[i].result != nextConditonList[i].result))
                            {
                                CooldownNodeList();
                                CopyNextAiData();
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies element by element instead of swapping references. The next containers stay with
        /// bt.Run for the following tick, while the current ones keep their own entries. The node
        /// objects themselves are shared.
        /// </summary>
        private void CopyNextAiData()
        {
            currConditonList.Clear();
            currColdNode.Clear();
            nodesToDo.Clear();

            foreach (BTNode node in nextColdNode)
            {
                currColdNode.Add(node);
            }
            foreach (ConditionNode node in nextConditonList)
            {
                currConditonList.Add(node);
            }
            foreach (BTNode node in nextNodesToDo)
            {
                nodesToDo.Enqueue(node);
            }

            // The only place the chosen target becomes the committed target used by the condition
            // and action methods.
            currTargetUnit = nextTargetUnit;
        }

        /// <summary>
        /// 检查行为图计算出来的行为节点队列
        /// </summary>
        private void CheckNodeQueue()
        {
            // Runs actions from the head. True means the action is done, so it is dequeued and the
            // next one runs in the same tick. False stops the walk and leaves the node at the head
            // for the next accepted tick. For example, with [SelectSkill, Pursue, Cast],
            // SelectSkill completes but Pursue returns false while a move is issued, so Cast
            // waits.
            if (nodesToDo.Count > 0)
            {
                BTNode node = nodesToDo.Peek();
                while (node != null)
                {
                    if (BTInterface.CallFunction(this, node))
                    {
                        nodesToDo.Dequeue();
                        if (nodesToDo.Count > 0)
                        {
                            node = nodesToDo.Peek();
                        }
                        else
                        {
                            // After the last action, the cooldown nodes are charged and the
                            // conditions cleared. On the next accepted tick, CheckConditionDif
                            // then sees an empty list and adopts whatever the tree computes.
                            CooldownNodeList();
                            currConditonList.Clear();
                            currColdNode.Clear();
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        #endregion

        #region BT Interface 友好接口
        

		/// <summary>
		/// 改变AI控制
		/// </summary>
		/// <param name="ai">Ai.</param>
		public void ChangeAiControl(string ai)
        {
            // Replaces the tree and drops the current plan. Counters, cooldown times, the target
            // and the next containers are left as they are.
            bt = DomeSceneCore.behaviorTreeManager.GetBT(ai);
            currConditonList.Clear();
            currColdNode.Clear();
            nodesToDo.Clear();
        }

        public void Start(List<string> target = null)
        {
            // Records the battle entry point and rebuilds both lists from scratch. Every other
            // unit in the scene is offered to UnitAdded, which admits it only if it is within
            // alert range of the unit now and within chase range of the entry point.
            enterBattlePos = currUnitCore.Position.CurrPosition;
            strFixedTarget.Clear();
            friends.Clear();
            hatreds.Clear();
            if (target != null)
            {
                foreach(string name in target)
                {
                    strFixedTarget.Add(name);
                }
            }
            Dictionary<int, DomeComponentManager>.ValueCollection col = scene.GetAllUnits();
            foreach (DomeComponentManager unit in col)
            {
                if (unit == currUnitCore)
                {
                    continue;
                }
                if(!(unit is DomeUnitCore))
                {
                    continue;
                }
                UnitAdded((DomeUnitCore)unit, DomeSceneCore.Instance);
            }

            // The alert checker sits at the unit's origin, with the controller height as its
            // offset. It fires on entry within fAlertRange.
            GameObject alertObject = new GameObject();
            alertObject.name = "AlertChecker";
            alertObject.transform.parent = currUnitCore.Transform;
            alertObject.transform.localPosition = Vector3.zero;
            alertChecker = alertObject.AddComponent<DisChecker>();
            alertChecker.Init(ECheckerModel.EEnter, fAlertRange, new Vector3(0, currUnitCore.Controller.height, 0), ModifyUnit, -1);

            // The chase checker stays at the entry point in world space. It fires on exit beyond
            // fChaseRange, so targets that wander too far from where the fight began are dropped.
            GameObject checkerObject = new GameObject();
            checkerObject.name = string.Format("{0}_ChaseChecker", currUnitCore.strName);
            checkerObject.transform.position = enterBattlePos;
            chaseChecker = checkerObject.AddComponent<DisChecker>();
            chaseChecker.Init(ECheckerModel.EExit, fChaseRange, new Vector3(0, currUnitCore.Controller.height, 0), ModifyUnit, -1);
        }

        #region 仇恨机制
        /// <summary>
        /// 修改玩家对怪物的仇恨值
        /// </summary>
        public void ModifyHatred(DomeUnitCore unit, int hatre)
        {
            // Ignores null or dead units, negative amounts and units of the same camp. An existing
            // entry accumulates: 30 plus 20 becomes 50. A new entry must pass the fixed-target
            // name filter and be inside the chase range around the entry point.
            if (unit == null || unit.IsDead)
            {
                return;
            }
            if (hatre < 0 || unit.bCamp == currUnitCore.bCamp)
            {
                return;
            }
            bool find = false;
            foreach (Hatreder h in hatreds)
            {
                if (h.castUnit == unit)
                {
                    h.iHaterd += hatre;
                    find = true;
                    break;
                }
            }
            if (!find)
            {
                if (strFixedTarget.Count > 0)
                {
                    if (!strFixedTarget.Contains(unit.strName))
                    {
                        return;
                    }
                }
                if (!IsInChaseRange(unit))
                {
                    return;
                }
                hatreds.Add(new Hatreder(unit, hatre));
            }
        }

        /// <summary>
        /// Type 1 zeroes every entry. Any other type zeroes only the committed target's entry.
        /// Entries stay in the list, and the result is always true, so the tree treats it as done.
        /// </summary>
        public bool ClearHarted(byte type = 0)
        {
            if (type == 1)
            {
                foreach (Hatreder h in hatreds)
                {
                    h.iHaterd = 0;
                }
            }
            else
            {
                if (currTargetUnit != null)
                {
                    foreach (Hatreder h in hatreds)
                    {
                        if (h.castUnit == currTargetUnit)
                        {
                            h.iHaterd = 0;
                            break;
                        }
                    }
                }
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Orders higher threat first. On a tie, the unit nearer to this one comes first, compared
        /// by squared distance. For example, A 50 and B 80 puts B first; A 50 at distance 3 and B
        /// 50 at distance 5 compares 9 with 25, so A comes first. A tie with a missing position
        /// falls through and compares as equal.
        /// </summary>
        private int HatrederSort(Hatreder curr, Hatreder target)
        {
            if (curr.iHaterd == target.iHaterd)
            {
                if (curr.castUnit != null && curr.castUnit.Position != null && target.castUnit != null && target.castUnit.Position != null)
                {
                    Vector3 distCurr = curr.castUnit.Position.CurrPosition - currUnitCore.Position.CurrPosition;
                    Vector3 distTarget = target.castUnit.Position.CurrPosition - currUnitCore.Position.CurrPosition;
                    return distCurr.sqrMagnitude.CompareTo(distTarget.sqrMagnitude);
                }
            }
            return target.iHaterd.CompareTo(curr.iHaterd);
        }
        /// <summary>
        /// 选择攻击目标
        /// </summary>
        public bool SetTarget(byte camp = 1, short utype = 0, short stype = -1)
        {
            // Camp 1 picks from enemies, 2 from friends and 3 picks this unit itself. Any other
            // camp leaves no target and returns false. The choice is stored in nextTargetUnit even
            // when it is then rejected as dead or without a position.
            nextTargetUnit = null;
            switch (camp)
            {
                case 1://敌对目标(类型,身份), utype = 0 表示:无 ,1=玩家 , 2=怪物, stype , 1 = NPC, 2 = 群攻怪
                    // The local player's own unit sorts by Hatreder's default ordering. Every
                    // other unit uses the threat-then-distance order above.
                    if (currUnitCore.iRealId == DomeSceneCore.Instance.LocalPlayerId)
                    {
                        hatreds.Sort();//排序
                    }
                    else
                    {
                        hatreds.Sort(HatrederSort);
                    }
                    if (utype == 0)//无类型设定, 直接以仇恨值列表中的第一个单位
                    {
                        if (hatreds.Count > 0)
                        {
                            nextTargetUnit = hatreds[0].castUnit;
                        }
                    }
                    else//指定类型
                    {
                        // With stype -1, the first sorted enemy whose uType matches is chosen.
                        // Otherwise the first enemy matching both uType and iSmallType wins. If
                        // none matches both, the first enemy matching uType alone is the fallback.
                        if (stype == -1)
                        {
                            for (int i = 0; i < hatreds.Count; i++)
                            {
                                if ((short)hatreds[i].castUnit.uType == utype)
                                {
                                    nextTargetUnit = hatreds[i].castUnit;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            int secondTarget = -1;//选中一般目标,为满足小类型目标
                            bool hasSelected = false;//是否找到小类型目标
                            for (int i = 0; i < hatreds.Count; i++)
                            {
                                if ((short)hatreds[i].castUnit.uType == utype)
                                {
                                    if ((short)hatreds[i].castUnit.iSmallType == stype)
                                    {
                                        nextTargetUnit = hatreds[i].castUnit;
                                        hasSelected = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (secondTarget == -1)
                                        {
                                            secondTarget = i;//目标且不是小类型目标,设置二级目标
                                        }
                                    }
                                }
                            }
                            if (!hasSelected)
                            {
                                if (secondTarget != -1)
                                {
                                    nextTargetUnit = hatreds[secondTarget].castUnit; //选中二级目标
                                }
                            }
                        }
                    }
                    break;
                case 2://友方目标(类型,身份), utype = 0 表示:无 ,1=玩家 , 2=怪物, stype , 1 = NPC, 2 = 群攻怪
                    if (currUnitCore.iRealId == DomeSceneCore.Instance.LocalPlayerId)
                    {
                        friends.Sort();//排序
                    }
                    else
                    {
                        friends.Sort(HatrederSort);
                    }
                    if (utype == 0)//无类型设定, 直接以仇恨值列表中的第一个单位
                    {
                        if (friends.Count > 0)
                        {
                            nextTargetUnit = friends[0].castUnit;
                        }
                    }
                    else
                    {
                        // The friend search compares only iSmallType, not uType. The fallback is
                        // the first friend in sorted order of any type. For example, sorted [X
                        // small 1, Y small 2] with stype 2 gives Y, and with stype 3 gives X.
                        int secondfriends = -1; //好友二级目标
                        bool hasSelected = false;//是否找到小类型目标
                        for (int i = 0; i < friends.Count; i++)
                        {
                            if ((short)friends[i].castUnit.iSmallType == stype)
                            {
                                nextTargetUnit = friends[i].castUnit;
                                hasSelected = true;
                                break;
                            }
                            else
                            {
                                if(secondfriends == -1)
                                {
                                    secondfriends = i;
                                }
                            }
                        }
                        if (!hasSelected)
                        {
                            if(secondfriends != -1)
                            {
                                nextTargetUnit = friends[secondfriends].castUnit; //选中二级目标
                            }
                        }
                    }
                    break;
                case 3://自己
                    nextTargetUnit = currUnitCore;
                    break;
            } 

            if (nextTargetUnit == null)
            {
                return false;
            }
            if (nextTargetUnit.Position == null)
            {
                return false;
            }
            if (nextTargetUnit.IsDead)
            {
                return false;
            }
            return true;
        }

        public bool FarFormBorn()
        {
            // The squared distance to the entry point includes height and is compared with 25, so
            // this is true beyond 5 units.
            float dis = Vector3.SqrMagnitude(currUnitCore.Position.CurrPosition - enterBattlePos);
            return dis > 25;
        }
        /// <summary>
        /// Both bounds are inclusive fractions of max hp. For example, max 1000 with ratios 0.2 to
        /// 0.5 is true for 200 to 500.
        /// </summary>
        public bool CheckSelfHp(double min_ratio, double max_ratio)
        {
            int curr = currUnitCore.CombatPart.iCurrHp;
            int max = currUnitCore.CombatPart.iMaxHp;
            if (curr <= max * max_ratio && curr >= max * min_ratio)
            {
               return true;
            }
            return false;
            
        }

        /// <summary>
        /// Reads the committed target, not the one SetTarget just chose in this run. It is false
        /// when there is no target.
        /// </summary>
        public bool CheckTargetHp(double min_ratio, double max_ratio)
        {
            if (currTargetUnit == null)
            {
                return false;
            }
            
            int curr = currTargetUnit.CombatPart.iCurrHp;
            int max = currTargetUnit.CombatPart.iMaxHp;
            if (curr <= max * max_ratio && curr >= max * min_ratio)
            {
                return true;
            }
            return false;
        }

        public bool CheckSelfEnergy(double min_ratio, double max_ratio)
        {
            int curr = currUnitCore.CombatPart.iCurrEnergy;
            int max = currUnitCore.CombatPart.iMaxEnergy;
            if (curr <= max * max_ratio && curr >= max * min_ratio)
            {
                return true;
            }
            return false;
        }

        public bool CheckTargetEnergy(double min_ratio, double max_ratio)
        {
            if (currTargetUnit == null)
            {
                return false;
            }
            int curr = currTargetUnit.CombatPart.iCurrEnergy;
            int max = currTargetUnit.CombatPart.iMaxEnergy;
            if (curr <= max * max_ratio && curr >= max * min_ratio)
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// 检查护甲
		/// </summary>
		/// <returns><c>true</c>, if target armor was checked, <c>false</c> otherwise.</returns>
		public bool CheckTargetArmor(double min, double max)
		{
			// Unlike the hp and energy checks, these bounds are absolute armor values, not ratios.
			if(currTargetUnit == null)
			{
				return false;
			}
			if(currTargetUnit.CombatPart.iCurrArmor >= min && currTargetUnit.CombatPart.iCurrArmor <= max)
			{
				return true;
			}
			return false;
		}
        /// <summary>
        /// Horizontal distance only, with both bounds inclusive and compared squared. For example,
        /// min 2 and max 5 accept squared distances 4 to 25.
        /// </summary>
        public bool CheckDistance(double min_dist, double max_dist)
        {
            if (currTargetUnit != null)
            {
                Vector3 dis = currUnitCore.Position.CurrPosition - currTargetUnit.Position.CurrPosition;
                dis.y = 0;
                if (dis.sqrMagnitude >= min_dist * min_dist && dis.sqrMagnitude <= max_dist * max_dist)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Measures this unit against the master horizontally. It is false without a master.
        /// </summary>
        public bool CheckMasterDistance(double min_dist, double max_dist)
        {
            if (masterScript != null)
            {
                Vector3 dis = currUnitCore.Position.CurrPosition - masterScript.Position.CurrPosition;
                dis.y = 0;
                if (dis.sqrMagnitude >= min_dist * min_dist && dis.sqrMagnitude <= max_dist * max_dist)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Measures the committed target against the master, not against this unit. It needs both
        /// to be present.
        /// </summary>
        public bool CheckMasterAndTargetDistance(double min_dist, double max_dist)
        {
            if (masterScript != null && currTargetUnit != null)
            {
                Vector3 dis = currTargetUnit.Position.CurrPosition - masterScript.Position.CurrPosition;
                dis.y = 0;
                if (dis.sqrMagnitude >= min_dist * min_dist && dis.sqrMagnitude <= max_dist * max_dist)
                {
                    return true;
                }
                return false;
            }
            return false;
        }


        /// <summary>
        /// With the default -1, it is true only for a target whose bProfession equals -1.
        /// </summary>
        public bool CheckTargetPlayerClass(int pro = -1)
        {
            if (currTargetUnit != null)
            {
                if (currTargetUnit.bProfession == pro)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public bool CheckTargetMonsterType(int pro = -1)
        {
            if (currTargetUnit != null)
            {
                if (currTargetUnit.iSmallType == pro)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

		/// <summary>
		/// True when the unit reports any nonzero affair state for the given id.
		/// </summary>
		public bool CheckStatus(int buff = -1)
		{
            if (currUnitCore.GetAffairState(buff) != 0)
            {
                return true;
            }
            return false;
		}

        /// <summary>
        /// Counts units from the whole scene, not from the hatred list. A unit counts when it is
        /// not this unit, lies within the horizontal radius, is not on this unit's positive team id
        /// and is of another camp. A nonzero utype also requires a matching uType. For example,
        /// count 3 is true when three or more such units are found.
        /// </summary>
        public bool CheckEnemyNear(float radius, int count, short utype = 0)
        {
            int num = 0;

            Dictionary<int, DomeComponentManager>.ValueCollection col = scene.GetAllUnits();
            Vector3 dis = new Vector3();
            if (utype == 0)
            {
                foreach (DomeComponentManager unit in col)
                {
                    if (unit == null || unit.Position == null)
                    {
                        continue;
                    }
                    if (unit == currUnitCore)
                    {
                        continue;
                    }
                    if (!(unit is DomeUnitCore))
                    {
                        continue;
                    }
                    dis = unit.Position.CurrPosition - currUnitCore.Position.CurrPosition;
                    dis.y = 0;
                    if (dis.sqrMagnitude > radius * radius)
                    {
                        continue;
                    }
                    if (currUnitCore.iTeamId > 0 && currUnitCore.iTeamId == ((DomeUnitCore)unit).iTeamId)
                    {
                        continue;
                    }
                    if (((DomeUnitCore)unit).bCamp != bCamp)
                    {
                        num++;
                    }
                }
            }
            else
            {
                foreach (DomeComponentManager unit in col)
                {
                    if (unit == null || unit.Position == null)
                    {
                        continue;
                    }
                    if (unit == currUnitCore)
                    {
                        continue;
                    }
                    if (!(unit is DomeUnitCore))
                    {
                        continue;
                    }
                    if ((short)unit.uType != utype)
                    {
                        continue;
                    }
                    dis = unit.Position.CurrPosition - currUnitCore.Position.CurrPosition;
                    dis.y = 0;
                    if (dis.sqrMagnitude > radius * radius)
                    {
                        continue;
                    }
                    if (currUnitCore.iTeamId > 0 && currUnitCore.iTeamId == ((DomeUnitCore)unit).iTeamId)
                    {
                        continue;
                    }
                    if (((DomeUnitCore)unit).bCamp != bCamp)
                    {
                        num++;
                    }
                }
            }
            if (num >= count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Full 3D distance with an inclusive bound, unlike the horizontal checks elsewhere.
        /// </summary>
        private bool InRange(Vector3 start, Vector3 target, float radius)
        {
            if ((start - target).sqrMagnitude <= radius * radius)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A radius of zero or less uses the selected skill's maximum range and enables the minimum
        /// band when the minimum is above zero. This unit's RealScale is added to the outer radius
        /// only. For example, max 4, min 1.5 and scale 0.5 accept distances from 1.5 to 4.5. An
        /// explicit positive radius skips the minimum check.
        /// </summary>
        public bool WithinAttackRadius(float radius = -1)
        {
            if (currTargetUnit == null)
            {
                return false;
            }
            bool isMinFlag = false;
            if (radius <= 0)
            {
                radius = fMaxSkillRange;
                isMinFlag = fMinSkillRange > 0;
            }
            radius += currUnitCore.RealScale;
            // When even the scaled radius is not positive, the target always counts as in range.
            if (radius <= 0)
            {
                return true;
            }
            if (InRange(currUnitCore.Position.CurrPosition, currTargetUnit.Position.CurrPosition, radius))
            {
                if (isMinFlag)
                {
                    radius = fMinSkillRange;
                    if (radius <= 0 || !InRange(currUnitCore.Position.CurrPosition, currTargetUnit.Position.CurrPosition, radius))
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
            return false;
        }
        
        //属性类节点
        public bool SetHp(float ratio = 0.1f)
        {
            // Sets current hp to a fraction of max, truncated to an int. For example, 0.1 of 1005
            // gives 100.
            currUnitCore.CombatPart.SetAttribute(EnumAttrType.iCurrHp, (int)(currUnitCore.CombatPart.iMaxHp * ratio)); 
            return true;
        }

        //巡逻
        public bool Navigate(float speed = -1, float scale = 1, int action_flag = 1)
        {
            // Returns false once patrolling has finished. While a move is running it returns true,
            // so the queue moves on. Otherwise it returns what TravelMove returns for the current
            // patrol point; on the tick a move is issued, that is false when this unit isn't the
            // local player online.
            if (curr_navigate_index == FINISH_NAVIGATE_FLAG)
            {
                return false;
            }

            if (!is_move_end)
            {
                return true;
            }

            if (navigate_points == null || navigate_points.Length < 1 || curr_navigate_index >= navigate_points.Length)
            {
                return false;
            }

            Vector3 end = navigate_points[curr_navigate_index];
            move_type = AIMoveType.ENavigate;
            return TravelMove(end, speed, scale, (byte)action_flag);
        }

        /// <summary>
        /// Returns true, so the node is treated as done, when there is no target, when the target
        /// has no position, or when it is inside the wanted band. The target's RealScale, not this
        /// unit's, widens the radius. This method doesn't check is_move_end, so it issues a new
        /// move on every accepted tick while out of range.
        /// </summary>
        public bool Pursue(double radius = -1, float speed = -1, float scale = 1, int action_flag = 1)
        {
            if (currTargetUnit == null)
            {
                return true;
            }
            bool isMinFlag = false;
            if (radius == -1)
            {
                radius = fMaxSkillRange;
                isMinFlag = fMinSkillRange > 0;
            }
            radius += currTargetUnit.RealScale;
            if (currTargetUnit.Position == null)
            {
                return true;
            }
            if(InRange(currUnitCore.Position.CurrPosition, currTargetUnit.Position.CurrPosition, (float)radius))
            {
                if (isMinFlag)
                {
                    radius = fMinSkillRange;
                    if (radius <= 0)
                    {
                        return true;
                    }
                    else if(!InRange(currUnitCore.Position.CurrPosition, currTargetUnit.Position.CurrPosition, (float)radius))
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            // Asks the target for a spot around it. With a minimum band, the spot is at the
            // minimum range plus the target's scale. Otherwise it is at the radius minus the
            // smaller of 20% of it and 1. For example, radius 4.5 gives 3.6 and radius 10 gives 9.
            Vector3 pos = currTargetUnit.AroundPos.GetPos(currUnitCore, isMinFlag ? fMinSkillRange + currTargetUnit.RealScale : (float)(radius - Mathf.Min((float)radius * 0.2f, 1f)));

            move_type = AIMoveType.EPurse;
            return TravelMove(pos, speed, scale, (byte)action_flag);
        }

        /// <summary>
        /// 跟随
        /// </summary>
        public bool Follow(byte type, double radius = 5, float speed = -1, float scale = 1, int action_flag = 1)
        {
            // This unit's scale widens the radius. Inside it, the node is done. Otherwise the unit
            // moves to the point at that radius from the master, along the line toward where it
            // now stands. For example, radius 5 plus scale 0.5 puts a unit 10 away at 5.5 from the
            // master.
            if (!is_move_end)
            {
                return true;
            }

            if (masterScript != null)
            {
                if(masterScript.Position == null)
                {
                    return true;
                }
                radius += currUnitCore.RealScale;
                Vector3 direction = currUnitCore.Position.CurrPosition - masterScript.Position.CurrPosition;
                if (direction.sqrMagnitude < radius * radius)
                {
                    return true;
                }
                Vector3 target = masterScript.Position.CurrPosition + (direction.normalized * (float)radius);
                move_type = AIMoveType.EFollow;
                return TravelMove(target, speed, scale, (byte)action_flag);
            }
            return true;
        }

        public bool FollowOrder(double radius = 10)
        {
            return true;
        }

        /// <summary>
        /// Type 0 centres on the committed target when there is one, else on the entry point; other
        /// types use the entry point. The offset has a random heading on the horizontal plane and a
        /// random length below the radius. CheckPos then keeps the point off level geometry.
        /// </summary>
        public bool Wander(int type = 0, double radius = 10, int time = 5, float speed = -1, float scale = 1, int action_flag = 1)
        {
            if (!is_move_end)
            {
                return true;
            }

            Vector3 pos = enterBattlePos;
            //type == 0: 目标仇恨区域--以目标为中心如果type = 1:则以自身为中心
            if (type == 0)
            {
                if (currTargetUnit)
                {
                    pos = currTargetUnit.Position.CurrPosition;
                }
            }

            Quaternion q = Quaternion.Euler(0, Random.value * 360, 0);
            pos = pos + q * Vector3.forward * (Random.value * (float)radius);

            move_type = AIMoveType.EWender;
            pos = CheckPos(currTargetUnit != null ? currTargetUnit.Position.CurrPosition : enterBattlePos, pos, currUnitCore.RealScale);
            return TravelMove(pos, speed, scale, (byte)action_flag);
        }

        /// <summary>
        /// 聊天
        /// </summary>
        public bool Chat(string chat, float keep_time = 3)
        {
            // Shows the line over the unit only for non-empty text. It always reports done.
            if (chat != null && chat != string.Empty)
            {
                currUnitCore.Draw.UpdateMonsterChat(chat, keep_time);
            }
            return true;
        }

        /// <summary>
        /// Only acts when the committed target is inside the radius. It moves to the point just
        /// beyond the radius along the away direction: radius plus the smaller of 10% of it and 1.
        /// For example, radius 6 gives 6.6 and radius 20 gives 21. The collision check runs from
        /// the target's position.
        /// </summary>
        public bool Flee(float radius = -1, float speed = -1, float scale = 1, int action_flag = 1)
        {
            if (!is_move_end)
            {
                return true;
            }

            if (currTargetUnit != null)
            {
                if (currTargetUnit.Position == null)
                {
                    return true;
                }
                Vector3 direction = currUnitCore.Position.CurrPosition - currTargetUnit.Position.CurrPosition;
                if (direction.sqrMagnitude >= radius * radius)
                {
                    return true;
                }
                else
                {
                    Vector3 target = currTargetUnit.Position.CurrPosition + (direction.normalized * (radius + Mathf.Min(0.1f * radius, 1f)));
                    move_type = AIMoveType.EFlee;
                    target = CheckPos(currTargetUnit.Position.CurrPosition, target, currUnitCore.RealScale);
                    return TravelMove(target, speed, scale, (byte)action_flag);
                }
            }
            return true;
        }

        //战斗类节点
        public bool SelectSkill(int skill)
        {
            // Looks for a skill whose base id equals the argument. Failing that, the argument is
            // taken as a 1-based index. For example, ids [101, 102, 103] with argument 2 give 102.
            // For the local player, a skill it lacks energy for, or one still cooling down, is
            // replaced by the first skill. An empty list leaves the ranges unchanged.
            if (skillDatas.Count > 0)
            {
                selectSkill = null;
                //找出指定的技能, 不存在的话返回能放的技能
                foreach (SkillData sd in skillDatas)
                {
                    if (sd.iBaseSkillId == skill)
                    {
                        selectSkill = sd;
                        break;
                    }
                }
                if (selectSkill == null)
                {
                    if (skill <= skillDatas.Count)
                    {
                        selectSkill = skillDatas[skill - 1];
                    }
                }
                if(selectSkill != null)
                {
                    if (localPlayer)
                    {
                        if (currUnitCore.CombatPart.iCurrEnergy < selectSkill.iCostEnergy || Time.time - selectSkill.lastColdTime < selectSkill.fCurrColdTime)
                        {
                            selectSkill = skillDatas[0];
                        }
                    }
                }
                else
                {
                    selectSkill = skillDatas[0];
                }
                // Copies the chosen skill's ranges for WithinAttackRadius and Pursue.
                fMaxSkillRange = selectSkill.fMaxAttackRange;
                fMinSkillRange = selectSkill.fMinAttackRange;
            }
            return true;
        }

        /// <summary>
        /// The local player's own unit sends the skill through scene attack input and is done.
        /// Other units build a frame attack aimed at the committed target's current position.
        /// </summary>
        public bool Cast()
        {
            if (selectSkill == null)
            {
                return true;
            }
            if (currUnitCore.iRealId == DomeSceneCore.Instance.LocalPlayerId)
            {
                DomeSceneCore.Instance.ReceiveAttackInput(selectSkill.iBaseSkillId, selectSkill.iPos, true);
                return true;
            }
            if (currTargetUnit == null || currTargetUnit.Position == null)
            {
                return true;
            }
            FrameAttackSync frame_attack = new FrameAttackSync(currUnitCore.iRealId, (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber);
            frame_attack.iSkillId = selectSkill.iBaseSkillId;
            frame_attack.iAttackNumber = currUnitCore.AttackNumber;
            frame_attack.iActionBaseId = -1;
            frame_attack.hadTargetPos = true;
            frame_attack.goalPos = currTargetUnit.Position.CurrPosition;
            // The attack counter advances only when the unit accepts the action. A rejected attack
            // returns false, so the node stays at the head of the queue and is retried.
            if (currUnitCore.DoAction(frame_attack, DomeSceneCore.Instance))
            {
                currUnitCore.AttackNumber++;
                return true;
            }
            return false;
        }

        public bool Forhelp(int number = 10)
        {
            return true;
        }

        public bool ForProtest(int count = 1, float speed = -1, float scale = 1, int action_flag = 1)
        {
            return true;
        }

        //场景类

        public bool Summon(int summonId, int flag = 0)
        {
            // Raises the scene's born-monster event with the summon id and flag. It always reports
            // done.
            DomeSceneCore.Instance.EventTriggerDelegate(EEventType.EBornMonster, summonId, flag);
            return true;
        }

        public bool DeadSummon(float ratio, int summonId)
        {
            return true;
        }

        //躲避一定范围内的单位
        public bool Dodge(float radius, float speed = -1, float scale = 1, int action_flag = 1)
        {
            // Like Flee, but this unit's scale widens the radius and the collision check runs from
            // this unit's own position. For example, radius 3 and scale 0.5 give 3.5, and the goal
            // is 3.85 from the target.
            if (!is_move_end)
            {
                return true;
            }
            if (!is_move_end)
            {
                return false;
            }

            if (currTargetUnit != null)
            {
                if (currTargetUnit.Position == null)
                {
                    return true;
                }
                radius += currUnitCore.RealScale;
                Vector3 direction = currUnitCore.Position.CurrPosition - currTargetUnit.Position.CurrPosition;
                if (direction.sqrMagnitude >= radius * radius)
                {
                    return true;
                }
                else
                {
                    Vector3 target = currTargetUnit.Position.CurrPosition + (direction.normalized * (radius + Mathf.Min(0.1f * radius, 1f)));
                    target = CheckPos(currUnitCore.Position.CurrPosition, target, currUnitCore.RealScale);
                    move_type = AIMoveType.EDodge;
                    return TravelMove(target, speed, scale, (byte)action_flag);
                }
            }
            return true;
        }

        //消失
        public bool Dispper(int dtype = 0, int award = 0)
        {
            // Issues a death action for this unit through the same frame-sync path used for
            // attacks. It always reports done.
            FrameDeathSync frame_death = new FrameDeathSync(currUnitCore.iRealId, (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber);
            frame_death.iBigType = 5;
            currUnitCore.DoAction(frame_death, DomeSceneCore.Instance);
            return true;
        }

        public bool BackToBorn()
        {
            // The goal is normally the entry point. For the local player's own unit in a non-wild
            // scene, the scene's nearest event position may replace it. Within a squared distance
            // of 0.1 of the goal, the node is done. The speed of 0 makes TravelMove use the unit's
            // move speed.
            Vector3 curr = currUnitCore.Position.CurrPosition;
            Vector3 enterPos = enterBattlePos;
            //怪物有事件时不需要回到出生点
            if (localPlayer && moveToMonsterBornPos)
            {
                if (moveToMonsterBornPos)
                {
                    scene.GetNearestEventPos(curr, ref enterPos);
                }
            }
            	
            if (Vector3.SqrMagnitude(enterPos - curr) <= 0.1f)
            {
                return true;
            }
            move_type = AIMoveType.EBackToBorn;
            return TravelMove(enterPos, 0, 1, 1);
        }
        #endregion

        #region 通用节点
        public bool ResetCd()
        {
            // Clears every cooldown timestamp, so each Cooldown node passes until it is charged
            // again. Counters are kept.
            cdTimeDict.Clear();
            return true;
        }

        //冷却结束处理
        private void CooldownNodeList()
        {
            // Charges the plan's cooldown nodes when it completes or is replaced. Decorate nodes
            // add one to their counter; Cooldown nodes record the current Time.time. For example,
            // a decorate node charged twice holds 2, so Counter(id, 2) then fails.
            if (currColdNode.Count > 0)
            {
                foreach (BTNode node in currColdNode)
                {
                    switch (node.type)
                    {
                        case EBehaviorNodeType.Decorate: //满足次数限制计数加1
                            if (counterDict.ContainsKey(node.id))
                            {
                                int count = counterDict[node.id];
                                count++;
                                counterDict[node.id] = count;
                            }
                            else
                            {
                                counterDict.Add(node.id, 1);
                            }
                            break;
                        case EBehaviorNodeType.Cooldown://冷却计时初始化
                            if (cdTimeDict.ContainsKey(node.id))
                            {
                                cdTimeDict[node.id] = Time.time;
                            }
                            else
                            {
                                cdTimeDict.Add(node.id, Time.time);
                            }
                            break;
                    }
                }
                currColdNode.Clear();
            }
        }
        /// <summary>
        /// 计时器, 是否达到冷却时间.
        /// </summary>
        public bool Cooldown(BTNode node)
        {
            // Passes when the node was never charged or at least cdTime has passed since its
            // stamp. For example, cdTime 5 stamped at 10 fails until time 15.
            if (node == null)
            {
                return false;
            }
            if (cdTimeDict.ContainsKey(node.id) && Time.time - cdTimeDict[node.id] < node.cdTime)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 计数器, 是否达到计数限制.
        /// </summary>
        public bool Counter(int nodeId, int time)
        {
            // Fails once the node's counter has reached the limit. A node never charged always
            // passes.
            if (counterDict.ContainsKey(nodeId) && counterDict[nodeId] >= time)
            {
                return false;
            }
            return true;
        }

        public bool CombatStandBy(float time = 0)
        {
            // Attaches a combat standby action starting at the current frame. The result is
            // whether the unit accepted it.
            CombatStandbyAction standbyAction = new CombatStandbyAction();
            standbyAction.iBeginFrameno = (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber;
            standbyAction.Init(1);
            return currUnitCore.AttachAction(standbyAction, standbyAction.iBeginFrameno, standbyAction.iExpectedFrameno);
        }

        public bool TrueNode()
        {
            return true;
        }
        #endregion

        #region 一些实现方法
        protected bool TravelMove(Vector3 dis, float speed, float scale, byte action_flag)
        {
            // Outside a local instance, the local player's own unit moves through scene waypoint
            // input and reports done.
            if (localPlayer && !DomeSceneCore.Instance.IsLocalFuben)
            {
                DomeSceneCore.Instance.ReceiveMoveInput(currUnitCore.Position.CurrPosition, dis, EMoveType.EWaypoint, true);
                return true;
            }

            TravelAction newAction = new TravelAction(currUnitCore);
            newAction.iBeginFrameno = (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber;
            newAction.fSpeed = speed;
            newAction.fAnimationSpeed = scale;
            newAction.actionFlag = action_flag;
            newAction.isAiControl = true;
            // A non-positive speed falls back to the unit's move speed scaled by 0.001.
            if (newAction.fSpeed <= 0)
            {
                newAction.fSpeed = Entity.CombatPart.fMoveSpeed * 0.001f;
            }

            newAction.goalPos = dis;
            // Only the horizontal distance sets the duration, so height differences don't lengthen
            // the move.
            dis = newAction.goalPos - Entity.Position.CurrPosition;
            dis.y = 0;
            // The frame count is the horizontal distance over the speed, times 10,
            // rounded up. For example, distance 4 at speed 2 gives dt 2, which is 20 frames.
            float dt = dis.magnitude / newAction.fSpeed;
            newAction.iExpectedFrameno = (uint)(newAction.iBeginFrameno + Mathf.CeilToInt(dt * 10));
            //避免出现 开始时间帧数 == 结束时间帧数 现象.
            if (newAction.iExpectedFrameno == newAction.iBeginFrameno)
            {
                newAction.iExpectedFrameno = newAction.iBeginFrameno + 1;
            }

            // The moving flag is set only when the unit accepts the action. Either way this path
            // returns false, so a movement node stays queued until a later tick, when methods that
            // check is_move_end report done.
            if (currUnitCore.AttachAction(newAction, newAction.iBeginFrameno, newAction.iExpectedFrameno))
            {
                is_move_end = false;
            }
            return false;
        }
        #endregion

        #region 单位相关的接口
        public void UnitDied(DomeUnitCore unit, DomeSceneCore unitManager)
        {
            // A dead unit leaves both lists. It is cleared as the committed target if it was one.
            if (unit == null)
            {
                return;
            }
            RemoveUnit(unit);
        }

        /// <summary>
        /// Callback for both checkers. An entry still needs the chase-range test around the entry
        /// point before it is listed. An exit removes the unit whatever its distance.
        /// </summary>
        public void ModifyUnit(bool enter, DomeUnitCore unit, int event_id)
        {
            if (unit == null || unit.Position == null)
            {
                return;
            }
            if (enter)
            {
                if (!IsInChaseRange(unit))
                {
                    return;
                }
                UnitAdded(unit);
            }
            else
            {
                UnitRemoved(unit, DomeSceneCore.Instance);
            }
        }

        public void UnitRemoved(DomeUnitCore unit, DomeSceneCore unitManager)
        {
            if (unit == null)
            {
                return;
            }
            RemoveUnit(unit);
        }

        private void RemoveUnit(DomeUnitCore unit)
        {
            // Removes the first matching entry from each list. The break is needed because the
            // list changes during the loop. Only the committed target is cleared; a pending
            // nextTargetUnit is left as it is.
            foreach (Hatreder h in hatreds)
            {
                if (h.castUnit == unit)
                {
                    hatreds.Remove(h);
                    break;
                }
            }
            foreach (Hatreder f in friends)
            {
                if (f.castUnit == unit)
                {
                    friends.Remove(f);
                    break;
                }
            }
            if (unit == currTargetUnit)
            {
                currTargetUnit = null;
            }
        }

        public void UnitAdded(DomeUnitCore unit, DomeSceneCore unitManager)
        {
            // Used at Start and on relive, where no checker has fired. The unit must be in alert
            // range of this unit and in chase range of the entry point.
            if (!IsInAlertRange(unit))
            {
                return;
            }
            if (!IsInChaseRange(unit))
            {
                return;
            }
            UnitAdded(unit);
        }

        private bool IsInAlertRange(DomeUnitCore unit)
        {
            if (unit == null || unit.Position == null)
            {
                return false;
            }
            // Measured from this unit's current position on the horizontal plane, inclusive.
            Vector3 direction = unit.Position.CurrPosition - currUnitCore.Position.CurrPosition;
            direction.y = 0;
            //为仇恨距离添加一个范围
            if (direction.sqrMagnitude <= fAlertRange * fAlertRange)
            {
                return true;
            }
            return false;
        }

        private bool IsInChaseRange(DomeUnitCore unit)
        {
            if (unit == null || unit.Position == null)
            {
                return false;
            }
            // Measured from the entry point, not this unit, on the horizontal plane. Before Start
            // it measures from the zero vector.
            Vector3 direction = unit.Position.CurrPosition - enterBattlePos;
            direction.y = 0;
            if (direction.sqrMagnitude <= fChaseRange * fChaseRange)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// New entries start at zero threat, and units already listed are skipped. Enemies also
        /// pass the fixed target name filter. Friends include same-camp units with no range check
        /// here. A dead unit stays in the scene while it fades, but is no one's target or friend.
        /// </summary>
        public void UnitAdded(DomeUnitCore unit)
        {
            if (unit.IsDead)
            {
                return;
            }
            if (unit.bCamp != bCamp)
            {
				foreach(Hatreder h in hatreds)
				{
					if(h.castUnit == unit)
					{
						return;
					}
				}
                if (strFixedTarget.Count > 0)
                {
                    if (!strFixedTarget.Contains(unit.strName))
                    {
                        return;
                    }
                }
				Hatreder target = new Hatreder(unit,0);
				hatreds.Add(target);
            }
            else
            {
				foreach(Hatreder h in friends)
				{
					if(h.castUnit == unit)
					{
						return;
					}
				}
				Hatreder fri = new Hatreder(unit, 0);
                friends.Add(fri);
            }
        }
        public void UnitRelive(DomeUnitCore unit, DomeSceneCore unitManager)
        {
            // A relived unit is listed again only if it now passes both the alert-range and
            // chase-range tests.
            UnitAdded(unit, DomeSceneCore.Instance);
        }
        #endregion


        public Vector3 CheckPos(Vector3 start, Vector3 end, float radius)
        {
            // Pushes the goal a further radius beyond end, away from start, then linecasts between
            // this unit and that point on layers 1 and 2. The reverse cast finds a surface the
            // forward one misses, such as a collider the forward cast starts inside.
            Vector3 target = end + (end - start).normalized * radius;

            int targetLayer = 1 << 1 | 1 << 2;
            bool hit = false;
            RaycastHit hitInfo;
            if (Physics.Linecast(Entity.Position.CurrPosition, target, out hitInfo, targetLayer))
            {
                end = hitInfo.point;
                hit = true;
            }
            else if (Physics.Linecast(target, Entity.Position.CurrPosition, out hitInfo, targetLayer))
            {
                end = hitInfo.point;
                hit = true;
            }
            // On a hit, the goal becomes the hit point pulled back by the radius toward start on
            // the horizontal plane. For example, with radius 0.5 the unit stops 0.5 short of the
            // surface.
            if (hit)
            {
                Vector3 dis = start - end;
                dis.y = 0;
                end = end + dis.normalized * radius;
            }
            return end;


        }
			
    }
}
