/*
 * Turns configured stage goals into objects that track progress from game events and report
 * completion. Each subclass is set up once through InitParm, which fills the shared display text
 * and parses its own '|'-separated numeric arguments. Reset then puts it in its starting state
 * before each run, and each Check call passes event values that update its counters, strProgress
 * and IsDone. Some kinds start done and are revoked when a limit is broken, while the rest start
 * not done and become done when a target is reached. The tower and escort kinds also take
 * hit-point updates through ModifyHp, so they can show a percentage while only one event is
 * needed.
 */
namespace ComponentEngine
{
    using System.Collections.Generic;

    /// <summary>
    /// Shared base for every goal kind: holds the kind, the done flag with its one-shot callback,
    /// and the display texts.
    /// </summary>
    public abstract class BaseCondition
    {
        /// <summary>
        /// Selects the ConditionCof entry that InitParm reads, so it must be set before InitParm is
        /// called.
        /// </summary>
        public EConditionType Type;
        protected bool isDone = false;

        /// <summary>
        /// Setting true while the stored flag is false runs conditionDone and then clears it, so
        /// each assigned callback fires at most once. Setting false later does not re-arm it. The
        /// callback runs before isDone is stored, so a callback that reads IsDone still sees false.
        /// </summary>
        public bool IsDone
        {
            set
            {
                //done时触发回掉
                if (!isDone && value && conditionDone!=null)
                {
                    conditionDone();
                    conditionDone = null;              
                }                
                isDone = value;
                
            }
            get
            {
                return isDone;
            }
        }

        public int iStar = 0;
        public string strComplete;
        /// <summary>
        /// Rebuilt by subclasses in Reset and Check; InTimeCondition and FinishFubenConditon never
        /// write it, so for them it keeps its default null.
        /// </summary>
        public string strProgress;

        public ConditionDone conditionDone;

        public bool EndFubenWhenDone = false;

        /// <summary>
        /// Templates keyed by condition kind, used by InitParm when special_complete is "-1"; a
        /// kind missing here makes that path throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<EConditionType, string> ConditionCof = new Dictionary<EConditionType,string>{{EConditionType.InTime,"时间内#完成战斗"},{EConditionType.BattleNumber,"小于#场战斗"},{EConditionType.HpMoreThan,"血池不低于#%"},{EConditionType.HurtTimeLessThan,"被击中次数小于#次"},{EConditionType.ShiftLessThan,"走位次数小于#次"}
        ,{EConditionType.BackHitMoreThan,"击退次数大于#次"},{EConditionType.UseSkill,"技能#释放#次"},{EConditionType.KillMonster,"击杀#_#个"},{EConditionType.DestroyTower,"摧毁水晶"},{EConditionType.FinishEscort,"完成护送"},
        {EConditionType.FinishFuben,"完成副本"},{EConditionType.OutTime,"超过# s未完成副本则失败"},{EConditionType.HpLessThan,"血量低于#%"},{EConditionType.HurtTimeMoreThan,"被击中次数大于#次"},{EConditionType.ShiftMoreThan,"走位次数大于#次"}
        ,{EConditionType.LoseTower,"水晶被摧毁#_#次"},{EConditionType.LoseEscort,"被摧毁#次"}};
        

        /// <summary>
        /// special_complete "-1" means take the ConditionCof template, and any other value is used
        /// as the template itself. When show_parm is non-null and Type has a table entry, the
        /// template is formatted with the '|'-separated pieces of show_parm: "30|2" fills {0} with
        /// "30" and {1} with "2". A template that cites more items than there are pieces throws
        /// FormatException. calc_parm is not read here and is left to the overrides.
        /// </summary>
        public virtual void InitParm(string show_parm,string calc_parm,string special_complete)
        {
            if (special_complete != "-1")
            {
                if (show_parm != null && ConditionCof.ContainsKey(Type))
                {
                    strComplete = string.Format(special_complete, show_parm.Split('|'));
                }
                else
                {
                    strComplete = special_complete;
                }
            }
            else if (show_parm != null && ConditionCof.ContainsKey(Type))
            {
                strComplete = string.Format(ConditionCof[Type], show_parm.Split('|'));
            }
            else
            {
                // Reached when show_parm is null or Type has no entry; in the second case this
                // indexer throws KeyNotFoundException.
                strComplete = ConditionCof[Type];
            }
        }

        public abstract void Reset();

        public abstract void Check(double[] parm);
    }

    /// <summary>
    /// Starts done on Reset and is revoked once an elapsed value above iTime arrives. With iTime
    /// 60, a value of 59.5 keeps it done and 60.2 clears it. Later smaller values do not restore it
    /// before the next Reset.
    /// </summary>
    public sealed class InTimeCondition : BaseCondition
    {
        public InTimeCondition()
        {
            
        }

        int iTime;
        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm,special_complete);
            // Split on a non-null string always returns at least one element, so the guard passes.
            // A null calc_parm throws here, and a non-integer first piece makes int.Parse throw
            // FormatException; the other overrides parse the same way.
            string[] parm = calc_parm.Split('|');
            if(parm != null && parm.Length > 0)
            {
                iTime = int.Parse(parm[0]);
            }
        }

        public override void Reset()
        {
            // Because the setter fires on a false-to-true change, starting as done runs an already
            // assigned conditionDone at this point.
            IsDone = true;
        }

        public override void Check(double[] parm)
        {
            if(parm == null || parm.Length < 1)
            {
                return;
            }

            if(parm[0] > iTime)
            {
                IsDone = false;
            }
        }
    }

    /// <summary>
    /// Completes when the largest battle count reported reaches iBattleNumber; the tracked count
    /// only rises, so a smaller later value is ignored.
    /// </summary>
    public sealed class BattleNumberConditon : BaseCondition
    {
        public BattleNumberConditon()
        {

        }

        int iBattleNumber;

        int iCurrMaxBattleNumber;


        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm, calc_parm,special_complete);
            string[] parm = calc_parm.Split('|');
            if (parm != null && parm.Length > 0)
            {
                iBattleNumber = int.Parse(parm[0]);
            }
        }

        public override void Reset()
        {
            IsDone = false;
            iCurrMaxBattleNumber = 0;

            strProgress = string.Format("({0}/{1})", iCurrMaxBattleNumber, iBattleNumber);
        }

        public override void Check(double[] parm)
        {
            if (parm == null || parm.Length < 1)
            {
                return;
            }
            if (parm[0] > iCurrMaxBattleNumber)
            {
                // The cast truncates, so 2.9 is stored as 2. With a target of 3, reports of 1 then
                // 3 give "(3/3)" and completion.
                iCurrMaxBattleNumber = (int)parm[0];
            }

            if(iCurrMaxBattleNumber >= iBattleNumber)
            {
                IsDone = true;
            }

            strProgress = string.Format("({0}/{1})", iCurrMaxBattleNumber, iBattleNumber);
            
        }
    }

    /// <summary>
    /// Holds while the tracked HP percentage stays at or above iHpRatio; unlike the time and count
    /// limits it can switch back to done.
    /// </summary>
    public sealed class HpMoreThanCondition : BaseCondition
    {
        public HpMoreThanCondition()
        {

        }

        int iHpRatio;

        int iCurrHpRatio;

        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
            string[] parm = calc_parm.Split('|');
            if (parm != null && parm.Length > 0)
            {
                iHpRatio = int.Parse(parm[0]);
            }
        }

        public override void Reset()
        {
            IsDone = true;
            iCurrHpRatio = 100;
            strProgress = string.Format("({0}/100)", iCurrHpRatio);
        }

        public override void Check(double[] parm)
        {
            if (parm == null || parm.Length < 1)
            {
                return;
            }

            // Local runs take each new reading as it comes; other runs keep the lowest reading
            // since Reset. With a threshold of 50 and readings of 80, 40, 90, a local run ends at
            // 90 and done, while another run stays at 40 and not done.
            if (DomeSceneCore.Instance.IsLocalFuben)
            {
                iCurrHpRatio = (int)parm[0];
            }
            else
            {
                if (parm[0] < iCurrHpRatio)
                {
                    iCurrHpRatio = (int)parm[0];
                }
            }

            //以最低血池为准
            if (iCurrHpRatio < iHpRatio)
            {
                IsDone = false;
            }
            else
            {
                IsDone = true;
            }

            strProgress = string.Format("({0}/100)", iCurrHpRatio);
        }
    }

    /// <summary>
    /// Each Check counts one hit and ignores parm, which may be null. It fails once the count
    /// exceeds iHurtTime, so a limit of 3 fails on the fourth call and stays failed until Reset.
    /// </summary>
    public sealed class HurtTimeLessThanConditon : BaseCondition
    {
        public HurtTimeLessThanConditon()
        {

        }

        int iHurtTime;

        int iCurrHurtTime;

        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
            string[] parm = calc_parm.Split('|');
            if (parm != null && parm.Length > 0)
            {
                iHurtTime = int.Parse(parm[0]);
            }
        }

        public override void Reset()
        {
            IsDone = true;
            iCurrHurtTime = 0;
            strProgress = string.Format("({0}/{1})", iCurrHurtTime, iHurtTime);
        }

        public override void Check(double[] parm)
        {
            iCurrHurtTime++;

            if (iCurrHurtTime > iHurtTime)
            {
                IsDone = false;
            }

            strProgress = string.Format("({0}/{1})", iCurrHurtTime, iHurtTime);
        }
    }

    /// <summary>
    /// Same counting and failure rule as HurtTimeLessThanConditon, applied to shift events.
    /// </summary>
    public sealed class ShiftTimeLessThanConditon : BaseCondition
    {
        public ShiftTimeLessThanConditon()
        {

        }

        int iShiftTime;

        int iCurrShiftTime;

        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
            string[] parm = calc_parm.Split('|');
            if (parm != null && parm.Length > 0)
            {
                iShiftTime = int.Parse(parm[0]);
            }
        }

        public override void Reset()
        {
            IsDone = true;
            iCurrShiftTime = 0;
            strProgress = string.Format("({0}/{1})", iCurrShiftTime, iShiftTime);
        }

        public override void Check(double[] parm)
        {
            iCurrShiftTime++;

            if (iCurrShiftTime > iShiftTime)
            {
                IsDone = false;
            }

            strProgress = string.Format("({0}/{1})", iCurrShiftTime, iShiftTime);
        }
    }

    /// <summary>
    /// Each Check counts one knock-back, and the goal is done when the count reaches iBackHitNumber
    /// (&gt;=), so a target of 5 completes on the fifth call.
    /// </summary>
    public sealed class BackHitMoreThanConditon : BaseCondition
    {
        public BackHitMoreThanConditon()
        {

        }

        int iBackHitNumber;

        int iCurrBackHitNumber;

        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
            string[] parm = calc_parm.Split('|');
            if (parm != null && parm.Length > 0)
            {
                iBackHitNumber = int.Parse(parm[0]);
            }
        }

        public override void Reset()
        {
            IsDone = false;
            iCurrBackHitNumber = 0;
            strProgress = string.Format("({0}/{1})", iCurrBackHitNumber, iBackHitNumber);
        }

        public override void Check(double[] parm)
        {
            iCurrBackHitNumber++;

            if (iCurrBackHitNumber >= iBackHitNumber)
            {
                IsDone = true;
            }

            strProgress = string.Format("({0}/{1})", iCurrBackHitNumber, iBackHitNumber);
        }
    }

    /// <summary>
    /// Counts only those Check calls whose parm[0] equals iSkillId, and is done once iTime of them
    /// have arrived.
    /// </summary>
    public sealed class UseSkillCondition : BaseCondition
    {
        public UseSkillCondition()
        {

        }

        int iSkillId;
        int iTime;
        int iCurrTime;

        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
            string[] parm = calc_parm.Split('|');
            // With fewer than two pieces neither field is assigned, so both keep their earlier
            // values, which are 0 on a new object.
            if (parm != null && parm.Length > 1)
            {
                iSkillId = int.Parse(parm[0]);
                iTime = int.Parse(parm[1]);
            }
        }

        public override void Reset()
        {
            iCurrTime = 0;
            IsDone = false;
            strProgress = string.Format("({0}/{1})", iCurrTime, iTime);
        }

        public override void Check(double[] parm)
        {
            if (parm == null || parm.Length < 1)
            {
                return;
            }

            // parm[0] is a double compared with an int, so 12.0 matches id 12 but 12.5 matches
            // nothing.
            if (parm[0] != iSkillId)
            {
                return;
            }
            
            iCurrTime++;

            if (iCurrTime >= iTime)
            {
                IsDone = true;
            }

            strProgress = string.Format("({0}/{1})", iCurrTime, iTime);
        }
    }

    /// <summary>
    /// Same counting as UseSkillCondition, matched against a monster id instead of a skill id.
    /// </summary>
    public sealed class KillMonsterConditon : BaseCondition
    {
        public KillMonsterConditon()
        {

        }

        int iMonsterId;
        int iTime;
        int iCurrTime;

        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
            string[] parm = calc_parm.Split('|');
            if (parm != null && parm.Length > 1)
            {
                iMonsterId = int.Parse(parm[0]);
                iTime = int.Parse(parm[1]);
            }
        }

        public override void Reset()
        {
            iCurrTime = 0;
            IsDone = false;
            strProgress = string.Format("({0}/{1})", iCurrTime, iTime);
        }   

        public override void Check(double[] parm)
        {
            if (parm == null || parm.Length < 1)
            {
                return;
            }

            if (parm[0] != iMonsterId)
            {
                return;
            }

            iCurrTime++;

            if (iCurrTime >= iTime)
            {
                IsDone = true;
            }

            strProgress = string.Format("({0}/{1})", iCurrTime, iTime);
        }
    }

    /// <summary>
    /// Counts Check calls whose parm[0] equals iTowerId and needs iTime of them, defaulting to 1
    /// when calc_parm has a single piece. While only one is needed, strProgress shows the HP text
    /// kept by ModifyHp; otherwise it shows the event count.
    /// </summary>
    public sealed class DestroyTowerConditon : BaseCondition
    {
        public DestroyTowerConditon()
        {

        }

        int iTowerId;
        int iTime;
        int iCurrTime;
        

        //血池完成情况
        string strHpRatio;


        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
            string[] parm = calc_parm.Split('|');
            if (parm != null && parm.Length > 0)
            {
                iTowerId = int.Parse(parm[0]);

                iTime = 1;
                if(parm.Length > 1)
                {
                    iTime = int.Parse(parm[1]);
                }
            }
        }
        
        public override void Reset()
        {
            iCurrTime = 0;
            IsDone = false;
            // When iTime is above 1 the empty text remains until the first matching Check;
            // otherwise ModifyHp below replaces it with "100/100".
            strProgress = string.Empty;

            ModifyHp(null,EnumAttrType.iCurrHp,100,100);
        }

        /// <summary>
        /// unit is not read, and only current-HP or max-HP changes are taken. The ratio is
        /// truncated: curr 37 with max 120 gives 0.308 and "30/100". A max of 0 gives "0/100"
        /// rather than dividing by zero.
        /// </summary>
        public void ModifyHp(DomeUnitCore unit,EnumAttrType type, int curr, int max)
        {
            if (type != EnumAttrType.iCurrHp && type != EnumAttrType.iMaxHp)
            {
                return;
            }

            if (max == 0)
            {
                strHpRatio = "0/100";
            }
            else
            {
                float tmpprog = (float)curr / (float)max;
                strHpRatio = string.Format("{0}/100", (int)(tmpprog * 100));
            }

            if (iTime <= 1)
            {
                strProgress = strHpRatio;
            }
        }

        public override void Check(double[] parm)
        {
            if (parm == null || parm.Length < 1)
            {
                return;
            }

            if(parm[0] != iTowerId)
            {
                return;
            }

            iCurrTime++;

            if(iCurrTime >= iTime)
            {
                IsDone = true;
            }

            // With a single required event the text stays as the latest HP percentage, not a
            // count.
            if (iTime <= 1)
            {
                strProgress = strHpRatio;
            }
            else
            {
                strProgress = string.Format("({0}/{1})", iCurrTime, iTime);
            }

        }
    }

    /// <summary>
    /// Same logic as DestroyTowerConditon: it counts events matching iTowerId, needs one by
    /// default, and shows the ModifyHp text while only one is needed.
    /// </summary>
    public sealed class FinishEscortConditon : BaseCondition
    {
        public FinishEscortConditon()
        {

        }
        
        int iTowerId;
        int iTime;
        int iCurrTime;
        string strHpRatio;


        
        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
            string[] parm = calc_parm.Split('|');
            if (parm != null && parm.Length > 0)
            {
                iTowerId = int.Parse(parm[0]);
                iTime = 1;
                if (parm.Length > 1)
                {
                    iTime = int.Parse(parm[1]);
                }
            }
        }

        public override void Reset()
        {
            iCurrTime = 0;
            IsDone = false;
            strProgress = string.Empty;

            ModifyHp(null, EnumAttrType.iCurrHp, 100, 100);
        }

        public void ModifyHp(DomeUnitCore unit, EnumAttrType type, int curr, int max)
        {
            if (type != EnumAttrType.iCurrHp && type != EnumAttrType.iMaxHp)
            {
                return;
            }

            if (max == 0)
            {
                strHpRatio = "0/100";
            }
            else
            {
                float tmpprog = (float)curr / (float)max;
                strHpRatio = string.Format("{0}/100", (int)(tmpprog * 100));
            }

            if (iTime <= 1)
            {
                strProgress = strHpRatio;
            }
        }

        public override void Check(double[] parm)
        {
            if (parm == null || parm.Length < 1)
            {
                return;
            }

            if (parm[0] != iTowerId)
            {
                return;
            }

            iCurrTime++;

            if (iCurrTime >= iTime)
            {
                IsDone = true;
            }

            if(iTime <= 1)
            {
                strProgress = strHpRatio;
            }
            else
            {
                strProgress = string.Format("({0}/{1})", iCurrTime, iTime);
            }
        }
    }

    /// <summary>
    /// Any Check call completes it, and parm is ignored.
    /// </summary>
    public sealed class FinishFubenConditon : BaseCondition
    {
        public FinishFubenConditon()
        {

        }


       

        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
          
        }

        public override void Reset()
        {
            IsDone = false;
        }

        public override void Check(double[] parm)
        {
            IsDone = true;
        }
    }

    /// <summary>
    /// Becomes done once the elapsed value passes iTime, and strProgress shows the time left: iTime
    /// 300 with parm 120.7 gives "(180/300)". Past the limit the value goes negative, so 310 gives
    /// "(-10/300)", and IsDone stays true.
    /// </summary>
    public sealed class OutTimeCondition : BaseCondition
    {
        public int iTime;
        public OutTimeCondition()
        {

        }

        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
            string[] parm = calc_parm.Split('|');
            if (parm != null && parm.Length > 0)
            {
                iTime = int.Parse(parm[0]);
            }
        }

        public override void Reset()
        {
            IsDone = false;
        }

        public override void Check(double[] parm)
        {
            if (parm == null || parm.Length < 1)
            {
                return;
            }

            if (parm[0] > iTime)
            {
                IsDone = true;
            }

            strProgress = string.Format("({0}/{1})", iTime - (int)parm[0], iTime);
        }
    }

    /// <summary>
    /// Becomes done the first time the tracked HP percentage falls below iHpRatio and then stays
    /// done, using the same latest-or-lowest tracking as HpMoreThanCondition. With a threshold of
    /// 30, a reading of 25 completes it and a later 90 does not undo that.
    /// </summary>
    public sealed class HpLessThanCondition : BaseCondition
    {
        public HpLessThanCondition()
        {

        }

        int iHpRatio;

        int iCurrHpRatio;


        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
            string[] parm = calc_parm.Split('|');
            if (parm != null && parm.Length > 0)
            {
                iHpRatio = int.Parse(parm[0]);
            }
        }

        public override void Reset()
        {
            IsDone = false;
            iCurrHpRatio = 100;
            strProgress = string.Format("({0}/100)", iCurrHpRatio);
        }

        public override void Check(double[] parm)
        {
            if (parm == null || parm.Length < 1)
            {
                return;
            }

            if (DomeSceneCore.Instance.IsLocalFuben)
            {
                iCurrHpRatio = (int)parm[0];
            }
            else
            {
                if (parm[0] < iCurrHpRatio)
                {
                    iCurrHpRatio = (int)parm[0];
                }
            }


            //以最低血池为准
            if (iCurrHpRatio < iHpRatio)
            {
                IsDone = true;
            }

            strProgress = string.Format("({0}/100)", iCurrHpRatio);
        }
    }

    /// <summary>
    /// Each Check counts one hit, and the goal is done once the count exceeds iHurtTime (strictly),
    /// so a limit of 3 completes on the fourth call.
    /// </summary>
    public sealed class HurtTimeMoreThanConditon : BaseCondition
    {
        public HurtTimeMoreThanConditon()
        {

        }

        int iHurtTime;

        int iCurrHurtTime;

        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
            string[] parm = calc_parm.Split('|');
            if (parm != null && parm.Length > 0)
            {
                iHurtTime = int.Parse(parm[0]);
            }
        }

        public override void Reset()
        {
            IsDone = false;
            iCurrHurtTime = 0;
            strProgress = string.Format("({0}/{1})", iCurrHurtTime, iHurtTime);
        }

        public override void Check(double[] parm)
        {
            iCurrHurtTime++;

            if (iCurrHurtTime > iHurtTime)
            {
                IsDone = true;
            }

            strProgress = string.Format("({0}/{1})", iCurrHurtTime, iHurtTime);
        }
    }

    /// <summary>
    /// Same strict count rule as HurtTimeMoreThanConditon, applied to shift events.
    /// </summary>
    public sealed class ShiftTimeMoreThanConditon : BaseCondition
    {
        public ShiftTimeMoreThanConditon()
        {

        }

        int iShiftTime;

        int iCurrShiftTime;

        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
            string[] parm = calc_parm.Split('|');
            if (parm != null && parm.Length > 0)
            {
                iShiftTime = int.Parse(parm[0]);
            }
        }

        public override void Reset()
        {
            IsDone = false;
            iCurrShiftTime = 0;
            strProgress = string.Format("({0}/{1})", iCurrShiftTime, iShiftTime);
        }

        public override void Check(double[] parm)
        {
            iCurrShiftTime++;

            if (iCurrShiftTime > iShiftTime)
            {
                IsDone = true;
            }

            strProgress = string.Format("({0}/{1})", iCurrShiftTime, iShiftTime);
        }
    }

    /// <summary>
    /// Tower-event counter like DestroyTowerConditon, with the required count held in iCount.
    /// </summary>
    public sealed class LoseTowerConditon : BaseCondition
    {
        public LoseTowerConditon()
        {

        }

        int iTowerId;
        int iCount;
        int iCurrCount;

        //血池完成情况
        string strHpRatio;


        public override void InitParm(string show_parm,string calc_parm, string special_complete)
        {
            base.InitParm(show_parm,calc_parm, special_complete);
            string[] parm = calc_parm.Split('|');
            if (parm != null && parm.Length > 0)
            {
                iTowerId = int.Parse(parm[0]);

                iCount = 1;
                if (parm.Length > 1)
                {
                    iCount = int.Parse(parm[1]);
                }
            }
        }

        public override void Reset()
        {

            IsDone = false;
            iCurrCount = 0;
            // With iCount above 1, Reset shows a count such as "(0/3)"; with 1 or less the text is
            // cleared and ModifyHp below sets "100/100".
            strProgress = string.Format("({0}/{1})", iCurrCount, iCount);

            if (iCount <= 1)
            {
                strProgress = string.Empty;
            }

            ModifyHp(null, EnumAttrType.iCurrHp, 100, 100);
        }

        public void ModifyHp(DomeUnitCore unit, EnumAttrType type, int curr, int max)
        {
            if (type != EnumAttrType.iCurrHp && type != EnumAttrType.iMaxHp)
            {
                return;
            }

            if (max == 0)
            {
                strHpRatio = "0/100";
            }
            else
            {
                float tmpprog = (float)curr / (float)max;
                strHpRatio = string.Format("{0}/100", (int)(tmpprog * 100));
            }

            if (iCount <= 1)
            {
                strProgress = strHpRatio;
            }
        }

        public override void Check(double[] parm)
        {
            if (parm == null || parm.Length < 1)
            {
                return;
            }

            if(parm[0] != iTowerId)
            {
                return;
            }

            iCurrCount++;

            if(iCurrCount >= iCount)
            {
                IsDone = true;
            }

            if (iCount <= 1)
            {
                strProgress = strHpRatio;
            }
            else
            {
                strProgress = string.Format("({0}/{1})", iCurrCount, iCount);
            }
        }
    }
}
