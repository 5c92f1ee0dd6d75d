/*
 * Defines static skill data and per-level strengthening data; InitUseGood turns a use-cost string
 * into a Goods entry and then passes it to PropsManager to fill in the prop's details.
 */
using System;
using UnityEngine;

public class BaseSkill
{
    public int iSkillId;                // 技能id
    public string strName;              // 技能名称
    public string strIcon;              // 图标
    public string strDownTex;           // 按钮下层贴图
    public string strUpTex;             // 按钮上层贴图
    public string strDes;               // 描述
    public bool isLevelUpSkill;			// 是否可升级技能
    public float fColdTime;             // 冷却时间
}

public class SkillStrenData
{
    public int iSkillId;                // 技能id
    public UpNeed levelUpNeed;          // 升级需求
    public Goods useNeed;               // 使用消耗
    public int iLevel;                  // 当前等级
    public string strDes;               // 描述
    public string strNeed;              // 升级需求

    /// <summary>
    /// Null, empty or ~ leaves useNeed unset. The text 1001,3 gives prop id 1001 and count 3, while
    /// a lone 1001 keeps the default count of 1. A part that is not a number makes int.Parse throw.
    /// </summary>
    public void InitUseGood(string use_good)
    {
        if (use_good == null || use_good == string.Empty || use_good == "~")
        {
            return;
        }

        string[] goods = use_good.Split(new char[] { ',' });

        if (goods == null || goods.Length < 1)
        {
            return;
        }
        useNeed = new Goods();
        // 需求道具id
        useNeed.iPropId = int.Parse(goods[0]);

        // 需求数量
        useNeed.NeedCount = 1;
        if (goods.Length > 1)
        {
            useNeed.NeedCount = int.Parse(goods[1]);
        }

        //获取道具相关信息
        PropsManager.GetPropBaseInfo(ref useNeed);
    }
}
