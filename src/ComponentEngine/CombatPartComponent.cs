/*
 * Holds one unit's combat stats as pairs of current and base fields, and reads or writes them by
 * EnumAttrType through GetAttr, SetAttribute and ChangeAttribute. Changes to current HP, current
 * energy and max HP are reported through CombatAttrChangeDelegate, and HP reaching zero in
 * local-instance mode (IsLocalFuben) queues a death action a few frames ahead. Attached elements
 * are started when attached, advanced in Updated on each scene tick, then finished and removed
 * once done; armor breaks at zero and refills in Updated on ticks with no active elements. Bonuses
 * are keyed by refid, and each add or removal rebuilds that attribute from its base attribute and
 * records the difference in AttrAdditions. The damage, dodge and cooldown helpers read rates as
 * thousandths.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace ComponentEngine
{
    /// <summary>
    /// 战斗属性
    /// </summary>
    public sealed class CombatPartComponent : DomeComponent, DomeInterface, DomeSceneUpdateEvent
    {
		/// <summary>
		/// Called with the owning unit, the attribute type and the current and maximum value
		/// whenever current HP, current energy or max HP change through SetAttribute or
		/// ChangeAttribute; when it is null the notification is skipped.
		/// </summary>
		public UnitCombatAttrChangeDelegate CombatAttrChangeDelegate;
		/// <summary>
		/// ChangeAttribute keeps this within 0..iMaxHp and may queue a death; SetAttribute only
		/// floors it at 0.
		/// </summary>
		public int iCurrHp;			//	当前血量			
        public int iCurrEnergy;		//		当前怒气值
        public int iMaxHp;			//		最大血量	
        public int iMaxEnergy;		//		最大怒气
        /// <summary>
        /// Fields whose names start with f are ints like the others; several of them are read as
        /// thousandths by the cooldown and damage helpers below.
        /// </summary>
        public int fRecoveryHp;		//	自动回血速度(经过转换后的)
        public int fRecoveryEnergy;	//自动回怒气速度(经过转换后的)
        public int iAttack;			//	攻击
        public int iDefense;		//		防御
        public int fAttackInterval;	//	攻击速度(间隔时间)(经过转换后的)
        public int fMoveSpeed;		//	移动速度(经过转换后的)
        /// <summary>
        /// On the attacking side, CalcFinalDamage subtracts this from the target's iDefense before
        /// working out the defense reduction.
        /// </summary>
        public int iPoFang;			//		破防		
        /// <summary>
        /// On the attacking side, ShouldDodge subtracts this from the defender's iDodge.
        /// </summary>
        public int iHit;			//	命中
        /// <summary>
        /// ShouldDodge uses this in both the numerator and the denominator, so raising it makes the
        /// dodge rate climb toward, but stay under, the 0.385 cap.
        /// </summary>
        public int iDodge;			//	闪避		
        /// <summary>
        /// CalcBaseDamage reduces this by the target's iTenacity to get the crit rate when
        /// fightManager supplies no formula of its own.
        /// </summary>
        public int iCrit;			//	暴击	
        public int fAttackRecHp;	//		攻击吸血比例(经过转换后的)
        public int fAttackRecEnergy;//  攻击回气比例(经过转换后的)
        /// <summary>
        /// On the target side, this is subtracted from the attacker's iCrit in the built-in
        /// crit-rate formula.
        /// </summary>
        public int iTenacity;		//		韧性
        /// <summary>
        /// CalcBaseDamage uses this as a per-mille multiplier on a crit, so 1500 scales damage by
        /// 1.5; RecalcAttrBonus keeps it within 1000..1000000.
        /// </summary>
        public int fCritHurtRate;	//	暴击伤害参数(经过转换后的)
        /// <summary>
        /// Per-mille cut applied by CalcFinalSkillCold: 200 turns a 10-second cooldown into 8
        /// seconds.
        /// </summary>
        public int fReduceSkillCold;//	缩短技能冷却时间(经过转换后的)
        /// <summary>
        /// Read from the attacker in CalcFinalDamage and added to the 1000 base of the damage
        /// correction.
        /// </summary>
        public int fHarmAddRate;	//	增减伤害比例(经过转换后的)
        /// <summary>
        /// Read from the defender in CalcFinalDamage and subtracted from the damage correction.
        /// </summary>
        public int fHarmRedRate;	//	影响防守伤害减低比例(经过转换后的)
        /// <summary>
        /// Per-mille chance that CalcFinalSkillCold returns a zero cooldown: 100 gives a 10%
        /// chance. SetAttribute has no case for it, so only ChangeAttribute alters it.
        /// </summary>
        public int fZeroSkillCold;	//	技能0时间冷却比率(经过转换后的)	

        /// <summary>
        /// ShouldDodge reads the attacker's value and adds it to the defender's iDodge in the
        /// denominator.
        /// </summary>
        public int iDodgeNeed;		//	命中系数
        /// <summary>
        /// The built-in crit formula reads the target's value and adds it to the attacker's iCrit
        /// in the denominator.
        /// </summary>
        public int iCritNeed;		//	暴击系数
        /// <summary>
        /// CalcFinalDamage reads the attacker's value and adds it to the defender's iDefense in the
        /// denominator.
        /// </summary>
        public int iDefenseNeed;	//	破防系数	
        public int iZhanliBuchang;	//	战力补偿(要达到平衡度，所需要的额外战力)

        /// <summary>
        /// Base fields are the unbuffed values that RecalcAttrBonus starts from. GetAttr returns
        /// them when base_attr is true for attributes that have a base pair.
        /// </summary>
        public int iBaseHp;			//	基础血量			
        public int iBaseEnergy;		//		基础怒气
        public int fBaseRecoveryHp;	//	基础自动回血速度
        public int fBaseRecoveryEnergy;//	基础回怒气速度
        public int iBaseAttack;		//		基础攻击
        public int iBaseDefense;	//		基础防御
        public int fBaseAttackInterval;//	基础攻击速度(间隔时间)
        /// <summary>
        /// Starts at 5 before any base value is written. RecalcAttrBonus clamps fMoveSpeed to at
        /// least 1000, so rebuilding from this default with no bonuses gives 1000.
        /// </summary>
        public int fBaseMoveSpeed=5;//	基础移动速度
        public int iBasePoFang;		//		基础破防		
        public int iBaseHit;		//	基础命中
        public int iBaseDodge;		//	基础闪避		
        public int iBaseCrit;		//	基础暴击	
        public int fBaseAttackRecHp;//	基础攻击吸血比例
        public int fBaseAttackRecEnergy;//基础攻击回气比例
        public int iBaseTenacity;	//		基础韧性
        public int fBaseCritHurtRate;//	基础暴击伤害参数
        public int fBaseReduceSkillCold;//	基础缩短技能冷却时间
        public int fBaseHarmAddRate;//	基础增减伤害比例
        public int fBaseHarmRedRate;//	基础影响防守伤害减低比例
        public int iBaseZhanliBuchang;//	基础战力补偿(要达到平衡度，所需要的额外战力)	

        /// <summary>
        /// Copy carries this and fAlertRange over to the target component.
        /// </summary>
        public float fChaseRange = 20f;//追踪距离	
        public float fAlertRange = 10f;//警戒距离（直线距离）	
        /// <summary>
        /// Zero turns armor off: ChangeAttribute then ignores armor changes and IsBrokenArmor
        /// reports true.
        /// </summary>
        public int iMaxArmor;//克制数值	
        /// <summary>
        /// Lowered through ChangeAttribute and clamped to 0..iMaxArmor; reaching 0 starts the
        /// broken state. Updated refills it afterwards.
        /// </summary>
        public int iCurrArmor;//当前克制数值	
        /// <summary>
        /// Seconds: Updated uses this as the Lerp divisor and as the time at which armor is fully
        /// restored and the broken flag is cleared.
        /// </summary>
        public float fArmorRecovery;//克制数值恢复时间（）		
        /// <summary>
        /// While set, ChangeAttribute ignores armor changes and Updated runs the refill; it is
        /// cleared once fResetTime reaches fArmorRecovery.
        /// </summary>
        private bool isBrokenArmor;
        /// <summary>
        /// Seconds since the armor broke, built up from Time.deltaTime in Updated and reset to 0 at
        /// the moment of breaking.
        /// </summary>
        private float fResetTime;

        /// <summary>
        /// Active bonuses keyed by refid. One refid holds one bonus, so appending with an existing
        /// refid replaces the old entry.
        /// </summary>
        private Dictionary<int, Bonus> bonusAttr;
        /// <summary>
        /// For each rebuilt attribute, the current value minus its base value as of the last
        /// RecalcAttrBonus call.
        /// </summary>
        private Dictionary<EnumAttrType, int> attr_adds;
        private int bonusRefidInc;
        /// <summary>
        /// Active element implementations: AttachElem adds them, Updated advances and prunes them,
        /// and PlayDie finishes them.
        /// </summary>
        private List<ElemImplement> elems = new List<ElemImplement>();
        /// <summary>
        /// Shared by all instances. For each attribute that can take bonuses it holds the allowed
        /// minimum, the allowed maximum and the base attribute the rebuild starts from; attributes
        /// missing from it are ignored by AppendAttrBonus and RecalcAttrBonus.
        /// </summary>
        static Dictionary<EnumAttrType, BonusConf> BonusAttrsConf;

        /// <summary>
        /// Gives each instance its own empty bonus and addition maps; elems is created by its field
        /// initializer.
        /// </summary>
        public CombatPartComponent()
        {
            bonusAttr = new Dictionary<int, Bonus>();
            attr_adds = new Dictionary<EnumAttrType, int>();
        }

        /// <summary>
        /// Runs once for the type and lists the 17 attributes that can take bonuses.
        /// </summary>
        static CombatPartComponent()
        {
            BonusAttrsConf = new Dictionary<EnumAttrType, BonusConf>();


            // Max HP, max energy and attack have a floor of 1, so even a heavy reducing bonus
            // leaves at least 1; the stats below them have a floor of 0.
            BonusAttrsConf.Add(EnumAttrType.iMaxHp, new BonusConf(1, int.MaxValue, EnumAttrType.iBaseHp));
            BonusAttrsConf.Add(EnumAttrType.iMaxEnergy, new BonusConf(1, int.MaxValue, EnumAttrType.iBaseEnergy));
            BonusAttrsConf.Add(EnumAttrType.iAttack, new BonusConf(1, int.MaxValue, EnumAttrType.iBaseAttack));
            BonusAttrsConf.Add(EnumAttrType.iDefense, new BonusConf(0, int.MaxValue, EnumAttrType.iBaseDefense));
            BonusAttrsConf.Add(EnumAttrType.iPoFang, new BonusConf(0, int.MaxValue, EnumAttrType.iBasePoFang));
            BonusAttrsConf.Add(EnumAttrType.iCrit, new BonusConf(0, int.MaxValue, EnumAttrType.iBaseCrit));
            BonusAttrsConf.Add(EnumAttrType.iTenacity, new BonusConf(0, int.MaxValue, EnumAttrType.iBaseTenacity));
            BonusAttrsConf.Add(EnumAttrType.iHit, new BonusConf(0, int.MaxValue, EnumAttrType.iBaseHit));
            BonusAttrsConf.Add(EnumAttrType.iDodge, new BonusConf(0, int.MaxValue, EnumAttrType.iBaseDodge));
            // Move speed is bounded to 1000..1000000 after a rebuild.
            BonusAttrsConf.Add(EnumAttrType.fMoveSpeed, new BonusConf(1000, 1000000, EnumAttrType.fBaseMoveSpeed));
            BonusAttrsConf.Add(EnumAttrType.fRecoveryHp, new BonusConf(0, int.MaxValue, EnumAttrType.fBaseRecoveryHp));
            BonusAttrsConf.Add(EnumAttrType.fRecEnergy, new BonusConf(0, int.MaxValue, EnumAttrType.fBaseRecEnergy));
            BonusAttrsConf.Add(EnumAttrType.fAttackRecHp, new BonusConf(0, int.MaxValue, EnumAttrType.fBaseAttackRecHp));
            BonusAttrsConf.Add(EnumAttrType.fAttackRecEnergy, new BonusConf(0, int.MaxValue, EnumAttrType.fBaseAttackRecEnergy));
            // Crit hurt rate has a floor of 1000, so a rebuilt value scales a crit by at least 1.0
            // in CalcBaseDamage.
            BonusAttrsConf.Add(EnumAttrType.fCritHurtRate, new BonusConf(1000, 1000000, EnumAttrType.fBaseCritHurtRate));
            // The damage-add and damage-reduce rates are bounded to 0..1000000, so a rebuilt value
            // is never negative.
            BonusAttrsConf.Add(EnumAttrType.fHarmAddRate, new BonusConf(0, 1000000, EnumAttrType.fBaseHarmAddRate));
            BonusAttrsConf.Add(EnumAttrType.fHarmRedRate, new BonusConf(0, 1000000, EnumAttrType.fBaseHarmRedRate));
        }
        /// <summary>
        /// Returns the live dictionary field, so callers see later rebuilds and any change they
        /// make affects this component.
        /// </summary>
        public Dictionary<EnumAttrType, int> AttrAdditions
        {
            get { return attr_adds; }
        }

        /// <summary>
        /// Returns the live element list used by Updated and PlayDie.
        /// </summary>
        public List<ElemImplement> Elem
        {
            get
            {
                return elems;
            }
        }


        /// <summary>
        /// Registers with DomeComponentMeta after the base activation has run.
        /// </summary>
        public override void Activated()
        {
            base.Activated();
            DomeComponentMeta.RegistryObject(this);
        }

        /// <summary>
        /// Unregisters before the base deactivation, in the reverse order of Activated.
        /// </summary>
        public override void Deactivated()
        {
            DomeComponentMeta.UnRegistryObject(this);
            base.Deactivated();
        }


        /// <summary>
        /// 当前血量占比
        /// </summary>
        public float CurrHpRatio
        {
            get
            {
                // A zero max HP returns 0 instead of dividing by zero.
                if (iMaxHp == 0)
                {
                    return 0f;
                }
                // Float division, so 250 of 1000 gives 0.25.
                return (float)iCurrHp / iMaxHp;
            }
        }

        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <param name="type">属性类型</param>
        /// <param name="base_attr">是否基础属性</param>
        /// <returns>属性值</returns>
        public int GetAttr(EnumAttrType type, bool base_attr = false)
        {
            // base_attr matters only for attributes that have a base pair. Current HP, current
            // energy, the three Need values, fZeroSkillCold and iZhanliBuchang ignore it, and the
            // iBase/fBase types return the base field directly.
            switch (type)
            {
                case EnumAttrType.iCurrHp:
                    //当前血量	
                    return this.iCurrHp;
                case EnumAttrType.iCurEnergy:
                    //当前怒气	
                    return this.iCurrEnergy;
                case EnumAttrType.iMaxEnergy:
                    //最大怒气	
                    if (base_attr)
                    {
                        return this.iBaseEnergy;
                    }
                    return this.iMaxEnergy;
                case EnumAttrType.iMaxHp:
                    //最大血量		
                    if (base_attr)
                    {
                        return this.iBaseHp;
                    }
                    return this.iMaxHp;
                case EnumAttrType.iAttack:
                    //攻击		
                    if (base_attr)
                    {
                        return this.iBaseAttack;
                    }
                    return this.iAttack;
                case EnumAttrType.iDefense:
                    //防御		
                    if (base_attr)
                    {
                        return this.iBaseDefense;
                    }
                    return this.iDefense;
                case EnumAttrType.iPoFang:
                    //破防	
                    if (base_attr)
                    {
                        return this.iBasePoFang;
                    }
                    return this.iPoFang;
                case EnumAttrType.iCrit:
                    //暴击					
                    if (base_attr)
                    {
                        return this.iBaseCrit;
                    }
                    return this.iCrit;
                case EnumAttrType.iTenacity:
                    //韧性		
                    if (base_attr)
                    {
                        return this.iBaseTenacity;
                    }
                    return this.iTenacity;
                case EnumAttrType.iHit:
                    //命中				
                    if (base_attr)
                    {
                        return this.iBaseHit;
                    }
                    return this.iHit;
                case EnumAttrType.iDodge:
                    //闪避			
                    if (base_attr)
                    {
                        return this.iBaseDodge;
                    }
                    return this.iDodge;
                case EnumAttrType.fRecoveryHp:
                    //自动恢复血量速度						
                    if (base_attr)
                    {
                        return this.fBaseRecoveryHp;
                    }
                    return fRecoveryHp;

                // The enum name fRecEnergy maps to the fRecoveryEnergy and fBaseRecoveryEnergy
                // fields.
                case EnumAttrType.fRecEnergy:
                    //自动回复怒气速度);				
                    if (base_attr)
                    {
                        return this.fBaseRecoveryEnergy;
                    }
                    return this.fRecoveryEnergy;
                case EnumAttrType.fAttackRecEnergy:
                    //攻击回气比率	
                    if (base_attr)
                    {
                        return this.fBaseAttackRecEnergy;
                    }
                    return this.fAttackRecEnergy;
                case EnumAttrType.iDefenseNeed:
                    //		无基础属性	
                    return this.iDefenseNeed;
                case EnumAttrType.iCritNeed:
                    //	无基础属性	
                    return this.iCritNeed;
                case EnumAttrType.iDodgeNeed:
                    //无基础属性		
                    return this.iDodgeNeed;
                case EnumAttrType.fMoveSpeed:
                    //移动速度			
                    if (base_attr)
                    {
                        return this.fBaseMoveSpeed;
                    }
                    return this.fMoveSpeed;
                case EnumAttrType.fAttackInterval:
                    //攻击速度		
                    if (base_attr)
                    {
                        return this.fBaseAttackInterval;
                    }
                    return this.fAttackInterval;
                case EnumAttrType.iZhanliBuchang:
                    //该属性不使用	
                    return this.iZhanliBuchang;
                case EnumAttrType.fAttackRecHp:
                    //攻击吸血比率				
                    if (base_attr)
                    {
                        return this.fBaseAttackRecHp;
                    }
                    return this.fAttackRecHp;
                case EnumAttrType.fCritHurtRate:
                    //暴击伤害比率				
                    if (base_attr)
                    {
                        return this.fBaseCritHurtRate;
                    }
                    return this.fCritHurtRate;
                case EnumAttrType.fHarmAddRate:
                    //增减伤比率						
                    if (base_attr)
                    {
                        return this.fBaseHarmAddRate;
                    }
                    return this.fHarmAddRate;
                case EnumAttrType.fHarmRedRate:
                    //减低伤比率							
                    if (base_attr)
                    {
                        return this.fBaseHarmRedRate;
                    }
                    return this.fHarmRedRate;
                case EnumAttrType.fReduceSkillCold:
                    //技能冷却时间降低比率		
                    if (base_attr)
                    {
                        return this.fBaseReduceSkillCold;
                    }
                    return this.fReduceSkillCold;
                case EnumAttrType.fZeroSkillCold:
                    //技能0cd时间比率			
                    return this.fZeroSkillCold;
                case EnumAttrType.iBaseHp:
                    //	直接返回基础值			
                    return this.iBaseHp;
                case EnumAttrType.iBaseEnergy:

                    return this.iBaseEnergy;
                case EnumAttrType.iBaseAttack:

                    return this.iBaseAttack;
                case EnumAttrType.iBaseDefense:

                    return this.iBaseDefense;
                case EnumAttrType.iBasePoFang:

                    return this.iBasePoFang;
                case EnumAttrType.iBaseCrit:

                    return this.iBaseCrit;
                case EnumAttrType.iBaseTenacity:

                    return this.iBaseTenacity;
                case EnumAttrType.iBaseHit:

                    return this.iBaseHit;
                case EnumAttrType.iBaseDodge:

                    return this.iBaseDodge;
                case EnumAttrType.fBaseRecoveryHp:

                    return this.fBaseRecoveryHp;
                // The fBaseRecEnergy enum value maps to the fBaseRecoveryEnergy field.
                case EnumAttrType.fBaseRecEnergy:

                    return this.fBaseRecoveryEnergy;
                case EnumAttrType.fBaseAttackRecEnergy:

                    return this.fBaseAttackRecEnergy;
                case EnumAttrType.fBaseMoveSpeed:

                    return this.fBaseMoveSpeed;
                case EnumAttrType.fBaseAttackInterval:

                    return this.fBaseAttackInterval;
                case EnumAttrType.fBaseAttackRecHp:

                    return this.fBaseAttackRecHp;
                case EnumAttrType.fBaseCritHurtRate:

                    return this.fBaseCritHurtRate;
                case EnumAttrType.fBaseHarmAddRate:

                    return this.fBaseHarmAddRate;
                case EnumAttrType.fBaseHarmRedRate:

                    return this.fBaseHarmRedRate;
                case EnumAttrType.fBaseReduceSkillCold:
                    return this.fBaseReduceSkillCold;
                case EnumAttrType.iBaseZhanliBuchang:
                    return this.iBaseZhanliBuchang;
            }
            // Types with no case, such as iCurrArmor and iMaxArmor, read as 0.
            return 0;
        }

        /// <summary>
        /// 设置属性值
        /// </summary>
        /// <param name="type">属性类型</param>
        /// <param name="value">属性值</param>
        public void SetAttribute(EnumAttrType type, int value)
        {
            // Every attribute is floored at 0 here. No upper bound is applied, whereas
            // ChangeAttribute clamps current HP and energy to their maxima.
            if (value < 0)
            {
                value = 0;
            }
            // Only current HP, current energy and max HP notify the delegate, and move speed is
            // also pushed to the position component. fZeroSkillCold has no case and is left
            // unchanged.
            switch (type)
            {
                case EnumAttrType.iCurrHp:
                    //设置当前血量
                    {
                        this.iCurrHp = value;
                        if (CombatAttrChangeDelegate != null)
                        {
                            // Reports the new HP together with the max HP as it stands now.
                            CombatAttrChangeDelegate((DomeUnitCore)Entity, type, iCurrHp, iMaxHp);
                        }
                    }
                    break;
                case EnumAttrType.iCurEnergy:
                    //设置当前怒气
                    {
                        this.iCurrEnergy = value;
                        if (CombatAttrChangeDelegate != null)
                        {
                            CombatAttrChangeDelegate((DomeUnitCore)Entity, type, iCurrEnergy, iMaxEnergy);
                        }
                        break;
                    }
                // Max energy is set without notifying anyone and without re-clamping current
                // energy.
                case EnumAttrType.iMaxEnergy:
                    //设置最大怒气
                    this.iMaxEnergy = value;
                    break;
                case EnumAttrType.iMaxHp:
                    //设置最大血量
                    {
                        // Current HP is not adjusted here; RecalcAttrBonus sets current HP before
                        // calling this so the two stay consistent.
                        this.iMaxHp = value;
                        if (CombatAttrChangeDelegate != null)
                        {
                            CombatAttrChangeDelegate((DomeUnitCore)Entity, type, iCurrHp, iMaxHp);
                        }
                        break;
                    }
                case EnumAttrType.iAttack:
                    //设置攻击
                    this.iAttack = value;
                    break;
                case EnumAttrType.iDefense:
                    //设置防御
                    this.iDefense = value;
                    break;
                case EnumAttrType.iPoFang:
                    //设置破防
                    this.iPoFang = value;
                    break;
                case EnumAttrType.iCrit:
                    //设置暴击
                    this.iCrit = value;
                    break;
                case EnumAttrType.iTenacity:
                    //设置韧性
                    this.iTenacity = value;
                    break;
                case EnumAttrType.iHit:
                    //设置命中
                    this.iHit = value;
                    break;
                case EnumAttrType.iDodge:
                    //设置闪避
                    this.iDodge = value;
                    break;
                case EnumAttrType.fRecoveryHp:
                    //设置自动回血
                    this.fRecoveryHp = value;
                    break;
                case EnumAttrType.fRecEnergy:
                    //设置自动回怒气
                    this.fRecoveryEnergy = value;
                    break;
                case EnumAttrType.fAttackRecEnergy:
                    //设置攻击回气比率
                    this.fAttackRecEnergy = value;
                    break;
                case EnumAttrType.iDefenseNeed:
                    //设置破防系数；
                    this.iDefenseNeed = value;
                    break;
                case EnumAttrType.iCritNeed:
                    //设置暴击系数
                    this.iCritNeed = value;
                    break;
                case EnumAttrType.iDodgeNeed:
                    //设置闪避系数
                    this.iDodgeNeed = value;
                    break;
                case EnumAttrType.fMoveSpeed:
                    //设置移动速度
                    this.fMoveSpeed = value;
                    // Forwards the new speed to Entity.Position so movement uses it at once.
                    this.Entity.Position.SetMoveSpeed(this.fMoveSpeed);
                    break;
                case EnumAttrType.fAttackInterval:
                    //设置攻击速度
                    this.fAttackInterval = value;
                    break;
                case EnumAttrType.iZhanliBuchang:
                    //设置战力补偿
                    this.iZhanliBuchang = value;
                    break;
                case EnumAttrType.fAttackRecHp:
                    //设置攻击吸血比例
                    this.fAttackRecHp = value;
                    break;
                case EnumAttrType.fCritHurtRate:
                    //设置暴击伤害比例
                    this.fCritHurtRate = value;
                    break;
                case EnumAttrType.fHarmAddRate:
                    //设置伤害增加倍率
                    this.fHarmAddRate = value;
                    break;
                case EnumAttrType.fHarmRedRate:
                    //设置伤害降低比例					
                    this.fHarmRedRate = value;
                    break;
                case EnumAttrType.fReduceSkillCold:
                    //技能冷却缩减比率	
                    this.fReduceSkillCold = value;
                    break;
                // Writing armor here bypasses ChangeAttribute's broken-state tracking, so
                // isBrokenArmor and fResetTime are left unchanged.
                case EnumAttrType.iCurrArmor:
                    iCurrArmor = value;
                    break;
                case EnumAttrType.iMaxArmor:
                    iMaxArmor = value;
                    break;

                case EnumAttrType.iBaseHp:
                    //设置基础最大血量
                    this.iBaseHp = value;
                    break;
                case EnumAttrType.iBaseEnergy:
                    //设置基础最大怒气
                    this.iBaseEnergy = value;
                    break;
                case EnumAttrType.iBaseAttack:
                    //设置基础攻击
                    this.iBaseAttack = value;
                    break;
                case EnumAttrType.iBaseDefense:
                    //设置基础防御
                    this.iBaseDefense = value;
                    break;
                case EnumAttrType.iBasePoFang:
                    //设置基础破防
                    this.iBasePoFang = value;
                    break;
                case EnumAttrType.iBaseCrit:
                    //设置基础暴击
                    this.iBaseCrit = value;
                    break;
                case EnumAttrType.iBaseTenacity:
                    //设置基础韧性
                    this.iBaseTenacity = value;
                    break;
                case EnumAttrType.iBaseHit:
                    //设置基础命中
                    this.iBaseHit = value;
                    break;
                case EnumAttrType.iBaseDodge:
                    //设置基础闪避
                    this.iBaseDodge = value;
                    break;
                case EnumAttrType.fBaseRecoveryHp:
                    //设置基础自动回血
                    this.fBaseRecoveryHp = value;
                    break;
                case EnumAttrType.fBaseRecEnergy:
                    //设置基础自动回怒气
                    this.fBaseRecoveryEnergy = value;
                    break;
                case EnumAttrType.fBaseAttackRecEnergy:
                    //设置基础攻击回气比例
                    this.fBaseAttackRecEnergy = value;
                    break;
                case EnumAttrType.fBaseMoveSpeed:
                    //设置基础移动速
                    this.fBaseMoveSpeed = value;
                    break;
                case EnumAttrType.fBaseAttackInterval:
                    //设置攻击速度
                    this.fBaseAttackInterval = value;
                    break;
                case EnumAttrType.fBaseAttackRecHp:
                    //设置基础攻击吸血比例
                    this.fBaseAttackRecHp = value;
                    break;
                case EnumAttrType.fBaseCritHurtRate:
                    //设置基础暴击伤害比例
                    this.fBaseCritHurtRate = value;
                    break;
                case EnumAttrType.fBaseHarmAddRate:
                    //设置基础伤害增加倍率
                    this.fBaseHarmAddRate = value;
                    break;
                case EnumAttrType.fBaseHarmRedRate:
                    //设置基础伤害降低比例					
                    this.fBaseHarmRedRate = value;
                    break;
                case EnumAttrType.fBaseReduceSkillCold:
                    //设置技能冷却缩减比率	
                    this.fBaseReduceSkillCold = value;
                    break;
                case EnumAttrType.iBaseZhanliBuchang:
                    //设置基础战力补偿
                    this.iBaseZhanliBuchang = value;
                    break;
            }
        }



        /// <summary>
        /// 添加属性值
        /// </summary>
        /// <param name="type">属性类型</param>
        /// <param name="value">属性值</param>
        public void ChangeAttribute(EnumAttrType type, int value, bool isCrit = false)
        {
            // A zero delta returns at once, with no notification and no death check.
            if (value == 0)
            {
                return;
            }
            switch (type)
            {
                case EnumAttrType.iCurrHp:
                    //	当前血量添加
                    {
                        iCurrHp += value;
                        // Example: HP 300 of 1000 with value -500 gives -200, which is clamped to
                        // 0.
                        iCurrHp = Mathf.Clamp(iCurrHp, 0, iMaxHp);
                        if (CombatAttrChangeDelegate != null)
                        {
                            CombatAttrChangeDelegate((DomeUnitCore)Entity, type, iCurrHp, iMaxHp);
                        }
                        //追加血量之后，如果当前血量小于0， 触发Die			 
                        if (DomeSceneCore.Instance.IsLocalFuben)
                        {
                            // Only local-instance mode turns zero HP into a death action here.
                            if (iCurrHp <= 0)
                            {
                                // Scheduled for three frames after the unit's current self frame
                                // and addressed by the entity's iRealId.
                                FrameDeathSync death = new FrameDeathSync(this.Entity.iRealId, (uint)(DomeSceneCore.Instance.iCurrSelfFrameNumber + 3));
                                death.iBigType = 1;
                                // iSmallType follows isCrit.
                                death.iSmallType = isCrit ? 1 : 0;
                                // Towers get small type 1 whether or not the hit was a crit.
                                if (this.Entity.uType == EUnitType.ETower)
                                {
                                    death.iSmallType = 1;
                                }
                                ((DomeUnitCore)this.Entity).DoAction(death, DomeSceneCore.Instance);
                            }
                        }

                        break;
                    }
                case EnumAttrType.iCurEnergy:
                    //添加怒气
                    {
                        iCurrEnergy += value;
                        // Energy is clamped to 0..iMaxEnergy, like HP above.
                        iCurrEnergy = Mathf.Clamp(iCurrEnergy, 0, iMaxEnergy);
                        if (CombatAttrChangeDelegate != null)
                        {
                            CombatAttrChangeDelegate((DomeUnitCore)Entity, type, iCurrEnergy, iMaxEnergy);
                        }
                        break;
                    }
                // Current energy is not re-clamped when max energy shrinks.
                case EnumAttrType.iMaxEnergy:
                    //添加最大怒气
                    iMaxEnergy += value;
                    break;
                case EnumAttrType.iMaxHp:
                    //添加最大血量
                    if (DomeSceneCore.Instance.IsLocalFuben)
                    {
                        // In local mode the HP ratio is kept: 500 of 1000 is 0.5, and adding 200
                        // gives a max of 1200 and current HP 600, with the int cast truncating.
                        float rate = (float)iCurrHp / iMaxHp;
                        iMaxHp += value;
                        iCurrHp = (int)(iMaxHp * rate);
                    }
                    else
                        iMaxHp += value;
                    // Outside local mode only the max changes and current HP keeps its value;
                    // either way the delegate reports the new pair.
                    if (CombatAttrChangeDelegate != null)
                    {
                        CombatAttrChangeDelegate((DomeUnitCore)Entity, type, iCurrHp, iMaxHp);
                    }
                    break;
                case EnumAttrType.iAttack:
                    //添加攻击
                    iAttack += value;
                    break;
                case EnumAttrType.iDefense:
                    //添加防御
                    iDefense += value;
                    break;
                case EnumAttrType.iPoFang:
                    //添加破防
                    iPoFang += value;
                    break;
                case EnumAttrType.iCrit:
                    //添加暴击
                    iCrit += value;
                    break;
                case EnumAttrType.iTenacity:
                    //添加韧性
                    iTenacity += value;
                    break;
                case EnumAttrType.iHit:
                    //添加命中
                    iHit += value;
                    break;
                case EnumAttrType.iDodge:
                    //添加闪避
                    iDodge += value;
                    break;
                case EnumAttrType.fRecoveryHp:
                    //添加自动回血
                    fRecoveryHp += value;
                    break;
                case EnumAttrType.fRecEnergy:
                    //添加自动回怒气
                    fRecoveryEnergy += value;
                    break;
                case EnumAttrType.fAttackRecEnergy:
                    //添加攻击回气比率
                    fAttackRecEnergy += value;
                    break;
                case EnumAttrType.iDefenseNeed:
                    //添加破防系数
                    this.iDefenseNeed += value;
                    break;
                case EnumAttrType.iCritNeed:
                    //添加暴击系数
                    this.iCritNeed += value;
                    break;
                case EnumAttrType.iDodgeNeed:
                    //添加闪避系数
                    this.iDodgeNeed += value;
                    break;
                case EnumAttrType.fMoveSpeed:
                    //添加移动速度
                    this.fMoveSpeed += value;
                    // Speed changes are pushed to the position component, as in SetAttribute.
                    this.Entity.Position.SetMoveSpeed(this.fMoveSpeed);
                    break;
                case EnumAttrType.fAttackInterval:
                    //添加攻击速度
                    this.fAttackInterval += value;
                    break;
                case EnumAttrType.fAttackRecHp:
                    //添加攻击吸血比例
                    this.fAttackRecHp += value;
                    break;
                case EnumAttrType.fCritHurtRate:
                    //添加暴击伤害比率
                    this.fCritHurtRate += value;
                    break;
                case EnumAttrType.fHarmAddRate:
                    //添加伤害增加倍率
                    this.fHarmAddRate += value;
                    break;
                case EnumAttrType.fHarmRedRate:
                    //添加伤害降低比例					
                    this.fHarmRedRate += value;
                    break;
                case EnumAttrType.fReduceSkillCold:
                    //添加技能冷却缩减比率	
                    this.fReduceSkillCold += value;
                    break;

                // This is the only place in this class that can change fZeroSkillCold.
                case EnumAttrType.fZeroSkillCold:
                    //添加技能0cd时间比率
                    this.fZeroSkillCold += value;
                    break;
                case EnumAttrType.iBaseHp:
                    //添加基础最大血量
                    this.iBaseHp += value;
                    break;
                case EnumAttrType.iBaseEnergy:
                    //添加基础最大怒气
                    this.iBaseEnergy += value;
                    break;
                case EnumAttrType.iBaseAttack:
                    //添加基础攻击
                    this.iBaseAttack += value;
                    break;
                case EnumAttrType.iBaseDefense:
                    //添加基础防御
                    this.iBaseDefense += value;
                    break;
                case EnumAttrType.iBasePoFang:
                    //添加基础破防
                    this.iBasePoFang += value;
                    break;
                case EnumAttrType.iBaseCrit:
                    //添加基础暴击
                    this.iBaseCrit += value;
                    break;
                case EnumAttrType.iBaseTenacity:
                    //添加基础韧性
                    this.iBaseTenacity += value;
                    break;
                case EnumAttrType.iBaseHit:
                    //添加基础命中
                    this.iBaseHit += value;
                    break;
                case EnumAttrType.iBaseDodge:
                    //添加基础闪避
                    this.iBaseDodge += value;
                    break;
                case EnumAttrType.fBaseRecoveryHp:
                    //添加基础自动回血
                    this.fBaseRecoveryHp += value;
                    break;
                case EnumAttrType.fBaseRecEnergy:
                    //添加基础自动回怒气
                    this.fBaseRecoveryEnergy += value;
                    break;
                case EnumAttrType.fBaseAttackRecEnergy:
                    //添加基础攻击回气比例
                    this.fBaseAttackRecEnergy += value;
                    break;
                case EnumAttrType.fBaseMoveSpeed:
                    //添加基础移动速
                    this.fBaseMoveSpeed += value;
                    break;
                case EnumAttrType.fBaseAttackInterval:
                    //添加攻击速度
                    this.fBaseAttackInterval += value;
                    break;
                case EnumAttrType.fBaseAttackRecHp:
                    //添加基础攻击吸血比例
                    this.fBaseAttackRecHp += value;
                    break;
                case EnumAttrType.fBaseCritHurtRate:
                    //添加基础暴击伤害比例
                    this.fBaseCritHurtRate += value;
                    break;
                case EnumAttrType.fBaseHarmAddRate:
                    //添加基础伤害增加倍率
                    this.fBaseHarmAddRate += value;
                    break;
                case EnumAttrType.fBaseHarmRedRate:
                    //添加基础伤害降低比例					
                    this.fBaseHarmRedRate += value;
                    break;
                case EnumAttrType.fBaseReduceSkillCold:
                    //添加技能冷却缩减比率	
                    this.fBaseReduceSkillCold += value;
                    break;
                case EnumAttrType.iCurrArmor:
                    {
                        // Armor is ignored when it is turned off or still broken, so hits during
                        // recovery do not lower it again.
                        if (iMaxArmor == 0 || isBrokenArmor)
                        {
                            return;
                        }
                        iCurrArmor += value;
                        // Example: max 100, current 30 and value -50 give -20, which is clamped to
                        // 0 and breaks the armor.
                        iCurrArmor = Mathf.Clamp(iCurrArmor, 0, iMaxArmor);
                        if (iCurrArmor <= 0)
                        {
                            isBrokenArmor = true;
                            // Restarts the recovery timer that Updated reads.
                            fResetTime = 0;
                        }
                        break;
                    }

            }
        }

        /// <summary>
        /// 将参数战斗组件拷贝到给定的战斗组件
        /// </summary>
        /// <param name="combatPart">给定的战斗组件</param>
        /// <param name="combat">参数战斗组件</param>
        public static void Copy(ref CombatPartComponent combatPart, CombatPartComponent combat)
        {
            // Copies values from combat into combatPart. fZeroSkillCold, fArmorRecovery, the
            // broken-armor state and timer, attr_adds, elems and the delegate are not copied.
            combatPart.iCurrHp = combat.iCurrHp;
            combatPart.iMaxHp = combat.iMaxHp;
            combatPart.iCurrEnergy = combat.iCurrEnergy;
            combatPart.iMaxEnergy = combat.iMaxEnergy;
            combatPart.fRecoveryHp = combat.fRecoveryHp;
            combatPart.iAttack = combat.iAttack;
            combatPart.iDefense = combat.iDefense;
            combatPart.iPoFang = combat.iPoFang;
            combatPart.iCrit = combat.iCrit;
            combatPart.iTenacity = combat.iTenacity;
            combatPart.iHit = combat.iHit;
            combatPart.iDodge = combat.iDodge;
            combatPart.fMoveSpeed = combat.fMoveSpeed;
            combatPart.fRecoveryEnergy = combat.fRecoveryEnergy;
            combatPart.fAttackRecHp = combat.fAttackRecHp;
            combatPart.fAttackRecEnergy = combat.fAttackRecEnergy;
            combatPart.fCritHurtRate = combat.fCritHurtRate;
            combatPart.fHarmAddRate = combat.fHarmAddRate;
            combatPart.fHarmRedRate = combat.fHarmRedRate;
            combatPart.fReduceSkillCold = combat.fReduceSkillCold;
            combatPart.fAttackInterval = combat.fAttackInterval;
            combatPart.iDefenseNeed = combat.iDefenseNeed;
            combatPart.iCritNeed = combat.iCritNeed;
            combatPart.iDodgeNeed = combat.iDodgeNeed;
            combatPart.iZhanliBuchang = combat.iZhanliBuchang;
            combatPart.fAlertRange = combat.fAlertRange;
            combatPart.fChaseRange = combat.fChaseRange;

            combatPart.iBaseHp = combat.iBaseHp;
            combatPart.iBaseEnergy = combat.iBaseEnergy;
            combatPart.fBaseRecoveryHp = combat.fBaseRecoveryHp;
            combatPart.iBaseAttack = combat.iBaseAttack;
            combatPart.iBaseDefense = combat.iBaseDefense;
            combatPart.iBasePoFang = combat.iBasePoFang;
            combatPart.iBaseCrit = combat.iBaseCrit;
            combatPart.iBaseTenacity = combat.iBaseTenacity;
            combatPart.iBaseHit = combat.iBaseHit;
            combatPart.iBaseDodge = combat.iBaseDodge;
            combatPart.fBaseMoveSpeed = combat.fBaseMoveSpeed;
            combatPart.fBaseRecoveryEnergy = combat.fBaseRecoveryEnergy;
            combatPart.fBaseAttackRecHp = combat.fBaseAttackRecHp;
            combatPart.fBaseAttackRecEnergy = combat.fBaseAttackRecEnergy;
            combatPart.fBaseCritHurtRate = combat.fBaseCritHurtRate;
            combatPart.fBaseHarmAddRate = combat.fBaseHarmAddRate;
            combatPart.fBaseHarmRedRate = combat.fBaseHarmRedRate;
            combatPart.fBaseReduceSkillCold = combat.fBaseReduceSkillCold;
            combatPart.fBaseAttackInterval = combat.fBaseAttackInterval;
            combatPart.iBaseZhanliBuchang = combat.iBaseZhanliBuchang;

            combatPart.iMaxArmor = combat.iMaxArmor;
            combatPart.iCurrArmor = combat.iCurrArmor;

            combatPart.bonusRefidInc = combat.bonusRefidInc;
            // Discards combatPart's previous bonuses and fills a new table with each source entry
            // passed through Bonus.Clone, so a null source table leaves the target with none.
            combatPart.bonusAttr = new Dictionary<int, Bonus>();
            if (combat.bonusAttr != null)
            {
                foreach (var item in combat.bonusAttr)
                {
                    combatPart.bonusAttr.Add(item.Key, Bonus.Clone(item.Value));
                }
            }
        }
        /// <summary>
        /// 将元素添加到元素集合
        /// </summary>
        /// <param name="hit">命中</param>
        /// <param name="beginFrameo">开始帧</param>
        /// <param name="attacker">攻击者</param>
        /// <param name="skill">技能</param>
        /// <param name="bullet">子弹</param>
        public void AttachElem(Hit hit, uint beginFrameo, DomeUnitCore attacker = null, SkillHelper skill = null, Bullet bullet = null)
        {
            // A null hit or non-local mode attaches nothing; otherwise each element in hit.elems
            // is attached with the same begin frame, attacker, skill and bullet.
            if (hit == null || !DomeSceneCore.Instance.IsLocalFuben)
            {
                return;
            }
            for (int i = 0; i < hit.elems.Count; i++)
            {
                AttachElem(hit.elems[i], beginFrameo, attacker, skill, bullet);
            }
        }

        /// <summary>
        /// 将元素添加到元素集合
        /// </summary>
        /// <param name="elem">元素实现</param>
        /// <param name="begion_fremeo">开始帧</param>
        /// <param name="attacker">攻击者</param>
        /// <param name="skill">技能</param>
        /// <param name="bullet">子弹</param>
        public void AttachElem(BaseElem elem, uint begion_fremeo, DomeUnitCore attacker = null, SkillHelper skill = null, Bullet bullet = null)
        {
            if (elem == null)
            {
                return;
            }

            // This unit is passed as the target; a result that converts to false skips the attach.
            ElemImplement ei = elem.CreateImplemention(begion_fremeo, attacker, (DomeUnitCore)Entity, skill, bullet);
            if (ei)
            {
                // Started before being added, so Updated sees it already running.
                ei.start();
                elems.Add(ei);
                // Draw is only told about the new element when the entity has one.
                if (Entity.Draw)
                {
                    Entity.Draw.ElemModify(ei, true);
                }
            }
        }
        /// <summary>
        /// 将元素添加到元素集合
        /// </summary>
        /// <param name="elem">元素实现</param>
        public void AttachElem(ElemImplement elem)
        {
            // Unlike the Hit overload, this one does not check the local-instance mode.
            if (elem == null)
            {
                return;
            }
            elem.start();
            elems.Add(elem);
            if (Entity.Draw)
            {
                Entity.Draw.ElemModify(elem, true);
            }
        }

        /// <summary>
        /// 播放死亡动画
        /// </summary>
        public void PlayDie()
        {
            //死了，设置血量怒气为0
            this.SetAttribute(EnumAttrType.iCurrHp, 0);
            // Going through SetAttribute makes the delegate report both values reaching zero.
            this.SetAttribute(EnumAttrType.iCurEnergy, 0);
            if (elems.Count > 0)
            {
                for (int i = 0; i < elems.Count; i++)
                {
                    elems[i].finish();
                    if (Entity.Draw)
                    {
                        Entity.Draw.ElemModify(elems[i], false);
                    }
                }

                // Only elements reporting IsDone after finish are removed; others stay in the
                // list.
                elems.RemoveAll(item => item.IsDone);
            }
        }

        //修正策划配置（配置技能冷却减 用千分比表示）
        public float CalcFinalSkillCold(float coldTime)
        {
            //技能0时间冷却;
            if (UnityEngine.Random.value < (this.fZeroSkillCold * 0.001f))
            {
                // Random.value lies in 0..1, so fZeroSkillCold 150 gives a 15% chance of no
                // cooldown.
                return 0;
            }
            // Example: fReduceSkillCold 300 turns 10 seconds into 10 × 0.7 = 7.
            coldTime *= 1 - (this.fReduceSkillCold * 0.001f);
            // A reduction above 1000 would make the time negative, so it is clamped to 0.
            if (coldTime < 0)
            {
                coldTime = 0f;
            }
            return coldTime;
        }

        /// <summary>
        /// The caller supplies rand, and the defender (this) dodges when rand falls below the rate.
        /// </summary>
        public bool ShouldDodge(CombatPartComponent attacker, float rand)
        {
            // A null attacker never causes a dodge.
            if (attacker == null)
            {
                return false;
            }
            // Example: dodge 300, attacker hit 100 and attacker iDodgeNeed 500 give 200 / 800 =
            // 0.25; the rate is capped at 0.385 and is 0 when hit is at least dodge.
            float dodgerate = Math.Min(0.385f, (float)(Math.Max((this.iDodge - attacker.iHit), 0)) / (attacker.iDodgeNeed + this.iDodge));
            return rand < dodgerate;
        }

        /// <summary>
        /// 计算基础伤害
        /// </summary>
        /// <param name="criti_factor">暴击因子</param>
        /// <param name="elem_damage">元素伤害</param>
        /// <param name="target">目标</param>
        public void CalcBaseDamage(ref float criti_factor, ref int elem_damage, CombatPartComponent target, float rand)
        {
            float rate = 0;
            // A crit-rate function set on fightManager takes the place of the built-in formula
            // below.
            if (DomeSceneCore.fightManager.CalcCritRate != null)
            {
                rate = DomeSceneCore.fightManager.CalcCritRate(this.iCrit, target);
            }
            else
            {
                // Example: crit 400, target tenacity 100 and target iCritNeed 600 give 300 / 1000
                // = 0.3, capped at 0.385.
                rate = Math.Min(0.385f, (float)(Math.Max((this.iCrit - target.iTenacity), 0)) / (target.iCritNeed + this.iCrit));
            }
            // 1000 is the no-crit factor (×1.0), and it is handed back to the caller through the
            // ref.
            criti_factor = 1000;
            if (rand < rate)
            {
                // On a crit the factor becomes this unit's per-mille crit hurt rate.
                criti_factor = fCritHurtRate;
            }
            // Example: 200 damage at factor 1500 gives 300; the result never drops below 1.
            elem_damage = Math.Max(1, (int)(elem_damage * (criti_factor * 0.001f)));
        }

        /// <summary>
        /// 计算最终伤害
        /// </summary>
        /// <param name="attacker">攻击者</param>
        /// <param name="damage_point">伤害点数</param>
        /// <returns>伤害</returns>
        public int CalcFinalDamage(CombatPartComponent attacker, int damage_point)
        {
            //伤害增/减效果 = 修正 +/- 增伤 - 减伤，
            //修正 = (1 + 攻方增伤比例 - 防御减伤比例)
            float correct = (1000 + attacker.fHarmAddRate - this.fHarmRedRate) * 0.001f;
            // A damage function set on fightManager takes over entirely, receiving the correction
            // and this unit's defense.
            if (DomeSceneCore.fightManager.CalcFinalDamage != null)
            {
                return DomeSceneCore.fightManager.CalcFinalDamage(damage_point, attacker, correct, this.iDefense);
            }
            // Example: defense 500, attacker iPoFang 100 and attacker iDefenseNeed 1000 give 400 /
            // 1500 ≈ 0.267, capped at 0.8.
            float defrate = Math.Min(0.8f, (float)(Math.Max((this.iDefense - attacker.iPoFang), 0)) / ((attacker.iDefenseNeed + this.iDefense)));
            // The defense rate is subtracted from the correction rather than multiplied: 1000 ×
            // (1.1 - 0.267) gives 833, with a floor of 1.
            return Math.Max(1, (int)(damage_point * (correct - defrate)));
        }

        /// <summary>
        /// Runs on each scene update. Element processing and armor recovery are exclusive: armor
        /// refills only on ticks with no active elements.
        /// </summary>
        public void Updated(DomeSceneCore scene)
        {
            if (elems.Count > 0)
            {
                bool havefinish = false;
                for (int i = 0; i < elems.Count; i++)
                {
                    // update returns true once an element is finished; finish is then called and
                    // Draw is told to remove it.
                    if (elems[i].update(Time.deltaTime))
                    {
                        elems[i].finish();
                        havefinish = true;
                        if (Entity.Draw)
                            Entity.Draw.ElemModify(elems[i], false);
                    }
                }
                if (havefinish)
                {
                    // Finished elements are removed after the loop so the index stays valid while
                    // iterating.
                    elems.RemoveAll(item => item.IsDone);
                }
            }
            else
            {
                // A pause stops armor recovery only; elements are advanced before this check is
                // reached.
                if (scene.GamePause)
                    return;
                if (isBrokenArmor)
                {

                    // A unit with no HP does not recover armor.
                    if (iCurrHp <= 0)
                    {
                        return;
                    }

                    fResetTime += Time.deltaTime;
                    // For the first 2 seconds after breaking, armor stays at 0.
                    if (fResetTime < 2)//2秒后开始恢复
                        return;
                    if (fResetTime < fArmorRecovery)
                    {
                        // Mathf.Lerp clamps its factor to 0..1. Example: fArmorRecovery 5, max 100
                        // and fResetTime 3.5 give (3.5 - 2) / 5 = 0.3, so armor is 30.
                        iCurrArmor = (int)Mathf.Lerp(0, iMaxArmor, (fResetTime - 2) / fArmorRecovery);
                    }
                    else
                    {
                        // Once the timer reaches fArmorRecovery, armor is full and the broken
                        // state ends.
                        iCurrArmor = iMaxArmor;
                        isBrokenArmor = false;
                    }

                }
            }
        }

        public bool IsBrokenArmor
        {
            // Also true when armor is turned off by a zero max.
            get { return iMaxArmor == 0 || isBrokenArmor; }
        }
        #region // buffs

        public void AppendAttrBonus(int refid, EnumAttrType attr_name, int bonus_value, char bonus_type, bool init = false)
        {
            // Attributes outside BonusAttrsConf are dropped without storing anything.
            if (!BonusAttrsConf.ContainsKey(attr_name))
            {
                return;
            }
            Bonus bonus = new Bonus();
            bonus.iRefid = refid;
            bonus.attrName = attr_name;
            bonus.iValue = bonus_value;
            // '*' means a per-mille multiplier and '+' a flat amount; RecalcAttrBonus stores other
            // characters but ignores them.
            bonus.bType = bonus_type;
            if (bonusAttr.ContainsKey(refid))
            {
                bonusAttr[refid] = bonus;
            }
            else
            {
                bonusAttr.Add(refid, bonus);
            }
            // With init set, the bonus is stored but the attribute keeps its old value until a
            // rebuild runs, for example through RecalcAllAttrBouns.
            if (init)
            {
                return;
            }
            RecalcAttrBonus(attr_name);
        }


        public void RemoveAllBonus()
        {
            // Attribute names are collected before clearing, because each rebuild must see the
            // emptied table; an attribute with several bonuses is rebuilt more than once.
            List<EnumAttrType> attrNames = new List<EnumAttrType>();
            foreach (var bonus in bonusAttr)
            {
                attrNames.Add(bonus.Value.attrName);
            }
            bonusAttr.Clear();
            for (int i = 0; i < attrNames.Count; i++)
            {
                // With no bonuses left, each affected attribute returns to its base value within
                // its configured bounds.
                RecalcAttrBonus(attrNames[i]);
            }
        }

        public void RemoveAttrBonus(int bonus_refid)
        {
            // An unknown refid does nothing.
            if (bonusAttr.ContainsKey(bonus_refid))
            {
                EnumAttrType attr_name = bonusAttr[bonus_refid].attrName;
                bonusAttr.Remove(bonus_refid);
                RecalcAttrBonus(attr_name);
            }
        }

        /// <summary>
        /// 根据buff加成 重新计算属性
        /// </summary>
        /// <param name="attr_name"></param>
        private void RecalcAttrBonus(EnumAttrType attr_name)
        {
            // Positive '*' bonuses multiply into the increase factor and negative ones into the
            // decrease factor, giving (base × increase + add) × decrease. Example: base 1000, '*'
            // +200, '+' 50 and '*' -100 give (1200 + 50) × 0.9 = 1125.
            float multi_factor_incre = 1f;
            float multi_factor_decre = 1f;
            float add_factor = 0;
            foreach (var item in bonusAttr)
            {
                if (item.Value.attrName != attr_name)
                {
                    continue;
                }
                if (item.Value.bType == '*')
                {
                    if (item.Value.iValue >= 0)
                    {
                        multi_factor_incre *= (1000 + item.Value.iValue) * 0.001f;
                    }
                    else
                    {
                        multi_factor_decre *= (1000 + item.Value.iValue) * 0.001f;
                    }
                }
                else if (item.Value.bType == '+')
                {
                    add_factor += item.Value.iValue;
                }
            }

            // Attributes missing from the config return here without any change.
            if (!BonusAttrsConf.ContainsKey(attr_name))
            {
                return;
            }
            int minValue = BonusAttrsConf[attr_name].iMinValue;
            int maxValue = BonusAttrsConf[attr_name].iMaxValue;
            EnumAttrType baseAttr = BonusAttrsConf[attr_name].baseAttr;
            int baseValue = 0;
            int currentValue = 0;

            // The starting point is the paired base attribute, read through GetAttr, not the
            // current value.
            baseValue = currentValue = GetAttr(baseAttr);
            // The result is clamped to the configured bounds, so a reducing bonus on attack still
            // leaves at least 1.
            currentValue = Math.Max(minValue, Math.Min(maxValue, (int)((baseValue * multi_factor_incre + add_factor) * multi_factor_decre)));
            if (attr_name == EnumAttrType.iMaxHp)
            {

                // A unit at 0 HP stays at 0; otherwise the ratio is kept with a floor of 1 and a
                // ceiling of the new max. Example: 400 of 800 with a new max of 1000 gives 500.
                if (iCurrHp > 0)
                {
                    float rate = (float)iCurrHp / iMaxHp;
                    // Current HP is set before max HP, so this notification still carries the old
                    // max; the next call reports the new one.
                    SetAttribute(EnumAttrType.iCurrHp, Math.Max(1, Math.Min(currentValue, (int)(currentValue * rate))));
                }
                SetAttribute(EnumAttrType.iMaxHp, currentValue);

            }
            else if (attr_name == EnumAttrType.iMaxEnergy)
            {
                // Energy is only capped at the new max, not scaled.
                SetAttribute(EnumAttrType.iCurEnergy, Math.Min(currentValue, iCurrEnergy));
                SetAttribute(EnumAttrType.iMaxEnergy, currentValue);
            }
            else
            {
                SetAttribute(attr_name, currentValue);
            }

            // Example: max HP rebuilt to 1125 from iBaseHp 1000 records an addition of 125.
            int addition = GetAttr(attr_name) - GetAttr(attr_name, true);
            if (attr_adds.ContainsKey(attr_name))
            {
                attr_adds[attr_name] = addition;
            }
            else
            {
                attr_adds.Add(attr_name, addition);
            }
        }

        /// <summary>
        /// Rebuilds every attribute in BonusAttrsConf, so even with no bonuses each one is reset to
        /// its base value within its bounds.
        /// </summary>
        public void RecalcAllAttrBouns()
        {
            foreach (var bonus in BonusAttrsConf.Keys)
            {
                RecalcAttrBonus(bonus);
            }
        }
        #endregion
    }
}
