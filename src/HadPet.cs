/*
 * Holds pet records: HadPet keeps an owned pet's id, level and slot, and BattlePet ties a fielded
 * pet's combat parts, icon, HP and death flag to its PetData.
 */
using UnityEngine;

public class HadPet
{
    //宠物id
    public int iPetId;
    //宠物等级
    public int iLevel;
    //位置
    public int iPos;
}

public class BattlePet
{
    public ComponentEngine.DomeUnitCore unitCore;
    public ComponentEngine.CombatPartComponent combatPart;
    public string strIcon;
    public Texture2D texPhoto;
    public int iGuid;//宠物id
    public int iCurrHp;
    public bool isDead;
    public PetData petData;
}
