/*
 * Defines the per-frame action records for frame-synced play. The base record holds the acting
 * role id, the begin frame, an expected frame and an end frame, and each subclass covers one kind
 * of action: role lists, attacks, hits with their separate damage and effect parts, shifts, moves,
 * travel, death, status, AI, revive, emit, bonus changes and dungeon star updates. Every subclass
 * constructor writes its own EFrameSyncType into actionType, so that tag names the concrete record
 * kind. Only attacks and moves work out an end frame here. Attacks get it from skill action times
 * through ComputeEndFrameo, and moves always end one frame after they begin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace ComponentEngine
{
    /// <summary>
    /// The base record never sets actionType itself and leaves it to the subclass constructors.
    /// </summary>
    public class FrameSync
    {
        public FrameSync(int role, uint begin)
        {
            iRole = role;
            iBeginFrameo = begin;
        }
        public int iRole;           // 同步角色ID
        public EFrameSyncType actionType; // 类型
        public uint iBeginFrameo;   // 开始帧
        public uint iExpectedFameno;   // 期待播放
        public uint iEndFameno; // 结束帧        
    }

    public class FrameRoleSync : FrameSync
    {
        public FrameRoleSync(int role, uint begin)
            : base(role, begin)
        {
            unitList = new List<int>();
            actionType = EFrameSyncType.ERoleSync;
        }
        public List<int> unitList;   // 角色list
    }    

    public class FrameAttackSync : FrameSync
    {
        /// <summary>
        /// The short form leaves the skill id, goal position and action base at their field
        /// defaults.
        /// </summary>
        public FrameAttackSync(int role, uint begin) : base(role, begin)
        {
            actionType = EFrameSyncType.EAttack;
        }
        public FrameAttackSync(int role, uint begin, int attackNumber, int skillId, Vector2 goal, int baseActionId) : base(role, begin) 
        {
            actionType = EFrameSyncType.EAttack;
            iAttackNumber = attackNumber;
            iSkillId = skillId;
            // The goal arrives in thousandths of a unit, and its y becomes the ground z axis. For
            // example, goal (1500, -2000) becomes (1.5, 0, -2).
            goalPos = new Vector3(goal.x*0.001f, 0, goal.y*0.001f);
            iActionBaseId = baseActionId;            
        }
        public int iAttackNumber;   // 攻击序号
        public int iSkillId;        // 技能编号        
        public byte iSkillType;         // 类型
        public float fSpeed = 1f;      // 速度倍数
        public Vector3 goalPos;        // 目标位置
        public Skill skillData;     // 技能数据
        /// <summary>
        /// With the default -1, ComputeEndFrameo matches no action segment, so the attack ends one
        /// frame after it begins.
        /// </summary>
        public int iActionBaseId = -1;   // 行为基准编号
        public bool hadTargetPos;

        /// <summary>
        /// Adds up the times of the actions that belong to the segment chosen by iActionBaseId,
        /// turns the total into frames and sets iEndFameno relative to iBeginFrameo.
        /// </summary>
        public void ComputeEndFrameo()
        {
            float val = 0f;
            int baseId = 1;
            // Looks up the skill and caches it in skillData. If there is no skill, the method
            // returns early and iEndFameno keeps its current value, which is 0 unless set
            // elsewhere.
            skillData = FightManager.Instance.GetSkill(iSkillId);
            if (skillData == null)
            {
                return;
            }
            List<Action> l = skillData.actions;
            for (int i = 0; i < l.Count; i++)
            {
                // The first action and every click-triggered action open a new segment. baseId
                // numbers these segments from 1.
                if (i == 0 || l[i].triger_mode == ActionTriggerMode.Click)
                {
                    // Segments before the requested one are passed over without counting their
                    // time.
                    if (iActionBaseId > baseId)
                    {
                        ++baseId;
                    }
                    else if (iActionBaseId == baseId)
                    {
                        // The opening action of the requested segment always counts.
                        val += l[i].time;
                        ++baseId;
                    }
                    else
                    {
                        // Reaching any segment after the requested one ends the scan. When
                        // iActionBaseId is below 1, as with -1, the first action already ends it.
                        break;
                    }
                }
                else
                {
                    // A follow-up action counts only after the requested segment has been entered,
                    // so baseId is above iActionBaseId, and only if it cannot be skipped.
                    // Follow-ups of earlier segments see baseId at or below iActionBaseId and are
                    // left out.
                    if (!l[i].can_skip && baseId > iActionBaseId)
                    {
                        val += l[i].time;
                    }
                }
            }
            // Each unit of action time counts as ten frames, rounded up. Example: actions [first
            // 0.5, follow-up 0.25 not skippable, click 0.75] with iActionBaseId 1 give 0.75, which
            // becomes 7.5 and rounds up to 8. With iActionBaseId 2 the first action is passed
            // over, the follow-up is excluded and the click adds 0.75, which also gives 8.
            int over = Mathf.CeilToInt(val * 10f);

            // A total of zero still gives a duration of one frame, so the end frame is always
            // after the begin frame.
            iEndFameno = (uint)(iBeginFrameo + (over > 0 ? over : 1));
        }
    }

    public class FrameHitSync : FrameSync
    {
        public FrameHitSync(int role, uint begin) : base(role, begin)
        {
            actionType = EFrameSyncType.EHit;
        }

        public int iAttackNumber; // 攻击编号
        public short iEmiterBaseId;    // 基准编号
        public short iBulletIndex;     // 子弹索引
        public int iEnergyRegain;   // 能量恢复
        public int iEnergyAfter;    // 能量剩余状态
        public int iHpRegain;     //  生命恢复
        public Hit skill_hit;   // hit        

        /// <summary>
        /// 直接技能效果
        /// </summary>
        public Dictionary<int, HitDamage> hurts;
        /// <summary>
        /// 冲锋技能效果
        /// </summary>
        public List<FrameShiftSync> shifts;
        /// <summary>
        /// 闪避
        /// </summary>
        public List<int> dodges;
        /// <summary>
        /// 效果
        /// </summary>
        public List<HitEffect> effects;

        /// <summary>
        /// 伤害效果
        /// </summary>
        public class HitDamage
        {
            public int iRole;
            public int iCast;
            public int iHurt;
            public int iFactor;
            public int iHpAfter;
            public int iElemBaseid;
        }
        /// <summary>
        /// facade效果
        /// </summary>
        public class HitEffect
        {
            public int iRole;
            public int iElemBaseId;
        }
    }

    public class FrameHitEffectSync : FrameSync
    {
        /// <summary>
        /// Copies only the element id and the hit from the shared effect entry. iHurt, iFactor,
        /// iHpAfter and castUnit are left for the caller to fill in.
        /// </summary>
        public FrameHitEffectSync(int role, uint begin, FrameHitSync.HitEffect effect, Hit skill_hit)
            : base(role, begin)
        {
            actionType = EFrameSyncType.EHitEffect;
            // A null effect still produces a tagged record, but iElemBaseId stays 0 and skill_hit
            // stays null.
            if (effect == null)
            {
                return;
            }
            iElemBaseId = effect.iElemBaseId;
            this.skill_hit = skill_hit;
        }
        public int iHurt;
        public int iElemBaseId;
        public int iFactor;
        public int iHpAfter;
        public DomeUnitCore castUnit;
        public Hit skill_hit;        
    }
    public class FrameHitDamageSync : FrameSync
    {

        public FrameHitDamageSync(int role, uint begin, FrameHitSync.HitDamage damage, Hit skill_hit)
            : base(role, begin)
        {
            actionType = EFrameSyncType.EHitDamage;
            // A null damage entry leaves every copied field at its default, and skill_hit stays
            // null.
            if (damage == null)
            {
                return;
            }
            // The entry's own iRole is not copied. The record's role comes from the constructor
            // argument. castUnit is not set here.
            iCast = damage.iCast;
            iHurt = damage.iHurt;
            iHpAfter = damage.iHpAfter;
            iFactor = damage.iFactor;
            iElemBaseid = damage.iElemBaseid;
            this.skill_hit = skill_hit;
        }
        public int iHurt;
        public int iCast;
        public int iFactor;
        public int iHpAfter;
        public DomeUnitCore castUnit;
        public Hit skill_hit;
        public int iElemBaseid;
    }

    public class FrameShiftSync : FrameSync
    {
        /// <summary>
        /// Stores a hit together with two positions and the attacking unit. FrameHitSync.shifts
        /// holds a list of these records.
        /// </summary>
        public FrameShiftSync(int role, uint begin, Hit hit, Vector3 hit_pos, Vector3 dst_pos, DomeUnitCore attacker) : base(role, begin)
        {
            actionType = EFrameSyncType.EShift;
            this.hit = hit;
            this.hit_pos = hit_pos;
            this.dst_pos = dst_pos;
            this.attacker = attacker;
        }
        public Hit hit;
        public Vector3 hit_pos;
        public Vector3 dst_pos;
        public DomeUnitCore attacker;
    }
    public class FrameMoveSync : FrameSync
    {
        public FrameMoveSync(int role, uint begin) : base(role, begin)
        {
            actionType = EFrameSyncType.EMove;
            // A move always spans exactly one frame. Neither constructor sets dir or fSpeed.
            iEndFameno = iBeginFrameo+1;
        }
        public FrameMoveSync(int role, uint begin, Vector3 start, Vector3 goal, EMoveType type)
            : base(role, begin)
        {
            actionType = EFrameSyncType.EMove;
            iType = type;            
            iEndFameno = iBeginFrameo + 1;
            startPos = start;
            goalPos = goal;
        }
        public EMoveType iType;
        public Vector3 startPos;
        public Vector3 goalPos;
        public Vector3 dir;
        public float fSpeed;
    }

    public class FrameTravelSync : FrameSync
    {
        public FrameTravelSync(int role, uint begin) : base(role, begin)
        {
            actionType = EFrameSyncType.ETravel;
        }
        /// <summary>
        /// Unlike moves, travel records leave iEndFameno at 0 in both constructors.
        /// </summary>
        public FrameTravelSync(int role, uint begin, Vector3 start, Vector3 goal)
            : base(role, begin)
        {
            actionType = EFrameSyncType.ETravel;
            startPos = start;
            goalPos = goal;
        }
        public Vector3 goalPos;
        public Vector3 startPos;
        public float fSpeed;
        public bool isLocalPlayer;  // 是否玩家控制
        public bool isAiControl;    // 手柄控制
        public Vector3 faceDir;     // 面朝方向
        public bool needToFace;     // 需要转向
        public float fAnimationSpeed = 1f;
        public byte actionFlag = 1;
    }


    public class FrameDeathSync : FrameSync
    {
        public FrameDeathSync(int role, uint begin) : base(role, begin)
        {
            actionType = EFrameSyncType.EDeath;
        }
        public int iBigType;     // 死亡大类型
        public int iSmallType;        // 死亡小类型
    }

    public class FrameStatusSync : FrameSync
    {
        public FrameStatusSync(int role, uint begin, short status)
            : base(role, begin)
        {
            iStatus = status;
            actionType = EFrameSyncType.EStatusSync;
        }
        public short iStatus;      // 状态
    }

    public class FrameAISync : FrameSync
    {
        public enum AiType
        {
            EChat,
            EStandy
        }

        public FrameAISync(int role, uint begin, FrameAISync.AiType status)
            : base(role, begin)
        {
            type = status;            
            actionType = EFrameSyncType.EAi;
        }
        public AiType type;     // 状态AI类型
        public string strMsg;       // 聊天气泡信息
        public float fDuration;       // 持续时间
   
    }

    public class FrameReviveSync : FrameSync
    {
        public FrameReviveSync(int role, uint begin) : base(role, begin)
        {
            actionType = EFrameSyncType.ERevive;
        }
        public byte type;     // 复活类型
        public int iCurrHp;   // 复活时候血量
    }

    public class FrameEmitSync : FrameSync
    {
        public FrameEmitSync(int role, uint begin) : base(role, begin)
        {     
            actionType = EFrameSyncType.EEmit;
        }
        public int iCastId;      // 发射者
        public short sEmiterBaseId;     // 基准编号
        public short sBulletIndex;      // 子弹索引
        public Vector3 pos;
        public Vector3 dir;
    }

    public class FrameAppendBonusSync : FrameSync
    {
        public FrameAppendBonusSync(int role, uint begin) : base(role, begin)
        {
            actionType = EFrameSyncType.EAppendBonus;
        }
        public int iBonusRefid;   // 添加BonusRefid
        public int iBonusValue; // 添加Bonus值
        public char bonusType; // Bonus类型
        public EnumAttrType attrName; // 属性名称
    }

    public class FrameRemoveBonusSync : FrameSync
    {
        public FrameRemoveBonusSync(int role, uint begin) : base(role, begin)
        {
            actionType = EFrameSyncType.ERemoveBonus;
        }
        public int iBonusRefid;     // 移除Bonus

    }

    public class FrameUpdateDungeonStarSync : FrameSync
    {
        public FrameUpdateDungeonStarSync(int role, uint begin) : base(role, begin)
        {
            actionType = EFrameSyncType.EDungeonStarSync;
        }

        public int iIndex;

        public byte state;
    }
}
