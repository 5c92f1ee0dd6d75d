using System;
using UnityEngine;
using ComponentEngine;

/// <summary>
/// Template stats for a tower unit, looked up by iTemplateID.
/// </summary>
public class BaseTower
{
    public int iTemplateID;            // 模版id
    public EMonsterType Type;
    public string strName;            // 单位
    public int iCamp;
    public int iBlindVisual;
    public int iHitVisual;
    public string strModel;         //单位model
    public int iBornVisual;        //出生表现
    public int iNormalDeathVisual;   //通常死亡表现
    public int iCritDeathVisual;     //暴击死亡表现
    public string strAiScript;      // 脚本
    public float fScale;         //缩放
    public float fVisualScale;     //表现放大
    public Color skilColor;     //技能颜色
    public string strSkinTex;    //皮肤贴图
    public int[] skills;        // 技能
    public int iMaxHp;             // 最大生命值
    public int iMaxEnergy;          // 最大能量
    /// <summary>
    /// Fields with an f prefix are still ints here, except those declared float.
    /// </summary>
    public int fRecoveryHp;          // 回血
    public int fRecoveryEnergy;       // 回能 
    public int iAttack;             // 攻击
    public int iDefense;            // 防御
    public int fAttackInterval;      //攻击间隔
    public int iPoFang;      // 破防
    public int iHit;              // 命中
    public int iDodge;            // 闪避
    public int iCrit;             // 暴击
    public int fAttackRecHp;        //攻击回血
    public int fAttackRecEnergy;     //攻击回能
    public int iTenacity;        // 韧性
    public int fCritHurtRate;         //暴击伤害比例
    public int fReduceSkillCold;      // 技能冷却时间减少比 
    public int fHarmAddRate;     //伤害增加
    public int fHarmRedRate;        // 伤害减免
    public int iUpdateExperience; // 升级经验（防止和玩家相同，变量为怪对玩家升级的贡献经验）
    public int iMaxArmor;        //护盾值
    public float fArmorRecovery;     //护盾回复
    public int iDodgeNeed;   //闪避系数
    public int iCritNeed;      // 暴击系数
    public int iDefenseNeed;    // 防御系数
    public float fAlertRange;
    public float fChaseRange;
    public bool showName;
    /// <summary>
    /// Default move speed when the config does not set one.
    /// </summary>
    public int fMoveSpeed = 5000;
}
