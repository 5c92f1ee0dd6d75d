/*
 * Holds one set of pet stats together with an id, a level, a fight value, an upgrade requirement
 * and a skill list kept as text. Its stat fields repeat the names and int types of PetData's stat
 * fields, from iRealMaxHp through iDefenseNeed. The class holds no logic; other code fills and
 * reads the fields.
 */
using UnityEngine;

public class PetLevelUpData
{
    public int iGuid;
    public int iLevel;
    public int iFight;                                                                                        //currentFight
    public int iRealMaxHp;                                                                                  //宠物的实际生命
    public int iRealAttack;                                                                                    //宠物的实际攻击
    public int iRealDefense;                                                                                //宠物的实际防御
    public int iMaxHp;                                                                                        //宠物生命上限
    public int iMaxEnergy;                                                                                    //宠物怒气上限
    /// <summary>
    /// As in PetData, the f-prefixed fields here are declared int, so they hold whole numbers only.
    /// </summary>
    public int fRecoveryHp;                                                                                    //宠物生命恢复
    public int fRecoveryEnergy;                                                                                //宠物怒气恢复
    public int iAttack;                                                                                        //宠物攻击力
    public int iDefense;                                                                                    //宠物防御力
    public int fAttackInterval;                                                                                //宠物攻击间隔
    public int fMoveSpeed;                                                                                    //宠物移动速度
    public int iPoFang;                                                                                        //宠物破防
    public int iHit;                                                                                        //宠物命中
    public int iDodge;                                                                                        //宠物躲闪
    public int iCrit;                                                                                        //宠物会心
    public int fAttackRecHp;                                                                                //宠物攻击生命回复
    public int fAttackRecEnergy;                                                                            //宠物攻击怒气回复
    public int iTenacity;                                                                                    //宠物韧性
    public int fCritHurtRate;                                                                                //宠物会心伤害
    public int fReduceSkillCold;                                                                            //技能减少时间
    public int fHarmAddRate;                                                                                //伤害增加
    public int fHarmRedRate;                                                                                //伤害减少
    public int iDodgeNeed;
    public int iCritNeed;
    public int iDefenseNeed;
    /// <summary>
    /// Same UpNeed type as PetData.levelUpNeed.
    /// </summary>
    public UpNeed levelUpNeed;



    /// <summary>
    /// Skills are kept as raw text here. PetData.ModifySkills is the shown parser for text of the
    /// id,level|id,level shape; it turns such text into skill arrays, with the level defaulting to
    /// 0.
    /// </summary>
    public string strSkills;
}
