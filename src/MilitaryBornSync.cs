/*
 * Turns a spawn record into a live scene unit once its model has loaded. OnCharacterLoad names,
 * orients and places the GameObject, then switches on bigType to set tag and layer. Most branches
 * build a DomeUnitCore, add a CombatPartComponent, copy the record onto it with SetUnitData and,
 * for monsters, towers and pets, add skills with InitSkillData. The unit is then registered with
 * DomeSceneCore and, except for pets, with the fight manager's Actors list, and gets its HP-bar
 * textures. After the switch the model is scaled, and a unit flagged IsDead receives a death
 * action at once.
 */
using UnityEngine;
using ComponentEngine;
using System.Collections.Generic;

public class MilitaryBornSync : BornSync
{
    //for static notify       
    public static Dictionary<int, DomeUnitCore> needFindMaster = new Dictionary<int, DomeUnitCore>();

    public int iBaseId;                             //模板ID
    public int iMaster;
    public int iLevel;                              //对象等级
    public long iTeamId;                               //队伍Id
    public string strIcon;                          //头像图标
    public string eventName;                        //事件名称

    public int bProfession = 3;    //职业
    /// <summary>
    /// Used twice: SetUnitData copies it to fBodyScale, and OnCharacterLoad passes it to
    /// Utils.ZoomGameObject for every unit type.
    /// </summary>
    public float fSize = 1;
    public float fFigureRadius = 0.5f;              //半径
    public float fRealScale = 1f;
    public float fVisualScale = 1f;
    public string strWeaponFlag = "-1";             //人物武器外形
    public short iCamp = 0;
    /// <summary>
    /// Pets check this before playing "chusheng", while monsters and towers play that animation
    /// regardless; SetUnitData also uses it to decide whether to play the born visual.
    /// </summary>
    public bool IsNewBorn = true;                   // 是否要播放出生特效和动画
    /// <summary>
    /// -1 is a sentinel: SetUnitData then starts the unit at its maximum HP; any other value,
    /// including 0, is used as given.
    /// </summary>
    public int iCurrHp = -1;                        //当前HP
    /// <summary>
    /// For the local player built while PlayerManager.IsInFuben is true, OnCharacterLoad replaces
    /// this with strModelName + ".ai" after SetUnitData has copied it.
    /// </summary>
    public string strAiScript = "PlayerAi.ai";
    public float fAlbertRange;
    public Vector3[] patrols;                       //巡逻路径
    /// <summary>
    /// InitSkillData skips entries of 0 or below, and a null array adds no skills.
    /// </summary>
    public int[] skills;                            //技能ID

    /// <summary>
    /// This and iDeathVisual are applied only when positive and only if the unit already has a
    /// Status component; each is passed through skillManager.GetVisualEffect first.
    /// </summary>
    public int idamageVisual;
    public int iDeathVisual;

    public bool isSetLocalPlayerData;

    public bool isShowName = true;

    /// <summary>
    /// Each visual id in this group is converted through skillManager.GetVisualEffect before being
    /// stored on the unit; iBornAction is copied unchanged.
    /// </summary>
    public int iBlindVisual;
    public int iBornVisual;
    public int iBornAction;
    public int iHitVisual;
    public int iNormalDeathVisual;
    public int iCritDeathVisual;

    /// <summary>
    /// When true and a unit was built, OnCharacterLoad immediately applies a FrameDeathSync stamped
    /// with the scene core's current self frame number.
    /// </summary>
    public bool IsDead;

    public bool isNormalPet = true;

    //属性
    public int iMaxHp;                              // 最大hp
    public int iMaxEnergy;                          // 最大能量
    public int fRecoveryHp;                         // 每秒hp回复
    public int fRecoveryEnergy;                     // 每秒能量回复
    public int iAttack;                             // 攻击
    public int iDefense;                            // 防御
    public int fAttackInterval;                     // 攻击间隔
    public int fMoveSpeed;                          // 移动速度
    public int iPoFang;                             // 破防
    public int iHit;                                // 命中
    public int iDodge;                              // 躲闪
    public int iCrit;                               // 暴击
    public int fAttackRecHp;                        // 攻击恢复hp
    public int fAttackRecEnergy;                    // 攻击恢复能量
    /// <summary>
    /// Unlike its neighbours, this goes straight to the live CombatPart value with no base copy.
    /// </summary>
    public int fZeroSkillCold;                      // 自测用技能0冷却cd
    public int iTenacity;                           // 韧性
    public int fCritHurtRate;                       // 暴击伤害比率
    public int fReduceSkillCold;                    // 降低技能冷却时间  
    public int fHarmAddRate;                        // 伤害增加比率
    public int fHarmRedRate;                        // 伤害减免比率
    public int iUpdateExperience;
    /// <summary>
    /// The unit's current armor starts equal to this maximum.
    /// </summary>
    public int iMaxArmor;
    public float fArmorRecovery;
    /// <summary>
    /// These three thresholds are copied to CombatPart directly, with no base counterpart.
    /// </summary>
    public int iDodgeNeed;
    public int iCritNeed;
    public int iDefenseNeed;

    public float fAlertRange;
    public float fChaseRange;

    public byte bProfessionCamp;
    public string strCampDuty;
    public string strMagicWeaponModel;
    public short sMagicWeaponLevel;                //等级
    public byte bVipLevel;

    public long lGuildId;                                   // 帮会
    public string strGuildName;                             // 帮会名
    public string strGuildDuty;                             // 帮会职务
    public int iGuildFlag;             //帮会旗帜Bg
    public string strGuildFlagIcon;    //帮会旗帜

    public string[] strTitleName;
    public string[] strTitleIcon;
    public string talk;
    public string function;
    public string func_flags;
    public bool isTryUse;

    #region 接口实现
    /// <summary>
    /// Runs with the instantiated model. bornPos is snapped to terrain in most branches, and the
    /// order of SetUnitData, InitComponent and AddUnit differs slightly per branch, as noted below.
    /// </summary>
    public override void OnCharacterLoad(GameObject character)
    {
        // For example, strName "Guard" and iRealId 1024 give the object name "Guard_1024".
        character.name = string.Format("{0}_{1}", strName, iRealId);
        // bornDir is read either as a forward vector or as Euler angles, depending on
        // isEulerAngles.
        if (!this.isEulerAngles)
        {
            character.transform.forward = this.bornDir;
        }
        else
        {
            character.transform.eulerAngles = this.bornDir;
        }

        // Stays null for ENpc, for unlisted types and for players when PlayerManager.IsInFuben is
        // false, so the death step at the end is skipped for them.
        DomeUnitCore unit = null;
        StatueBaseComponent statueBase = null;
        switch (bigType)
        {
            case EUnitType.EPlayer:
            case EUnitType.EVirtualPlayer:
                // When PlayerManager.IsInFuben is true, a player becomes a full combat unit.
                // Otherwise only the model is kept, with idle switching, and no DomeUnitCore is
                // made.
                if (PlayerManager.IsInFuben)
                {
					Layers.SetLayer(character, 8);
					character.tag = "Player";

                    unit = DomeUnitBuilder.BuildUnit(iRealId, iBaseId, bigType, iCamp, character, 0);
                    unit.AddComponent<CombatPartComponent>();
                    unit.isShowHp = false;
                    unit.isShowName = false;
                    // SetUnitData writes into unit.CombatPart, which is why the component is added
                    // on the line before.
                    SetUnitData(ref unit, this);
                    unit.InitComponent();
                    DomeSceneCore.Instance.AddUnit(unit);
                    unit.Controller.slopeLimit = 60;

                    // Only the local player's unit is wired to the camera, joystick, scene
                    // streaming and PlayerManager's static fields, which are filled only after
                    // SetUnitData has returned.
                    if (iRealId == SceneManager.sceneCore.LocalPlayerId)
                    {
                        if (Control.current_scene_info)
						{
							Control.current_scene_info.SetScene(character.transform, SceneLoadMode.BaseArea, 150.0f);
						}

						// For example, a model named "hero01" runs the script "hero01.ai".
						unit.strAiScript = strModelName + ".ai";
                        // Uses +=, so any handler already on the delegate is kept; the tower
                        // branch assigns with = instead.
                        unit.CombatPart.CombatAttrChangeDelegate += Control.sceneManager.UnitHpChangeDelegate;
                        Control.inputManager.SetJoystickObject(true);
                        Control.sceneManager.SetCameraTarget(character.transform);
                        
                        PlayerManager.playerGameObject = character;
						PlayerManager.playerPos = unit.GetComponent<PositionComponent>();
                        PlayerManager.playerState = unit;
                        PlayerManager.playerFightAttr = unit.CombatPart;
                        Control.playerManager.InitFightSkillData();
						Control.assetManager.FinishLoadLocalPlayer();
                        SceneManager.sceneCore.unitDisplayManager.SetViewer(character.transform);
                    }
                    DomeSceneCore.fightManager.Actors.AddLast(unit);

                    // Resolves a unit that was waiting for this player as its master, so its name
                    // label can show the player's name.
                    if (needFindMaster.ContainsKey(iRealId))
                    {
                        needFindMaster[iRealId].Draw.ModifyMasterName(strName);
                        needFindMaster.Remove(iRealId);
                    }


                    // The middle texture is index 1 when the unit's camp differs from the local
                    // player unit's bCamp and index 2 when it matches; indices 0 and 3 are fixed.
                    unit.Draw.SetTexture(CommonTexture2.militaryHpTexture[0], iCamp != DomeSceneCore.Instance.LocalPlayerUnit.bCamp ?
                                                    CommonTexture2.militaryHpTexture[1] : CommonTexture2.militaryHpTexture[2], CommonTexture2.militaryHpTexture[3]);

                    // Snapping happens after the unit is built because it needs unit.RealScale. As
                    // a result, originPos was set from the unsnapped bornPos in SetUnitData.
                    Utils.GetTerrainPos(ref bornPos, unit.RealScale, EUnitType.EPlayer);
                    character.transform.position = bornPos;
                }
                else 
                {
                    // Without a unit, the joystick is disabled and FinishLoadLocalPlayer is still
                    // signalled, so loading completes in both modes.
                    PlayerManager.playerGameObject = character;
                    IdleSwitch idle = character.AddComponent<IdleSwitch>();
                    idle.Init(PlayerManager.CurrWeaponFlag);
                    Control.inputManager.SetJoystickObject(false);
                    Control.assetManager.FinishLoadLocalPlayer();
                }
                break;
            case EUnitType.EMonster:
                character.tag = "Monster";
                // smallType 3 and 4 use Layers.LAYER_NB_MONSTER, while every other monster uses
                // layer 10.
                if (smallType == 3 || smallType == 4)
				{
                    Layers.SetLayer(character, Layers.LAYER_NB_MONSTER);
				}
                else
                {
                    Layers.SetLayer(character, 10);
                }

                // Snapped before the unit is built, with no scale argument, so SetUnitData stores
                // the snapped position as originPos.
                Utils.GetTerrainPos(ref bornPos);
                character.transform.position = bornPos;
                
                // The Animation may sit on the root or on a child. AlwaysAnimate keeps it playing
                // even when the model is off screen.
                Animation anim = character.GetComponent<Animation>();

                if (anim == null)
                {
                    anim = character.GetComponentInChildren<Animation>();
                }

                if (anim)
                {
                    anim.cullingType = AnimationCullingType.AlwaysAnimate;
                }

                unit = DomeUnitBuilder.BuildMonsterUnit(iRealId, bigType, iCamp, character, smallType);
                unit.AddComponent<CombatPartComponent>();
                SetUnitData(ref unit, this);
                InitSkillData(ref unit, this);
                unit.isShowName = false;
                // iSmallType was copied from smallType by SetUnitData, so only smallType 1
                // monsters show an HP bar.
                unit.isShowHp = unit.iSmallType == 1;
                unit.InitComponent();
                unit.Controller.slopeLimit = 60;

                DomeSceneCore.Instance.AddUnit(unit);

                // No skin swap happens when the name is null, empty or the literal text "null".
                if (!string.IsNullOrEmpty(strSkinTex) && strSkinTex != "null")
                {
                    Texture2D skinTex = Resource.GetIcon(strSkinTex, 60, 60, false);
                    Utils.ChangeSkinTexture(character, skinTex);
                }

                // smallType 3 monsters get no position sign. Instead, they play EMUSIC_BOSS in
                // ECheckpoint scenes and become Curr_Boss_Unit when the scene's bSmallType is 1.
                if (smallType == 3)
                {
                    if (ComponentEngine.DomeSceneCore.Instance.eSceneType == ESceneType.ECheckpoint)
                    {
                        Control.audioManager.PlayMusic(EMUSIC_TYPE.EMUSIC_BOSS);
                    }
                    if(ComponentEngine.DomeSceneCore.Instance.bSmallType == 1)
                    {
                        Control.sceneManager.Curr_Boss_Unit = unit;
                    }
                }
                else if (smallType == 2)
                {
                    PosSignComponent posSign = unit.AddComponent<PosSignComponent>();
                    posSign.Init(CommonTexture2.monsterFlagTexture[1], CommonTexture2.monsterFlagTexture[2]);
                }
                else 
                {
                    // This branch covers smallType 4 and every other value not matched above, and
                    // passes null as the second flag texture.
                    PosSignComponent posSign = unit.AddComponent<PosSignComponent>();
                    posSign.Init(CommonTexture2.monsterFlagTexture[0], null);
                }
                Utils.ChangeActorSkinShader(character);
                Utils.ChangeSkinColor(character, skinColor);

                DomeSceneCore.fightManager.Actors.AddLast(unit);

                Control.sceneManager.RegisterMonster(unit.iRealId, smallType, 1);

                unit.Draw.SetTexture(CommonTexture2.militaryHpTexture[0], iCamp != DomeSceneCore.Instance.LocalPlayerUnit.bCamp ?
                                                    CommonTexture2.militaryHpTexture[1] : CommonTexture2.militaryHpTexture[2], CommonTexture2.militaryHpTexture[3]);

                // The AI is started only after the unit is registered, textured and added to
                // Actors.
                unit.CheckStartAi();
                //出生动画
                unit.Action.PlaySpecifiedAnimation("chusheng", 0.0f);
                break;
            case EUnitType.ETower:
                character.tag = "Tower";
                Layers.SetLayer(character, 17);
                unit = DomeUnitBuilder.BuildMonsterUnit(iRealId, bigType, iCamp, character, 0);
                unit.AddComponent<CombatPartComponent>();
                SetUnitData(ref unit, this);
                InitSkillData(ref unit, this);

                // Only towers take the isShowName field, and they always show HP.
                unit.isShowName = isShowName;
                unit.isShowHp = true;
                unit.InitComponent();
                DomeSceneCore.Instance.AddUnit(unit);
                // Tower HP bars use indices 4 to 6 for the fixed and camp-dependent textures,
                // sharing index 3 with the other types.
                unit.Draw.SetTexture(CommonTexture2.militaryHpTexture[4], iCamp != DomeSceneCore.Instance.LocalPlayerUnit.bCamp ?
                                                CommonTexture2.militaryHpTexture[5] : CommonTexture2.militaryHpTexture[6], CommonTexture2.militaryHpTexture[3]);
                // A model name containing "fangyuta" gets a StatueBaseComponent with a base model;
                // any other tower gets a StatusComponent bound to its transform.
                if (strModelName.Contains("fangyuta"))
                {
                    statueBase = unit.AddComponent<StatueBaseComponent>();
                    statueBase.SetModel("cj_fangyuta_dizuo", false);
                }
                else
                {
                    unit.AddComponent<StatusComponent>().Init(character.transform);
                }
                // Plain assignment replaces any handler already on this delegate.
                unit.CombatPart.CombatAttrChangeDelegate = Control.sceneManager.UnitHpChangeDelegate;
                DomeSceneCore.fightManager.Actors.AddLast(unit);

                Utils.GetTerrainPos(ref bornPos, unit.RealScale, EUnitType.ETower);
                character.transform.position = bornPos;
                unit.CheckStartAi();
                //出生动画
                unit.Action.PlaySpecifiedAnimation("chusheng", 0.0f);
                // Registered last, after the AI and the birth animation have started.
                Control.sceneManager.AddTowerHpChangeDelegate(unit.CombatPart);
                break;
            case EUnitType.EPet:
                character.tag = "Daemon";
                Layers.SetLayer(character, 16);
                Utils.GetTerrainPos(ref bornPos);
                character.transform.position = bornPos;

                Animation animPet = character.GetComponent<Animation>();
                if (animPet == null)
                {
                    animPet = character.GetComponentInChildren<Animation>();
                }
                if (animPet)
                {
                    animPet.cullingType = AnimationCullingType.AlwaysAnimate;
                }

                // Pets are added to the scene only at the end of this branch, after
                // PetManager.InitBattlePet, and never to fightManager.Actors.
                unit = DomeUnitBuilder.BuildMonsterUnit(iRealId, bigType, iCamp, character, smallType);
                unit.AddComponent<CombatPartComponent>();
                SetUnitData(ref unit, this);
                InitSkillData(ref unit, this);
                unit.InitComponent();
                unit.Controller.slopeLimit = 60;

                if (!string.IsNullOrEmpty(strSkinTex) && strSkinTex != "null")
                {
                    Texture2D skinTex = Resource.GetIcon(strSkinTex, 60, 60, false);
                    Utils.ChangeSkinTexture(character, skinTex);
                }
                Utils.ChangeActorSkinShader(character);
                Utils.ChangeSkinColor(character, skinColor);

                if (IsNewBorn)
                {
                    unit.Action.PlaySpecifiedAnimation("chusheng", 0f);
                }

                PetManager.InitBattlePet(unit, smallType, isTryUse);

                unit.Draw.SetTexture(CommonTexture2.militaryHpTexture[0], iCamp != DomeSceneCore.Instance.LocalPlayerUnit.bCamp ?
                                                    CommonTexture2.militaryHpTexture[1] : CommonTexture2.militaryHpTexture[2], CommonTexture2.militaryHpTexture[3]);

                DomeSceneCore.Instance.AddUnit(unit);
                break;
            case EUnitType.ENpc:
                break;
            // Statues set character.layer directly rather than through Layers.SetLayer, and double
            // localScale before the shared ZoomGameObject call.
            case EUnitType.EStatue:
                character.tag = "Tower";
                character.layer = 17;
                Utils.GetTerrainPos(ref bornPos);
                character.transform.position = bornPos;
                character.transform.localScale = Vector3.one * 2f;

                // If the texture loads, it replaces mainTexture on every material of every child
                // renderer, and particle renderers also have emission turned off.
                Texture2D PlayerNameTexture = Resource.GetIcon("gw_diaoxiang", 1, 1, true, true);
                if (PlayerNameTexture)
                {
                    Renderer[] Renders = character.GetComponentsInChildren<Renderer>();
                    if (Renders != null && Renders.Length > 0)
                    {
                        ParticleSystem particle = null;

                        for (int i = 0; i < Renders.Length; i++)
                        {
                            for (int j = 0; j < Renders[i].materials.Length; j++)
                            {
                                Renders[i].materials[j].mainTexture = PlayerNameTexture;
                            }
                            if (Renders[i] is ParticleSystemRenderer)
                            {
                                particle = Renders[i].gameObject.GetComponent<ParticleSystem>();
                                if (particle != null)
                                {
                                    particle.enableEmission = false;
                                }
                                particle = null;
                            }

                        }
                    }
                }

                // Statues get no skills. StatueBaseComponent is added after InitComponent and
                // AddUnit, unlike the tower case.
                unit = DomeUnitBuilder.BuildMonsterUnit(iRealId, bigType, iCamp, character, 0);
                unit.AddComponent<CombatPartComponent>();
                SetUnitData(ref unit, this);
                unit.InitComponent();
                DomeSceneCore.Instance.AddUnit(unit);
                statueBase = unit.AddComponent<StatueBaseComponent>();
                statueBase.SetModel("cj_diaoxiangtaizi", true);

                DomeSceneCore.fightManager.Actors.AddLast(unit);
                break;
            default:
                break;
        }
        // Runs for every type, including ENpc and the non-IsInFuben player path.
        Utils.ZoomGameObject(character.transform, fSize);

        if (IsDead && unit != null)
        {
            FrameDeathSync sync = new FrameDeathSync(unit.iRealId, (uint)SceneManager.sceneCore.iCurrSelfFrameNumber);
            unit.DoAction(sync, SceneManager.sceneCore);
        }
	}
#endregion
#region 静态方法
    /// <summary>
    /// Copies the spawn record onto a freshly built unit: identity, appearance, guild and title
    /// fields, and visual ids converted through skillManager. It also picks the name colour, plays
    /// the blind visual and the born visual, and fills every CombatPart stat from base values.
    /// </summary>
    public static void SetUnitData(ref DomeUnitCore unit, MilitaryBornSync data)
    {
        unit.iRealId = data.iRealId;
        unit.iTeamId = data.iTeamId;
        unit.strAiScript = data.strAiScript;
        unit.strIcon = data.strIcon;
        unit.uType = data.bigType;
        unit.bCamp = data.iCamp;
        unit.iBaseId = data.iBaseId;
        unit.iMasterRefId = data.iMaster;
        // Whether this is the terrain-snapped position depends on the caller. Monsters, pets and
        // statues snap before this call; players and towers snap after it.
        unit.originPos = data.bornPos;
        unit.originFacing = data.bornDir;
        unit.strName = data.strName;
        unit.iLevel = data.iLevel;
        unit.strModel = data.strModelName;
        unit.strPhoto = data.strIcon;
        unit.isVisible = true;
        unit.fBodyScale = data.fSize;
        unit.bProfession = data.bProfession;
        unit.iSmallType = data.smallType;
        unit.bProfessionCamp = data.bProfessionCamp;
        unit.strCampDuty = data.strCampDuty;
        unit.strMagicWeaponModel = data.strMagicWeaponModel;
        unit.sMagicWeaponLevel = data.sMagicWeaponLevel;
        unit.bVipLevel = data.bVipLevel;
        unit.elements = data.elements;
        unit.lGuildId = data.lGuildId;
        unit.strGuildName = data.strGuildName;
        unit.strGuildDuty = data.strGuildDuty;
        unit.iGuildFlag = data.iGuildFlag;
        unit.strGuildFlagIcon = data.strGuildFlagIcon;
        unit.skinColor = data.skinColor;
        unit.strSkinTex = data.strSkinTex;
        unit.strTitleIcon = data.strTitleIcon;
        unit.strTitleName = data.strTitleName;

        unit.iBlindVisual = Control.skillManager.GetVisualEffect(data.iBlindVisual);

        unit.iBornAction = data.iBornAction;
        unit.iBornAction = data.iBornAction;
        unit.iBornVisual = Control.skillManager.GetVisualEffect(data.iBornVisual);

        unit.iHitVisual = Control.skillManager.GetVisualEffect(data.iHitVisual);
        unit.iNormalDeathVisual = Control.skillManager.GetVisualEffect(data.iNormalDeathVisual);
        unit.iCritDeathVisual = Control.skillManager.GetVisualEffect(data.iCritDeathVisual);

        unit.isNormalPet = data.isNormalPet;
        unit.patrols = data.patrols;
        unit.strWeaponFlag = data.strWeaponFlag;

        // Only an element under "cb" with a non-empty bundle name gives a wing bone. For example,
        // bundle "wing01" is looked up as the bone "wing01(Clone)".
        if (unit.elements != null && unit.elements.ContainsKey("cb") && unit.elements["cb"].strAssetBundleName != string.Empty)
        {
            string strWingName = string.Format("{0}(Clone)", unit.elements["cb"].strAssetBundleName);
            unit.SetWingStatus(Utils.GetBodyBone(unit.BaseGameObject, strWingName));
        }

        // 显示名字
        if (unit.iRealId == SceneManager.sceneCore.LocalPlayerId)
        {
            unit.myNameColor = Utils.GetNameColor(unit.iRealId == SceneManager.sceneCore.LocalPlayerId, unit.uType, (EMonsterType)(byte)unit.iSmallType, true, 0);
        }
        else
        {
            // Same camp is judged against PlayerManager.playerState.bCamp, and smallType is
            // narrowed to a byte before being cast to EMonsterType.
            unit.myNameColor = Utils.GetNameColor(unit.iRealId == SceneManager.sceneCore.LocalPlayerId, unit.uType, (EMonsterType)(byte)unit.iSmallType, unit.bCamp == PlayerManager.playerState.bCamp, unit.bCamp);
        }

        //add status effect on the unit
        if (unit.Status != null)
        {
            if (data.iDeathVisual > 0)
            {
                unit.Status.SetDeathVisual(Control.skillManager.GetVisualEffect(data.iDeathVisual));
            }

            if (data.idamageVisual > 0)
            {
                unit.Status.SetDamageVisual(Control.skillManager.GetVisualEffect(data.idamageVisual));
            }
        }
        // The blind visual always plays, scaled by RealScale when a Controller exists and by 1
        // otherwise.
        VisualManager.Instance.PlayEffectBundle(unit.Transform, unit.Action.Bones, unit.iBlindVisual, VisualType.EOther, unit.Controller != null ? unit.RealScale : 1.0f);
        if (data.IsNewBorn)
        {
            VisualManager.Instance.PlayEffectBundle(unit.Transform, unit.Action.Bones, unit.iBornVisual, VisualType.EOther, unit.Controller != null ? unit.RealScale : 1.0f);
        }
        // Base values are filled first, then each live value is copied from its base, so live
        // stats start unmodified.
        CombatPartComponent combatPart = unit.CombatPart;
		combatPart.iBaseHp = data.iMaxHp;
		combatPart.iBaseEnergy = data.iMaxEnergy;
		combatPart.fBaseRecoveryHp = data.fRecoveryHp;
		combatPart.fBaseRecoveryEnergy = data.fRecoveryEnergy;
		combatPart.iBaseAttack = data.iAttack;
		combatPart.iBaseDefense = data.iDefense;
		combatPart.fBaseAttackInterval = data.fAttackInterval;
		combatPart.fBaseMoveSpeed = data.fMoveSpeed;
		combatPart.iBasePoFang = data.iPoFang;
		combatPart.iBaseHit = data.iHit;
		combatPart.iBaseDodge = data.iDodge;
		combatPart.iBaseCrit = data.iCrit;
		combatPart.fBaseAttackRecHp = data.fAttackRecHp;
		combatPart.fBaseAttackRecEnergy = data.fAttackRecEnergy;
		combatPart.iBaseTenacity = data.iTenacity;
		combatPart.fBaseCritHurtRate = data.fCritHurtRate;
		combatPart.fBaseReduceSkillCold = data.fReduceSkillCold;
		combatPart.fBaseHarmAddRate = data.fHarmAddRate;
		combatPart.fBaseHarmRedRate = data.fHarmRedRate;

        combatPart.iMaxHp = combatPart.iBaseHp;
        // For example, with iMaxHp 500, an iCurrHp of -1 gives 500 while 120 gives 120. No
        // clamping is done, so a value above 500 would be kept.
        if (data.iCurrHp == -1)
        {
            combatPart.iCurrHp = combatPart.iMaxHp;
        }
        else
        {
            combatPart.iCurrHp = data.iCurrHp;
        }
		combatPart.iMaxEnergy = combatPart.iBaseEnergy;
		// Energy and, further down, armor always start full, regardless of the record.
		combatPart.iCurrEnergy = combatPart.iMaxEnergy;
		combatPart.fRecoveryHp = combatPart.fBaseRecoveryHp;
		combatPart.fRecoveryEnergy = combatPart.fBaseRecoveryEnergy;
		combatPart.iAttack = combatPart.iBaseAttack;
		combatPart.iDefense = combatPart.iBaseDefense;
		combatPart.fAttackInterval = combatPart.fBaseAttackInterval;
		combatPart.fMoveSpeed = combatPart.fBaseMoveSpeed;
		combatPart.iPoFang = combatPart.iBasePoFang;
		combatPart.iHit = combatPart.iBaseHit;
		combatPart.iDodge = combatPart.iBaseDodge;
		combatPart.iCrit = combatPart.iBaseCrit;
		combatPart.fAttackRecHp = combatPart.fBaseAttackRecHp;
		combatPart.fAttackRecEnergy = combatPart.fBaseAttackRecEnergy;
		combatPart.iTenacity = combatPart.iBaseTenacity;
		combatPart.fCritHurtRate = combatPart.fBaseCritHurtRate;
		combatPart.fReduceSkillCold = combatPart.fBaseReduceSkillCold;
		combatPart.fZeroSkillCold = data.fZeroSkillCold;
		combatPart.fHarmAddRate = combatPart.fBaseHarmAddRate;
		combatPart.fHarmRedRate = combatPart.fBaseHarmRedRate;
        combatPart.iDodgeNeed = data.iDodgeNeed;
        combatPart.iCritNeed = data.iCritNeed;
        combatPart.iDefenseNeed = data.iDefenseNeed;
        combatPart.fAlertRange = data.fAlertRange;
        combatPart.fChaseRange = data.fChaseRange;
        combatPart.iMaxArmor = data.iMaxArmor;
        combatPart.iCurrArmor = combatPart.iMaxArmor;
        combatPart.fArmorRecovery = data.fArmorRecovery;
    }

    /// <summary>
    /// Builds one SkillData per positive id, with identical base and real ids, and asks
    /// FightManager for its minimum and maximum attack range before adding it to the unit.
    /// </summary>
    public static void InitSkillData(ref DomeUnitCore unit, MilitaryBornSync data)
    {
        if (data.skills != null)
        {
            for (int i = 0; i < data.skills.Length; i++)
            {
                if (data.skills[i] <= 0)
                {
                    continue;
                }
                SkillData skillData = new SkillData();
                skillData.iBaseSkillId = data.skills[i];
                skillData.iRealSkillId = data.skills[i];
				FightManager.Instance.GetSkillRange(skillData.iBaseSkillId, ref skillData.fMinAttackRange, ref skillData.fMaxAttackRange);
                unit.AddSkillData(skillData);
            }
        }
    }
    #endregion
}
