/*
 * Holds everything shown and used for one pet: display and model settings, combat stats, upgrade
 * requirements and owned skills. ModifySkills fills the two skill arrays from a text list.
 * CompareTo orders pets for List.Sort so that owned pets come first, arranged by slot. Setting Pos
 * also writes iTempPos, so the two are equal after each assignment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// 宠物数据
/// </summary>
public class PetData : System.IComparable
{
    public const int TIMID_AI = 0;
    public const int BRAVE_AI = 1;
    public int iTotalScore;
    public int iGuid;
    public string strModel;
    public string strName;
    public string strIcon;
    public Texture2D texPhoto;
    public bool isHad;
    public GameObject model;
    public int iLevel;//当前等级 根据情况设置
    //新增属性
    public float fScale;
    public Color skinColor;
    public string strGet;
    //新增属性
    public float fPos_Y;
    public float fPos_Z;
    public string strAiScript;
    public string strSkinTex;
    public UpNeed toGetNeed;
    public UpNeed levelUpNeed;
    /// <summary>
    /// existLevelUpData, canLevelUp and canGet start false and are not set anywhere in this class.
    /// </summary>
    public bool existLevelUpData = false;
    public bool canLevelUp = false;
    public bool canGet = false;
    public Dictionary<string, string> currUpAttr;
    public int iRealMaxHp;                                                                                //宠物的实际生命
    public int iRealAttack;                                                                                    //宠物的实际攻击
    public int iRealDefense;                                                                                //宠物的实际防御
    public int iMaxHp;                                                                                        //宠物生命上限
    public int iMaxEnergy;                                                                                    //宠物怒气上限
    /// <summary>
    /// fRecoveryHp through fHarmRedRate are declared int despite the f prefix, so they hold whole
    /// numbers only.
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
    public int iMaxArmor;
    public float fAlertRange;
    public float fChaseRange;
    public float fArmorRecovery;
    public string strDes;
    /// <summary>
    /// -1 means no slot; CompareTo sorts owned pets with a slot of 0 or more ahead of owned pets
    /// without one.
    /// </summary>
    private int iPos = -1;

    public int Pos
    {
        get
        {
            return iPos;
        }
        set
        {
            // Every write also copies the value to iTempPos, so iTempPos differs from Pos only if
            // it is set directly afterwards.
            iPos = value;
            iTempPos = iPos;
        }
    }
    /// <summary>
    /// hadSkills and hadSkillItems are rebuilt together by ModifySkills and list the same skills in
    /// the same order.
    /// </summary>
    public int[] hadSkills;
    public SkillItem[] hadSkillItems;
    public void ModifySkills( string skill )
    {
        // The old arrays are dropped when hadSkillItems is set, so a null string then leaves both
        // arrays null.
        if ( hadSkillItems != null )
        {
            hadSkillItems = null;
            hadSkills = null;
        }

        // ( skill == null )
        if( skill == null )
        {
            return ;
        }

        // ( datas == null || datas.Length <= 0 )
        string [] datas = skill.Split( '|' );
        if( datas == null || datas.Length <= 0 )
        {
            return ;
        }

        List<int> skillIdList = new List<int>( );
        List<SkillItem> itemList = new List<SkillItem>( );
        // for each ( string data in datas )
        foreach( string data in datas )
        {
            try
            {
                string [] refs = data.Split( ',' );
                // ( refs == null || refs.Length <= 0 )
                if( refs == null || refs.Length <= 0 )
                {
                    continue ;
                }

                int skillId = int.Parse( refs[ 0 ] );
                int level = 0;
                // ( refs.Length > 1 )
                if( refs.Length > 1 )
                {
                    level = int.Parse( refs[ 1 ] );
                }

                skillIdList.Add( skillId );
                itemList.Add( new SkillItem( skillId, level ) );
            }
            catch( Exception e )
            {
                //empty code
            }
        }
        hadSkills = skillIdList.ToArray( );
        hadSkillItems = itemList.ToArray( );
    }
    /// <summary>
    /// 排序逻辑---已拥有的宠物排在前面---根据pos来排
    /// 
    /// 被调用的任何地方(比如调用list的sort方法),都会做排序处理
    /// </summary>
    public int CompareTo(object obj)
    {
        // obj must be a PetData. Owned pets sort before unowned ones. Among owned pets, those with
        // a slot come first in ascending Pos, and pets without a slot compare equal to each other;
        // unowned pets sort by iGuid. Owned Pos 2 against owned Pos 0 gives 1, and owned Pos -1
        // against owned Pos 3 also gives 1.
        PetData petData = (PetData)obj;
        if (isHad)
        {
            if (petData.isHad)
            {
                if (Pos >= 0)
                {
                    if (petData.Pos >= 0)
                        return Pos.CompareTo(petData.Pos);
                    else
                        return -1;
                }
                else
                {
                    if( petData.Pos >= 0 )
                        return 1;
                    return 0;
                }
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (petData.isHad)
                return 1;
            return iGuid.CompareTo(petData.iGuid);
        }
    }

    /// <summary>
    /// Starts at -1 and is overwritten whenever Pos is set.
    /// </summary>
    public int iTempPos = -1;
}
