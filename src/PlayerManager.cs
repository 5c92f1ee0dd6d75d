/*
 * Holds the local player's character as static state and keeps it matched to saved data, data
 * tables and the active scene. LoadPlayerData reads three binary tables: starting characters,
 * per-level stats and score weights. CreateRecord or LoadRecordData then takes the first starting
 * character as the current player, and SavePlayerAttrData writes level, experience and currency
 * back to PlayerPrefs. Stats are rebuilt by overwriting them with the level row and then adding
 * fashion bonuses, and a weighted sum of the result gives TotalScore. Weapon swaps go through the
 * CurrEquipWeapon setter, which saves the outgoing weapon's skill cooldowns and picks the next
 * swap target; InitFightSkillData then rebuilds the skill bar from the new weapon.
 */
using System;
using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;
using Object = UnityEngine.Object;

public class PlayerManager
{
    /// <summary>
    /// References to the spawned player in the current scene. FreeeScene nulls these four, so code
    /// that runs between scenes must check playerState for null, as InitFightSkillData and
    /// ModifyExp do.
    /// </summary>
    public static GameObject playerGameObject;
    public static PositionComponent playerPos;
    public static DomeUnitCore playerState;
    public static CombatPartComponent playerFightAttr;
    public static Player player;
    /// <summary>
    /// Both CreateRecord and LoadRecordData replace this with a new Record whose currPlayer is the
    /// first entry of allCreatePlayer, and they point player at that same object.
    /// </summary>
    public static Record currRecord;

    private static bool isInFuben;
    /// <summary>
    /// Copy of player.EuqipTotalScore, updated at the end of each CalcPlayersAttr.
    /// </summary>
    public static int TotalScore;
    public static Transform CurrControlPlayerTrans;
    /// <summary>
    /// Highest iLevel seen in the level table. Reaching it makes ReadPlayerLevelAttr and ModifyExp
    /// set UpdateExperience to -1.
    /// </summary>
    private static int iMaxPlayerLevel;

    /// <summary>
    /// Filled by LoadAllActorData in file order. Only index 0 is read, so LoadPlayerData must run
    /// before CreateRecord or LoadRecordData.
    /// </summary>
    private static Player[] allCreatePlayer;

    /// <summary>
    /// Per-level stat rows, searched linearly by iLevel; the first matching row wins.
    /// </summary>
    private static List<LevelUpData> playerLevelData;
    /// <summary>
    /// Score weight per attribute type. CalcPlayersAttr multiplies each matching stat by its
    /// weight.
    /// </summary>
    private static Dictionary<EnumAttrType, float> attrFactor;

    /// <summary>
    /// Backing field of CurrEquipWeapon. Assign through the property so the cooldown snapshot and
    /// the swap target stay consistent.
    /// </summary>
    private static Fashion currEquipWeapon;
    /// <summary>
    /// Trial weapon set by HandleTryUseWeapon. It is offered as a swap target and is released and
    /// cleared in FreeeScene.
    /// </summary>
    public static Fashion currTryUseWeapon;
    /// <summary>
    /// Weapon that ChangeEquipWeapon switches to; every assignment to CurrEquipWeapon recomputes
    /// it.
    /// </summary>
    private static Fashion currCanChangeWeapon;
    /// <summary>
    /// Same array reference as the equipped weapon's equipSkills; IsSkillCurrQuickItem searches it.
    /// </summary>
    private static SkillItem[] currQuickSkillItems;

    public static Fashion CanEquipWeapon
    {
        get { return currCanChangeWeapon; }
    }

    /// <summary>
    /// Returns "-1" when nothing is equipped, so callers such as LoadScenePlayers always get a
    /// non-null flag.
    /// </summary>
    public static string CurrWeaponFlag
    {
        get
        {
            if (currEquipWeapon != null)
            {
                return currEquipWeapon.strWeaponFlag;
            }
            return "-1";
        }
    }

    /// <summary>
    /// Assigning first snapshots the outgoing weapon's cooldowns, then decides which weapon the
    /// next swap goes to. Example: with main and minor set and no trial weapon, equipping main
    /// targets minor and equipping minor targets main. With a trial weapon also present, equipping
    /// minor targets the trial weapon and equipping the trial weapon targets main, so repeated
    /// swaps cycle main, minor, trial.
    /// </summary>
    static Fashion CurrEquipWeapon
    {
        get { return currEquipWeapon; }

        set
        {
            if (currEquipWeapon != null)
            {
                if (currEquipWeapon.equipSkills != null)
                {
                    // Stored so that InitFightSkillData can pass it to the fight GUI, together
                    // with the saved cooldown states, when this weapon is equipped again.
                    currEquipWeapon.fRecordTime = Time.time;
                    if (currEquipWeapon.equipSkillColdState == null)
                    {
                        // Allocated once per weapon, with one entry per equipped skill, and then
                        // filled in place by the fight GUI through the ref parameter.
                        currEquipWeapon.equipSkillColdState = new SkillColdState[currEquipWeapon.equipSkills.Length];
                    }
                    Control.fightGUI.GetSkillSurColdTime(ref currEquipWeapon.equipSkillColdState);
                }
            }
            currEquipWeapon = value;

            // Candidate order when equipping the main weapon: minor, then the trial weapon, else
            // none.
            if (currEquipWeapon == player.mainWeapon)
            {
                if (player.minorWeapon != null)
                {
                    currCanChangeWeapon = player.minorWeapon;
                }
                else
                {
                    if (currTryUseWeapon != null)
                    {
                        currCanChangeWeapon = currTryUseWeapon;
                    }
                    else
                    {
                        currCanChangeWeapon = null;
                    }
                }
            }
            else
            {
                // Equipping the minor weapon prefers the trial weapon, then main.
                if (currEquipWeapon == player.minorWeapon)
                {
                    if (currTryUseWeapon != null)
                    {
                        currCanChangeWeapon = currTryUseWeapon;
                    }
                    else
                    {
                        if (player.mainWeapon != null)
                        {
                            currCanChangeWeapon = player.mainWeapon;
                        }
                        else
                        {
                            currCanChangeWeapon = null;
                        }
                    }
                }
                else
                {
                    // Any other weapon, such as the trial weapon, falls back to main and then
                    // minor.
                    if (player.mainWeapon != null)
                    {
                        currCanChangeWeapon = player.mainWeapon;
                    }
                    else
                    {
                        if (player.minorWeapon != null)
                        {
                            currCanChangeWeapon = player.minorWeapon;
                        }
                        else
                        {
                            currCanChangeWeapon = null;
                        }
                    }
                }
            }

            // Keeps the scene unit's weapon flag equal to the equipped weapon's; skipped when no
            // unit is spawned.
            if (playerState != null)
            {
                playerState.strWeaponFlag = currEquipWeapon.strWeaponFlag;
            }
        }
    }

    /// <summary>
    /// Returns 0 for attributes missing from the table, so they add nothing to a score.
    /// </summary>
    public float GetAttrFactor(EnumAttrType type)
    {
        if (attrFactor.ContainsKey(type))
        {
            return attrFactor[type];
        }
        return 0;
    }

    public static bool IsInFuben
    {
        set { isInFuben = value; }
        get { return isInFuben; }
    }

    /// <summary>
    /// Starts a new save from the first starting character. Props and fashion are created before
    /// the main weapon is equipped and before InitPlayersData recomputes stats from the fashion
    /// totals.
    /// </summary>
    public void CreateRecord()
    {
        isInFuben = false;

        currRecord = new Record();
        currRecord.currPlayer = allCreatePlayer[0];
        player = currRecord.currPlayer;

        Control.netManager.SendLog(NetManager.LogType.CREATE_ACTOR, 0, 1, 1f, string.Empty);

        player.InitScene();
        player.CreateRecordProps();
        player.CreateRecordFashion();
        CurrEquipWeapon = player.mainWeapon;
        InitPlayersData();
    }

    /// <summary>
    /// Equips a trial weapon. Its icon and each skill's visuals are loaded first; the setter then
    /// runs with the trial weapon, which resets the swap target to main or minor, and the skill bar
    /// is rebuilt. A null argument does nothing.
    /// </summary>
    public void HandleTryUseWeapon(Fashion fashion)
    {
        if (fashion == null)
        {
            return;
        }
        currTryUseWeapon = fashion;
        currTryUseWeapon.icon = Resource.GetIcon(fashion.strIcon);
        // Only carries the trial weapon into the setter call below; the setter then overwrites
        // this value.
        currCanChangeWeapon = currTryUseWeapon;

        foreach (var item in currTryUseWeapon.equipSkills)
        {
            Control.skillManager.LoadSkillVisual(item.iBaseSkillID, EAssetType.EPersonal);
        }

        CurrEquipWeapon = currCanChangeWeapon;
        InitFightSkillData();
    }

    /// <summary>
    /// With no swap target, this shows a tips dialog and leaves the equipped weapon unchanged.
    /// </summary>
    public void ChangeEquipWeapon()
    {
        if (currCanChangeWeapon == null)
        {
            Control.guiManager.OpenGUI(new TipsInfoGUI(2, "不存在副武器！", false, null));
            return;
        }

        // Captured before the setter runs so that HandleChangeFashionAttr receives both the old
        // and the new weapon.
        Fashion preWeapon = currEquipWeapon;
        CurrEquipWeapon = currCanChangeWeapon;

        // Order: attribute change, then the model's elements, then the skill bar. playerState must
        // be non-null here because its elements are passed by ref.
        FashionManagr.HandleChangeFashionAttr(preWeapon, currEquipWeapon, playerState);
        CharacterDownloader.ModifyCharacterElement(ref playerState.elements, currEquipWeapon.strModel, currEquipWeapon.rimColor);
        CharacterDownloader.ChangeCharacterElement(playerState, playerGameObject, playerState.elements, "wq");

        InitFightSkillData();
    }

    /// <summary>
    /// Rebuilds both the fight GUI's skill bar and playerState's skill list from the equipped
    /// weapon. Without a weapon or a spawned unit it returns with nothing changed.
    /// </summary>
    public void InitFightSkillData()
    {
        if (currEquipWeapon == null || playerState == null)
        {
            return;
        }
        
        currQuickSkillItems = currEquipWeapon.equipSkills;
        
        // A weapon that was never swapped away has no saved cooldowns, so a fresh array of
        // matching length is used. That array is not stored back on the weapon.
        SkillColdState[] ColdState = currEquipWeapon.equipSkillColdState;
        if (ColdState == null)
        {
            ColdState = new SkillColdState[currQuickSkillItems.Length];
        }

        // Both lists are cleared before refilling, so calling this again does not duplicate
        // entries.
        Control.fightGUI.ResetCurrSkillItem();
        playerState.ResetSkillData();

        // A MagicSkillId of 0 or less means every slot keeps its own skill; otherwise slot 4 is
        // redirected.
        if (Control.sceneManager.MagicSkillId <= 0)
        {
            for (int i = 0; i < currQuickSkillItems.Length; i++)
            {
                // Every slot is shown in the GUI, but only slots with iState above 0 become
                // SkillData entries. iPos keeps the slot index, and the attack range comes from
                // FightManager.
                Control.fightGUI.AddCurrSkillItem(SkillItem.Clone(currQuickSkillItems[i]), ColdState[i],
                    currEquipWeapon.fRecordTime);
                if (currQuickSkillItems[i].iState > 0)
                {
                    SkillData skillData = new SkillData();
                    skillData.iBaseSkillId = currQuickSkillItems[i].iBaseSkillID;
                    skillData.iRealSkillId = currQuickSkillItems[i].iTargetSkill;
                    skillData.iPos = i;
                    skillData.fColdTime = currQuickSkillItems[i].fColdTime;
                    FightManager.Instance.GetSkillRange(skillData.iBaseSkillId, ref skillData.fMinAttackRange, ref skillData.fMaxAttackRange);
                    playerState.AddSkillData(skillData);
                }
            }
        }
        else
        {
            for (int i = 0; i < currQuickSkillItems.Length; i++)
            {
                // Index 4, the fifth slot, takes the scene's MagicSkillId as both base and target
                // skill; its state and cooldown still come from the weapon's item. A weapon with
                // fewer than five skills has no slot replaced.
                if (i == 4)
                {
                    SkillItem skillItem = SkillItem.Clone(currQuickSkillItems[i]);
                    skillItem.iBaseSkillID = Control.sceneManager.MagicSkillId;
                    skillItem.iTargetSkill = Control.sceneManager.MagicSkillId;

                    Control.fightGUI.AddCurrSkillItem(skillItem,
                            ColdState[i], currEquipWeapon.fRecordTime);
                    if (currQuickSkillItems[i].iState > 0)
                    {
                        SkillData skillData = new SkillData();
                        skillData.iBaseSkillId = Control.sceneManager.MagicSkillId;
                        skillData.iRealSkillId = Control.sceneManager.MagicSkillId;
                        skillData.iPos = i;
                        skillData.fColdTime = currQuickSkillItems[i].fColdTime;
                        FightManager.Instance.GetSkillRange(skillData.iBaseSkillId, ref skillData.fMinAttackRange, ref skillData.fMaxAttackRange);
                        playerState.AddSkillData(skillData);
                    }
                }
                else
                {
                    Control.fightGUI.AddCurrSkillItem(SkillItem.Clone(currQuickSkillItems[i]), ColdState[i],
                    currEquipWeapon.fRecordTime);
                    if (currQuickSkillItems[i].iState > 0)
                    {
                        SkillData skillData = new SkillData();
                        skillData.iBaseSkillId = currQuickSkillItems[i].iBaseSkillID;
                        skillData.iRealSkillId = currQuickSkillItems[i].iTargetSkill;
                        skillData.iPos = i;
                        skillData.fColdTime = currQuickSkillItems[i].fColdTime;
                        FightManager.Instance.GetSkillRange(skillData.iBaseSkillId, ref skillData.fMinAttackRange, ref skillData.fMaxAttackRange);
                        playerState.AddSkillData(skillData);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Always returns true. Fashion totals are prepared before CalcPlayersAttr reads them.
    /// </summary>
    public bool InitPlayersData()
    {
        FashionManagr.InitFashionAttr();
        CalcPlayersAttr();
        return true;
    }

    /// <summary>
    /// Recomputes stats and the equipment score. Example: weights of 0.5 for MaxHP and 1.5 for
    /// Attack, with MaxHP 1000 and Attack 33, give 500 + 49 = 549, because each product is
    /// truncated to int before adding.
    /// </summary>
    public void CalcPlayersAttr()
    {
        // The level row comes first because it overwrites stats; fashion bonuses are then added on
        // top. Reversing the two calls would discard the bonuses.
        ReadPlayerLevelAttr(ref player);
        CalculateFashionAttribute(ref player);

        player.EuqipTotalScore = 0;
        // Attributes outside these ten cases contribute nothing, even when they have a weight.
        foreach (var item in attrFactor)
        {
            switch (item.Key)
            {
                case EnumAttrType.iMaxHp:
                    player.EuqipTotalScore += (int) (player.MaxHP*item.Value);
                    break;

                case EnumAttrType.iMaxEnergy:
                    player.EuqipTotalScore += (int) (player.iMaxEnergy*item.Value);
                    break;

                case EnumAttrType.iAttack:
                    player.EuqipTotalScore += (int) (player.Attack*item.Value);
                    break;

                case EnumAttrType.iDefense:
                    player.EuqipTotalScore += (int) (player.Defense*item.Value);
                    break;

                case EnumAttrType.iHit:
                    player.EuqipTotalScore += (int) (player.iHit*item.Value);
                    break;

                case EnumAttrType.iPoFang:
                    player.EuqipTotalScore += (int) (player.iPoFang*item.Value);
                    break;

                case EnumAttrType.iCrit:
                    player.EuqipTotalScore += (int) (player.iCrit*item.Value);
                    break;

                case EnumAttrType.iTenacity:
                    player.EuqipTotalScore += (int) (player.iTenacity*item.Value);
                    break;

                case EnumAttrType.iDodge:
                    player.EuqipTotalScore += (int) (player.iDodge*item.Value);
                    break;

                case EnumAttrType.fMoveSpeed:
                    player.EuqipTotalScore += (int) (player.fMoveSpeed*item.Value);
                    break;
            }
        }
        
        TotalScore = player.EuqipTotalScore;
    }
    
    /// <summary>
    /// Updates only UpdateExperience, for the player's current level. ModifyExp calls it inside its
    /// level-up loop and reloads the full stats once the loop ends.
    /// </summary>
    void ModifyPlayerLevelUpdateExperience(ref Player pl)
    {
        if (playerLevelData == null)
        {
            return;
        }
        foreach (var item in playerLevelData)
        {
            if (item.iLevel == pl.Level)
            {
                pl.UpdateExperience = item.iUpdateExperience;
                break;
            }
        }
    }

    /// <summary>
    /// Overwrites, rather than adds, every base stat from the row whose iLevel matches. With no
    /// matching row, or no table, the player is left unchanged. At or above the maximum level,
    /// UpdateExperience becomes -1, which stops ModifyExp from levelling.
    /// </summary>
    void ReadPlayerLevelAttr(ref Player pl, bool fuben = false)
    {
        if (playerLevelData == null)
        {
            return;
        }

        foreach (var item in playerLevelData)
        {
            if (item.iLevel == pl.Level)
            {
                pl.UpdateExperience = item.iUpdateExperience;
                if (pl.Level >= iMaxPlayerLevel)
                {
                    pl.UpdateExperience = -1;
                }
                
                pl.MaxHP = item.iMaxHp;
                pl.iMaxEnergy = item.iMaxEnergy;
                pl.RecoveryHP = item.fRecoveryHp;
                pl.fRecoveryEnergy = item.fRecoveryEnergy;
                pl.Attack = item.iAttack;
                pl.Defense = item.iDefense;
                pl.fAttackInterval = item.fAttackInterval;
                pl.fMoveSpeed = item.fMoveSpeed;
                pl.iPoFang = item.iPoFang;
                pl.iHit = item.iHit;
                pl.iDodge = item.iDodge;
                pl.iCrit = item.iCrit;
                pl.fAttackRecHp = item.fAttackRecHp;
                pl.fAttackRecEnergy = item.fAttackRecEnergy;
                pl.iTenacity = item.iTenacity;
                pl.fCritHurtRate = item.fCritHurtRate;
                pl.fReduceSkillCold = item.fReduceSkillCold;
                pl.fHarmAddRate = item.fHarmAddRate;
                pl.fHarmRedRate = item.fHarmRedRate;
                pl.iMaxArmor = item.iMaxArmor;
                pl.fArmorRecovery = item.fArmorRecovery;
                pl.iDodgeNeed = item.iDodgeNeed;
                pl.iCritNeed = item.iCritNeed;
                pl.iDefenseNeed = item.iDefenseNeed;
                break;
            }
        }
    }

    /// <summary>
    /// Adds every non-null fashion bonus to the player; real selects sumRealAttrList instead of
    /// sumAttrList. iCurrHp and iMaxHp entries both raise MaxHP, and types without a case are
    /// ignored.
    /// </summary>
    void CalculateFashionAttribute(ref Player player, bool real = false)
    {
        var fashionlist = FashionManagr.sumAttrList;
        if (real)
        {
            fashionlist = FashionManagr.sumRealAttrList;
        }

        foreach (var item in fashionlist)
        {
            if (item == null)
            {
                continue;
            }
            switch (item.eAttrType)
            {
                case EnumAttrType.iCurrHp:
                    player.MaxHP += item.AffectValue;
                    break;

                case EnumAttrType.iMaxHp:
                    player.MaxHP += item.AffectValue;
                    break;

                case EnumAttrType.iAttack:
                    player.Attack += item.AffectValue;
                    break;

                case EnumAttrType.iDefense:
                    player.Defense += item.AffectValue;
                    break;

                case EnumAttrType.iDodge:
                    player.iDodge += item.AffectValue;
                    break;

                case EnumAttrType.iCrit:
                    player.iCrit += item.AffectValue;
                    break;

                case EnumAttrType.iHit:
                    player.iHit += item.AffectValue;
                    break;

                case EnumAttrType.iTenacity:
                    player.iTenacity += item.AffectValue;
                    break;

                case EnumAttrType.iPoFang:
                    player.iPoFang += item.AffectValue;
                    break;

                case EnumAttrType.fRecoveryHp:
                    player.RecoveryHP += item.AffectValue;
                    break;

                case EnumAttrType.fRecEnergy:
                    player.fRecoveryEnergy += item.AffectValue;
                    break;

                case EnumAttrType.fAttackRecEnergy:
                    player.fAttackRecEnergy += item.AffectValue;
                    break;

                case EnumAttrType.iDefenseNeed:
                    player.iDefenseNeed += item.AffectValue;
                    break;

                case EnumAttrType.iCritNeed:
                    player.iCritNeed += item.AffectValue;
                    break;

                case EnumAttrType.iDodgeNeed:
                    player.iDodgeNeed += item.AffectValue;
                    break;

                case EnumAttrType.fMoveSpeed:
                    player.fMoveSpeed += item.AffectValue;
                    break;

                case EnumAttrType.fAttackInterval:
                    player.fAttackInterval += item.AffectValue;
                    break;

                case EnumAttrType.fAttackRecHp:
                    player.fAttackRecHp += item.AffectValue;
                    break;

                case EnumAttrType.fCritHurtRate:
                    player.fCritHurtRate += item.AffectValue;
                    break;

                case EnumAttrType.fHarmAddRate:
                    player.fHarmAddRate += item.AffectValue;
                    break;

                case EnumAttrType.fHarmRedRate:
                    player.fHarmRedRate += item.AffectValue;
                    break;

                case EnumAttrType.fReduceSkillCold:
                    player.fReduceSkillCold += item.AffectValue;
                    break;

                case EnumAttrType.fZeroSkillCold:
                    player.fZeroSkillCold += item.AffectValue;
                    break;
            }
        }
    }

    /// <summary>
    /// Loads all three tables; this must run before a record is created or loaded.
    /// </summary>
    public void LoadPlayerData()
    {
        LoadAllActorData();
        LoadActorLevelData();
        LoadAttrFactorFromDat();
    }

    /// <summary>
    /// Restores the record from PlayerPrefs. Without saved attribute data it returns right after
    /// choosing the player, leaving currency and flags at Record defaults and the level at the
    /// table's value.
    /// </summary>
    public void LoadRecordData()
    {
        currRecord = new Record();
        currRecord.currPlayer = allCreatePlayer[0];
        player = currRecord.currPlayer;
        string playerAttrData = PlayerPrefs.GetString(RecordId.PLAYER_ATTR_DATA);
        if (playerAttrData == null || playerAttrData == string.Empty)
        {
            return;
        }

        // PLAYER_ATTR_DATA is written as "actorId,level,experience", and index 0 is not read back.
        // Example: "3,12,450" sets Level 12 and CurExperience 450. A string with fewer than three
        // parts throws at the index access.
        string[] playerData = playerAttrData.Split(',');
        if (playerData == null)
        {
            return;
        }
        
        currRecord.iUsedCoins = PlayerPrefs.GetInt(RecordId.PLAYER_USED_COINS);
        currRecord.iUsedIngot = PlayerPrefs.GetInt(RecordId.PLAYER_USED_INGOT);
        int tempCoins = PlayerPrefs.GetInt(RecordId.PLAYER_CURR_COINS);
        int tempIngot = PlayerPrefs.GetInt(RecordId.PLAYER_CURR_INGOT);

        // Saved amounts are stored XORed with a random value, and XORing again restores them: 100
        // ^ 7 = 99 and 99 ^ 7 = 100. Saves without the key are read as stored.
        if (PlayerPrefs.HasKey(RecordId.PLAYER_MONEY_RANDOM))
        {
            tempCoins ^= PlayerPrefs.GetInt(RecordId.PLAYER_MONEY_RANDOM);
            tempIngot ^= PlayerPrefs.GetInt(RecordId.PLAYER_MONEY_RANDOM);
        }
        currRecord.Coins = tempCoins;
        currRecord.Ingot = tempIngot;

        // Each flag keeps its Record default unless its key exists; a stored 1 means true.
        if (PlayerPrefs.HasKey(RecordId.DOUBLE_DROP_STATE))
        {
            currRecord.doubleDrop = PlayerPrefs.GetInt(RecordId.DOUBLE_DROP_STATE) == 1;
        }
        if (PlayerPrefs.HasKey(RecordId.DOUBLE_AWARD_STATE))
        {
            currRecord.doubleExp = PlayerPrefs.GetInt(RecordId.DOUBLE_AWARD_STATE) == 1;
        }
        if (PlayerPrefs.HasKey(RecordId.AUTO_FIGHT_STATE))
        {
            currRecord.canAutoFight = PlayerPrefs.GetInt(RecordId.AUTO_FIGHT_STATE) == 1;
        }
        
        player.Level = int.Parse(playerData[1]);
        player.CurExperience = int.Parse(playerData[2]);

        // Points the quick-skill array at the main weapon so that IsSkillCurrQuickItem has items
        // to search before InitFightSkillData runs.
        if (player.mainWeapon != null)
        {
            currQuickSkillItems = player.mainWeapon.equipSkills;
        }

        SkillGUI.LoadSkillRecord();
    }
    
    /// <summary>
    /// Reads the starting-character table record by record. Reads whose results are not assigned
    /// still advance the cursor, so removing one would shift every later field. If any read throws,
    /// the error is logged and allCreatePlayer keeps its previous value.
    /// </summary>
    void LoadAllActorData()
    {
        FileIO file = new FileIO("ti_chuangjian_juese.dat", true);
        if (file.CheckFile())
        {
            try
            {
                List<Player> list = new List<Player>();

                int length = (int)file.GetShort();
                Debuger.Log("ti_chuangjian_juese = " + length);
                for (int i = 0; i < length; i++)
                {
                    Player pr = new Player();
                    pr.iActorId = (int)file.GetInt();
                    file.GetShort();
                    pr.strName = file.GetString();
                    pr.strPhoto = Resource.GetResourceName(file.GetInt());
                    pr.strBaseModel = Resource.GetResourceName(file.GetInt());

                    pr.elements = new Dictionary<string, CharacterElement>();
                    file.GetInt();
                    file.GetInt();
                    file.GetInt();
                    pr.Level = file.GetByte();
                    file.GetInt();
                    pr.fScale = file.GetFloat();

                    string[] res = file.GetString().Split('|');

                    pr.InitPropData(file.GetString());
                    pr.strInitEquip = file.GetString();
                    pr.InitSceneData(file.GetString());
                    
                    file.GetByte();
                    file.GetInt();
                    file.GetString();
                    file.GetString();
                    file.GetString();
                    list.Add(pr);
                }
                allCreatePlayer = list.ToArray();
            }
            catch (Exception e)
            {
                Debuger.Log(e.ToString());
            }
            file.Close();
        }
    }

    /// <summary>
    /// Reads the per-level stat table. The list is replaced before reading, so a failure partway
    /// leaves only the rows read so far. iMaxPlayerLevel tracks the largest iLevel seen, whatever
    /// the row order.
    /// </summary>
    void LoadActorLevelData()
    {
        FileIO file = new FileIO("ti_juese_dengji.dat", true);
        if (file.CheckFile())
        {
            try
            {
                playerLevelData = new List<LevelUpData>();
                int length = file.GetShort();
                Debuger.Log("ti_juese_dengji = " + length);
                for (int i = 0; i < length; i++)
                {
                    LevelUpData item = new LevelUpData();
                    item.iLevel = file.GetInt();
                    item.iMaxHp = file.GetInt();
                    item.iMaxEnergy = file.GetInt();
                    item.iAttack = file.GetInt();
                    item.iDefense = file.GetInt();
                    item.iPoFang = file.GetInt();
                    item.iHit = file.GetInt();
                    item.iDodge = file.GetInt();
                    item.iCrit = file.GetInt();
                    item.iTenacity = file.GetInt();
                    // Most values, including the f-prefixed ones, are read as ints; only
                    // fArmorRecovery is read as a float. The file must follow exactly this field
                    // sequence.
                    item.fRecoveryHp = file.GetInt();
                    item.fRecoveryEnergy = file.GetInt();
                    item.fAttackRecHp = file.GetInt();
                    item.fAttackRecEnergy = file.GetInt();
                    item.fHarmAddRate = file.GetInt();
                    item.fHarmRedRate = file.GetInt();
                    item.fCritHurtRate = file.GetInt();
                    item.fMoveSpeed = file.GetInt();
                    item.fReduceSkillCold = file.GetInt();
                    item.iDefenseNeed = file.GetInt();
                    item.iCritNeed = file.GetInt();
                    item.iDodgeNeed = file.GetInt();
                    item.iMaxArmor = file.GetInt();
                    item.fArmorRecovery = file.GetFloat();
                    item.iUpdateExperience = file.GetInt();
                    playerLevelData.Add(item);

                    if (iMaxPlayerLevel <= item.iLevel)
                    {
                        iMaxPlayerLevel = item.iLevel;
                    }
                }
            }
            catch (Exception e)
            {
                Debuger.LogError(e.ToString());
            }
            file.Close();
        }
    }

    /// <summary>
    /// The dictionary is created before the file check, so a missing file gives an empty table and
    /// every weight reads as 0. A repeated attribute keeps its last value.
    /// </summary>
    void LoadAttrFactorFromDat()
    {
        attrFactor = new Dictionary<EnumAttrType, float>();
        FileIO file = new FileIO("ti_shuxing_xishu.dat", true);
        if (file.CheckFile())
        {
            try
            {
                int length = (int)file.GetShort();
                Debuger.Log("ti_shuxing_xishu = " + length);
                for (int i = 0; i < length; i++)
                {
                    // Each entry is one byte for the attribute type followed by one float for the
                    // weight.
                    EnumAttrType iAttrType = (EnumAttrType)file.GetByte();
                    float iValue = file.GetFloat();
                    if (attrFactor.ContainsKey(iAttrType))
                    {
                        attrFactor[iAttrType] = iValue;
                    }
                    else
                    {
                        attrFactor.Add(iAttrType, iValue);
                    }
                }
            }
            catch (Exception e)
            {
                Debuger.Log(e.ToString());
            }
            file.Close();
        }
    }

    /// <summary>
    /// Does nothing without a record. Otherwise each subsystem writes its keys, and a single
    /// PlayerPrefs.Save at the end writes them all out. Always returns true.
    /// </summary>
    public bool SaveAllPlayerData()
    {
        if (!Control.isHadRecord)
        {
            return true;
        }
        Debuger.Log(" ==========SaveAllPlayerData=========== ");
        SavePlayerAttrData();
        SkillGUI.SavePlayerSkillData();
        FashionManagr.SaveFashionState();
        ChooseFubenGUI.SaveSceneState();
        PetManager.SaveHadPet();
        StoreManager.SaveHadStore();
        PropsManager.SaveHadProp();
        RewardManager.SaveDayMissionData();
        RewardManager.SaveAchieveMissionData();
        RewardManager.SaveLoginData();
        DigManager.SaveDigState();
        
        MyGuideManager.SaveGuideState();
        MyGiftTipManager.SaveGiftTipState();

        PlayerPrefs.Save();
        return true;
    }

    /// <summary>
    /// Sets keys without flushing them; SaveAllPlayerData calls PlayerPrefs.Save afterwards.
    /// </summary>
    public void SavePlayerAttrData()
    {
        if (!Control.isHadRecord)
        {
            return;
        }

        PlayerPrefs.SetString(RecordId.LAST_EXIT_TIME, DateTime.Now.ToString());
        // Coins and ingot are stored XORed with RandomValue, which is saved as well so that
        // LoadRecordData can reverse the XOR.
        PlayerPrefs.SetInt(RecordId.PLAYER_CURR_COINS, currRecord.Coins ^ currRecord.RandomValue);
        PlayerPrefs.SetInt(RecordId.PLAYER_CURR_INGOT, currRecord.Ingot ^ currRecord.RandomValue);
        PlayerPrefs.SetInt(RecordId.PLAYER_MONEY_RANDOM, currRecord.RandomValue);
        PlayerPrefs.SetInt(RecordId.PLAYER_USED_COINS, currRecord.iUsedCoins);
        PlayerPrefs.SetInt(RecordId.PLAYER_USED_INGOT, currRecord.iUsedIngot);
        // LoadRecordData restores only level and experience from this string; the actor id is
        // written but not read back.
        PlayerPrefs.SetString(RecordId.PLAYER_ATTR_DATA,
            string.Format("{0},{1},{2}", player.iActorId, player.Level, player.CurExperience));

        PlayerPrefs.SetInt(RecordId.DOUBLE_DROP_STATE, currRecord.doubleDrop ? 1 : 0);
        PlayerPrefs.SetInt(RecordId.DOUBLE_AWARD_STATE, currRecord.doubleExp ? 1 : 0);
        PlayerPrefs.SetInt(RecordId.AUTO_FIGHT_STATE, currRecord.canAutoFight ? 1 : 0);
    }
    
    /// <summary>
    /// Updates the record player's elements with the fashion's model and rim color; a weapon
    /// fashion is also equipped on the player object.
    /// </summary>
    public void ModifyCharacterElement(Fashion fashionAttr)
    {
        CharacterDownloader.ModifyCharacterElement(ref player.elements, fashionAttr.strModel, fashionAttr.rimColor);

        if (fashionAttr.Type == EFashionType.EWeapon)
        {
            player.EquipWeapon(fashionAttr);
        }
    }

    /// <summary>
    /// Linear search by base skill id; returns false when no quick items have been set yet.
    /// </summary>
    public bool IsSkillCurrQuickItem(int skill)
    {
        if (currQuickSkillItems == null)
        {
            return false;
        }
        for (int i = 0; i < currQuickSkillItems.Length; i++)
        {
            if (currQuickSkillItems[i].iBaseSkillID == skill)
            {
                return true;
            }
        }
        return false;
    }

    public void HandleTryUseSkill(int skill_id, int level)
    {
        Control.fightGUI.SetSkillState(skill_id, 1, level);
    }

    /// <summary>
    /// Drops the scene references and frees the icons loaded by HandleTryUseWeapon and
    /// LoadScenePlayers. The trial weapon is cleared, while the main and minor weapons stay on the
    /// player.
    /// </summary>
    public void FreeeScene()
    {
        playerState = null;
        playerGameObject = null;
        playerFightAttr = null;
        playerPos = null;
       
        if (currTryUseWeapon != null)
        {
            Resource.FreeIcon(currTryUseWeapon.strIcon);
            currTryUseWeapon = null;
        }
        if (player.minorWeapon != null)
        {
            Resource.FreeIcon(player.minorWeapon.strIcon);
        }
        if (player.mainWeapon != null)
        {
            Resource.FreeIcon(player.mainWeapon.strIcon);
        }
    }

    /// <summary>
    /// Builds the spawn data for the local player. Stats come from a fresh Player at the same
    /// level, so the persistent player's values are untouched, and bonuses come from
    /// sumRealAttrList rather than sumAttrList.
    /// </summary>
    public void LoadScenePlayers(DomeSceneCore sceneCore)
    {
        Player player0 = new Player();
        player0.Level = player.Level;
        ReadPlayerLevelAttr(ref player0);
        CalculateFashionAttribute(ref player0, true);

        MilitaryBornSync milBorn = new MilitaryBornSync();
        milBorn.bigType = EUnitType.EPlayer;
        milBorn.strName = player.strName;
        milBorn.iRealId = (int)player.iActorId;
        milBorn.strModelName = player.strBaseModel;
        milBorn.strWeaponFlag = CurrWeaponFlag;
        milBorn.elements = new Dictionary<string, CharacterElement>();
        CharacterDownloader.CopyCharacterElement(ref milBorn.elements, player.elements);
        milBorn.iMaxHp = player0.MaxHP;
        milBorn.iMaxEnergy = player0.iMaxEnergy;
        milBorn.fRecoveryHp = player0.RecoveryHP;
        milBorn.fRecoveryEnergy = player0.fRecoveryEnergy;
        milBorn.iAttack = player0.Attack;
        milBorn.iDefense = player0.Defense;
        milBorn.fAttackInterval = player0.fAttackInterval;
        milBorn.fMoveSpeed = player0.fMoveSpeed;
        milBorn.iPoFang = player0.iPoFang;
        milBorn.iHit = player0.iHit;
        milBorn.iDodge = player0.iDodge;
        milBorn.iCrit = player0.iCrit;
        milBorn.fAttackRecHp = player0.fAttackRecHp;
        milBorn.fAttackRecEnergy = player0.fAttackRecEnergy;
        milBorn.fZeroSkillCold = player0.fZeroSkillCold;
        milBorn.iTenacity = player0.iTenacity;
        milBorn.fCritHurtRate = player0.fCritHurtRate;
        milBorn.fReduceSkillCold = player0.fReduceSkillCold;
        milBorn.fHarmAddRate = player0.fHarmAddRate;
        milBorn.fHarmRedRate = player0.fHarmRedRate;
        milBorn.iMaxArmor = player0.iMaxArmor;
        milBorn.fArmorRecovery = player0.fArmorRecovery;
        milBorn.iDodgeNeed = player0.iDodgeNeed;
        milBorn.iCritNeed = player0.iCritNeed;
        milBorn.iDefenseNeed = player0.iDefenseNeed;
        milBorn.fAlertRange = player0.fAlertRange;
        milBorn.fChaseRange = player0.fChaseRange;
        milBorn.bornPos = new Vector3(sceneCore.bornPos.x, sceneCore.bornPos.y, sceneCore.bornPos.z);
        milBorn.bornDir = sceneCore.bornDir;
        milBorn.isEulerAngles = true;

        // Weapon icons and skill visuals are loaded only for scenes whose type is not
        // ESceneType.EScene; FreeeScene frees these icons.
        if (sceneCore.eSceneType != ESceneType.EScene)
        {
            if (player.minorWeapon != null)
            {
                player.minorWeapon.icon = Resource.GetIcon(player.minorWeapon.strIcon);
                foreach (SkillItem item in player.minorWeapon.equipSkills)
                {
                    Control.skillManager.LoadSkillVisual(item.iBaseSkillID, EAssetType.EPersonal);
                }
            }
            if (player.mainWeapon != null)
            {
                player.mainWeapon.icon = Resource.GetIcon(player.mainWeapon.strIcon);
                foreach (SkillItem item in player.mainWeapon.equipSkills)
                {
                    Control.skillManager.LoadSkillVisual(item.iBaseSkillID, EAssetType.EPersonal);
                }
            }
        }
        
        // The setter first snapshots cooldowns of whatever was equipped, then picks the swap
        // target. The weapon flag set earlier is overwritten with the main weapon's flag.
        CurrEquipWeapon = player.mainWeapon;
        milBorn.strWeaponFlag = currEquipWeapon.strWeaponFlag;

        Control.assetManager.SetLocalPlayerAsset(milBorn);
    }

    /// <summary>
    /// Adds experience and handles any level-ups. Non-positive amounts do nothing. The gain message
    /// still shows at maximum level, where no experience is added.
    /// </summary>
    public void ModifyExp(int exp, bool tips = false)
    {
        if (exp <= 0)
        {
            return;
        }

        string str = string.Format(S._("获得经验{0}"), exp);
        if (playerState != null)
        {
            playerState.Draw.AddPromptMsg(new NormalPromptMsg("<Attr CG>" + str + "</Attr>", 0));
        }

        if (player.Level >= iMaxPlayerLevel)
        {
            return;
        }
        
        player.CurExperience += exp;
        int iTemp = player.Level;

        // With a threshold of 0 or less the loop condition would never turn false, so experience
        // is added without levelling.
        if (player.UpdateExperience <= 0)
        {
            return;
        }

        // Can cross several levels at once. Example: at Level 5 with 80 of 100, gaining 150 gives
        // 230; subtracting 100 reaches level 6 with 130, and if level 6 needs 120 the player
        // reaches level 7 with 10.
        while (player.CurExperience >= player.UpdateExperience)
        {
            player.CurExperience -= player.UpdateExperience;
            player.Level += 1;
            ModifyPlayerLevelUpdateExperience(ref player);
            Control.myGuideManager.TriggerGuide(MyGuide.ETrigger.ELevelUp, player.Level.ToString());

            // Reaching the top level sets both values to -1, and the early return above then
            // blocks any further gains.
            if (player.Level >= iMaxPlayerLevel)
            {
                player.UpdateExperience = -1;
                player.CurExperience = -1;
                break;
            }
        }
        // Stats, score and effects update once after the loop, however many levels were gained;
        // the day-mission check receives the number of levels gained.
        if (iTemp < player.Level)
        {
            RewardManager.CheckDayMiisionCondition(DayMissionType.ELevelUpPlayer, player.Level - iTemp);
            CalcPlayersAttr();

            // When in a scene with a spawned player, a level-up effect plays on the model;
            // otherwise only the sound plays.
            if (IsInFuben && playerGameObject != null)
            {
                VisualManager.Instance.PlaySpecialEffectBundle(playerGameObject.transform, "ztx_shengji",
                    "ui/shengjichenggong2", playerGameObject.name, 3);
            }
            else
            {
                Control.audioManager.PlaySound("ui/shengjichenggong2");
            }
        }
        if (tips)
        {
            Control.guiManager.OpenGUI(new TipsInfoGUI(2, str, false, null));
        }

        // Refreshes the attribute window's experience display if that window is open.
        PlayerAttrGUI win = (PlayerAttrGUI)Control.guiManager.FindGUI(GUIDef.GUI_PlayerAttrGUI);
        if (win != null)
        {
            win.ResetExpShow();
        }
    }
    
    /// <summary>
    /// Revives the spawned unit, closes the revive window and plays an effect; ReliveTime is
    /// increased even when no unit exists.
    /// </summary>
    public void HandleRelivePlayer()
    {
        if (playerState != null)
        {
            playerState.Relive();
            Control.guiManager.CloseGUI(GUIDef.GUI_ReliveGUI);
            VisualManager.Instance.PlaySpecialEffectBundle(playerState.Transform, "ztx_fuhuo", string.Empty, playerGameObject.name, 3);
        }

        Control.sceneManager.ReliveTime++;
    }
}
