/*
 * Builds a skill entry for the skill UI. The constructor copies the static fields of a base skill
 * looked up through Control.skillManager. Clone creates a new entry from the same base id and then
 * copies the source's per-instance values across, so texture objects end up shared between the two
 * entries, not duplicated.
 */
using UnityEngine;
using ComponentEngine;

public class SkillItem
{
    /// <summary>
    /// If the base skill lookup returns null, only iBaseSkillID is set: the level argument is
    /// dropped and every other field keeps its default, so fColdTime is 0. Otherwise the level is
    /// stored along with the copied name, icon, textures, description, cooldown and upgrade flag.
    /// </summary>
    public SkillItem(int skillId, int level = 0)
    {
        iBaseSkillID = skillId;

        var baseSkill = Control.skillManager.GetBaseSkill(iBaseSkillID);
        if (baseSkill == null)
            return;
        fColdTime = baseSkill.fColdTime;
        strName = baseSkill.strName;
        strIcon = baseSkill.strIcon;
        strUpTex = baseSkill.strUpTex;
        strDownTex = baseSkill.strDownTex;
        strDes = baseSkill.strDes;
        iCurrLevel = level;
        isLevelUpSkill = baseSkill.isLevelUpSkill;
    }

    /// <summary>
    /// Returns null for null input. The constructor runs the base lookup again, and the copies that
    /// follow overwrite what it set, so the clone matches the source even where the base data now
    /// differs.
    /// </summary>
    public static SkillItem Clone(SkillItem skill)
    {
        if (skill == null)
            return null;
        var skillNew = new SkillItem(skill.iBaseSkillID);
        skillNew.iTargetSkill = skill.iTargetSkill;
        skillNew.iType = skill.iType;
        skillNew.iCurrLevel = skill.iCurrLevel;
        skillNew.texPicture = skill.texPicture;
        skillNew.strIcon = skill.strIcon;
        skillNew.strDownTex = skill.strDownTex;
        skillNew.strUpTex = skill.strUpTex;
        skillNew.up_tex = skill.up_tex;
        skillNew.down_tex = skill.down_tex;
        skillNew.strDes = skill.strDes;
        skillNew.strName = skill.strName;
        skillNew.strNextDes = skill.strNextDes;
        skillNew.iNexNeedGold = skill.iNexNeedGold;
        skillNew.iPosition = skill.iPosition;
        skillNew.isNormalSkill = skill.isNormalSkill;
        skillNew.strOrigionWeapon = skill.strOrigionWeapon;
        skillNew.strUnLockTip = skill.strUnLockTip;
        skillNew.iState = skill.iState;
        skillNew.fColdTime = skill.fColdTime;
        skillNew.grayTexPicture = skill.grayTexPicture;
        skillNew.existLevelUpData = skill.existLevelUpData;
        skillNew.canLevelUp = skill.canLevelUp;
        skillNew.toGetNeed = skill.toGetNeed;
        skillNew.useNeed = skill.useNeed;
        skillNew.levelUpNeed = skill.levelUpNeed;
        skillNew.strGet = skill.strGet;
        skillNew.isLevelUpSkill = skill.isLevelUpSkill;
        return skillNew;
    }

    public int iBaseSkillID;            // 基础技能id
    public int iTargetSkill;            // 升级后技能id
    public int iType;                   // 技能类型(主动，被动，初始技能)
    public int iCurrLevel;              // 当前等级
    public Texture2D texPicture;        // 技能图片
    public Texture2D down_tex;
    public Texture2D up_tex;
    public string strDownTex;           // 下层贴图
    public string strUpTex;             // 上层贴图
    public string strIcon;
    public string strDes;               // 基础技能描述
    public string strName;              // 技能名
    public string strNextDes;           // 下级技能描述
    public int iNexNeedGold;            // 下级技能需求
    public int iPosition;               // 技能槽
    public bool isNormalSkill;			// 是否特殊普通攻击技能
    public int iState;                  // 0:技能锁住， 1:技能不可显示， 2:技能可显示　
    public float fColdTime;
    public Texture grayTexPicture;
    public bool existLevelUpData;       // 是否存在升级数据

    public bool canLevelUp;             // 能否升级
    public UpNeed toGetNeed;            // 未获取需求
    public UpNeed levelUpNeed;          // 升级需求
    public Goods useNeed;               // 使用消耗
    public string strOrigionWeapon;     // 必须减持武器
    public string strUnLockTip;         // 解锁提示
    /// <summary>
    /// New items start locked; Clone does not copy this flag, so a clone always starts locked.
    /// </summary>
    public bool isLock = true;          // 解锁状态
    public string strGet = string.Empty;// 获取需求
    public bool isLevelUpSkill;			// 是否可升级技能
}
