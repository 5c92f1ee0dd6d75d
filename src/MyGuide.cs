/*
 * Builds one tutorial guide from configuration text and decides whether it may start.
 * ComputeTrigger, ComputeConditions and ComputeSteps each parse one '|'-separated string into
 * Trigger, Conditions and AllSteps. None of them reads what the others produce, so they can run in
 * any order. MeetTheConditions then checks Conditions against live player, scene, GUI, pet,
 * fashion, prop, reward and store state, and passes only when every listed condition holds.
 * Malformed entries are mostly skipped quietly, except in ComputeSteps, where a parse error
 * escapes the method.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

/// <summary>
/// 新手引导
/// </summary>
public class MyGuide
{
	public int iGuideId;
	public int iMaxTime;
	public int iCurrTime;

	public int iCounterFlag;
	/// <summary>
	/// 触发引导条件
	/// </summary>
	public MyGuideCondition[] Conditions ;
	/// <summary>
	/// 引导触发时机
	/// </summary>
	public MyGuideTrigger Trigger;
	/// <summary>
	/// Filled by ComputeSteps in the order the steps appear in the string; it stays null until that
	/// method runs with a non-null string.
	/// </summary>
	public List<BaseGuideStep> AllSteps ;

	/// <summary>
	/// 触发条件类型
	/// </summary>
	public enum ECondition
	{
		/// <summary>
		/// 任务状态： <任务ID> <任务状态> 0未接，1已接，2可领取奖励
		/// </summary>
		EMissionStatus = 1,
		/// <summary>
		/// 当前等级 -- 等级区间
		/// </summary>
		ECurrLevel = 2,
		/// <summary>
		/// 当前场景
		/// </summary>
		ECurrScene = 3,
		/// <summary>
		/// 界面显示 -- 界面Id
		/// </summary>
		EShowGUI = 4,
		/// <summary>
		/// 自动战斗状态 -- 0未开启 1开启
		/// </summary>
		EIsAutoFighting = 5,
		/// <summary>
		/// 显示可以使用药品界面 - -0药品使用界面 -1 血瓶 -2 蓝瓶
		/// </summary>
		EShowUseProps = 6,
		/// <summary>
		/// 场景状态 - -0阻塞 -1活动中 - -当前场景 - -当前状态
		/// </summary>
		ESceneState = 7,
		/// <summary>
		/// 重生倒计时 - -倒计时时长
		/// </summary>
		EReliveTime = 8,
		/// <summary>
		/// 开启时装的状态
		/// </summary>
		EFashionStatus = 9,
		/// <summary>
		/// 开启宠物的状态
		/// </summary>
		EPetStatus = 10,
		/// <summary>
		/// 领取每日登陆奖励状态 14天  0 是 1 未领取
		/// </summary>
		ELoginAwardStatus = 11,
		/// <summary>
		/// 当前拥有宠物个数
		/// </summary>
		EHadPetCount = 12,
		/// <summary>
		/// 当前上阵宠物个数
		/// </summary>
        EBattlePetCount = 13,
        /// <summary>
        /// 当前场景是否已经开启
        /// </summary>
        ESceneApp = 14,
        /// <summary>
        /// 当前拥有物品个数
        /// </summary>
        EHadProp = 15,
		/// <summary>
		/// 打开商店状态
		/// </summary>
		EStoreState = 16,
        /// <summary>
        /// 时装套装穿戴状态 0 : not wear 1 :wear
        /// </summary>
        EFashionEquipStatus = 17,
    }
	/// <summary>
	/// 触发时机类型
	/// </summary>
	public enum ETrigger
	{
		/// <summary>
		/// 进入场景
		/// </summary>
		EEnterScene = 1,
		/// <summary>
		/// 界面打开
		/// </summary>
		EOpenGUI = 2,
		/// <summary>
		/// 界面关闭
		/// </summary>
		ECloseGUI = 3,
		/// <summary>
		/// 任务接取
		/// </summary>
		EAcceptMission = 4,
		/// <summary>
		/// 任务同步更新
		/// </summary>
		ESyncMission = 5,
		/// <summary>
		/// 任务交付
		/// </summary>
		EFinishMission = 6,
		/// <summary>
		/// 玩家升级
		/// </summary>
		ELevelUp = 7,
        /// <summary>
        /// 开启机关 --参数:机关id
        /// </summary>
        ESceneEventActive = 8,
        /// <summary>
        /// 玩家死亡时
        /// </summary>
        EPlayerDie = 9,
    }

	/// <summary>
	/// 分析触发时机
	/// </summary>
	public void ComputeTrigger( string str_trigger )
	{
		// A null string leaves Trigger as it was.
		if( str_trigger==null )return ;
		//<触发类型>,<参数一>;
		string[] _conditionArray = str_trigger.Split('|');
		if( _conditionArray==null || _conditionArray.Length<1 )return ;
        	// Each '|' entry with at least two comma parts builds a fresh Trigger, so when several
        	// are given the last one wins: "5,1001|7,10" ends as ELevelUp with Fir_parm "10".
        	// Parts after the second are ignored, and a number outside ETrigger is cast to the
        	// enum without error.
        	foreach( string per_tr in _conditionArray )
		{
			string[] _per_condition_array = per_tr.Split(',');
			if( _per_condition_array==null || _per_condition_array.Length<2 )continue ;
			try{
				this.Trigger = new MyGuideTrigger();
				this.Trigger.Type = (ETrigger)( int.Parse( _per_condition_array[0] ) );
				this.Trigger.Fir_parm = _per_condition_array[1];
			}catch(  System.Exception _e ){
			}
		}
	}

	/// <summary>
	/// 分析触发条件
	/// </summary>
	public void ComputeConditions( string str_condition )
	{
		// A null string leaves Conditions as it was; any other string replaces it, possibly with
		// an empty array.
		if( str_condition==null )return ;
		//<条件类型>#<条件参数一>,<条件参数二>,...|<条件类型>#<条件参数一>,<条件参数二>,...
		string[] _conditionArray = str_condition.Split('|');
		if( _conditionArray==null || _conditionArray.Length<1 )return ;
		List< MyGuideCondition > _lstArray = new List< MyGuideCondition >();
		// Entries without '#' are skipped, and an entry whose type is not a number is dropped by
		// the catch. Example: "2#10,20|3#1001" gives ECurrLevel with parms ["10","20"] and
		// ECurrScene with ["1001"].
		foreach( string per_condition in _conditionArray )
		{
			string[] _per_condition_array = per_condition.Split('#');
			if( _per_condition_array==null || _per_condition_array.Length<2 )continue ;
			try{
				MyGuideCondition _cond = new MyGuideCondition();
				_cond.Type = (ECondition)( int.Parse( _per_condition_array[0] ) );
				_cond.parms = _per_condition_array[1].Split(',');
				_lstArray.Add( _cond );
			}catch(  System.Exception _e ){
			}
		}
        Conditions = _lstArray.ToArray();
	}
	/// <summary>
	/// 分析引导步骤
	/// </summary>
	public void ComputeSteps( string str_step, string guide_name )
	{
		// A null string leaves AllSteps as it was; any other string rebuilds the list from
		// scratch.
		if( str_step==null )return ;
        AllSteps = new List<BaseGuideStep>();
        string[] _arrayStep = str_step.Split('|');
        for( int i=0; i<_arrayStep.Length; ++i )
        {
            if ( _arrayStep[ i ]==null )continue ;
            //e.g. 1@0,1106,1206,1306,1406,0.3,0.6
            string[] _param = _arrayStep[ i ].Split('@');
            if( _param.Length<2 )continue ;
            // The type and both delays are parsed outside any try, so a malformed value throws out
            // of the method and leaves AllSteps holding only the steps built before it.
            MyGuideType _t = (MyGuideType)(byte)( int.Parse( _param[0] ) );
            BaseGuideStep _step = null;
            switch( _t )
            {
                case MyGuideType.ETalk :
                    _step = new TalkGuideStep( _param[1] );
                    break;
                case MyGuideType.EOpenUI :
                    _step = new OpenUIGuideStep( _param[1] );
                    break;
                case MyGuideType.EMoveUIArea :
                    _step = new MoveUIGuideStep( _param[1] );
                    break;
                case MyGuideType.EGetSkill :
                    _step = new GetSkillGuideStep( _param[1] );
                    break;
                case MyGuideType.EEvent :
                    _step = new EventGuideStep(_param[1]);
                    break;
                case MyGuideType.EClickUIArea :
                    _step = new ClickUIGuideStep( _param[1] );
                    break;
                case MyGuideType.ETryUseSkill :
                    _step = new TryUseSkillGuideStep( _param[ 1 ] );
                    break;
                case MyGuideType.EUseSkill:
                    _step = new UseSkillGuideStep(_param[1]);
                    break;
            }
            _step.strGuideName = guide_name;
            // The index is the entry's position in the split string, so skipped entries still use
            // up a number.
            _step.strStepIndex = string.Format( S._("步骤:{0}"), i );
            if( _param.Length>2 )
            {
                // Delays are parsed with the invariant culture, so "0.3" reads the same whatever
                // the device locale.
                _step.fStartDelay = float.Parse( _param[2], CultureInfo.InvariantCulture );
            }
            if( _param.Length>3 )
            {
                _step.fEndDelay = float.Parse( _param[3], CultureInfo.InvariantCulture );
            }
            // 默认情况下玩家是被锁死的
            if( _param.Length>4 )
            {
                // Only the exact text "1" allows movement; any other value keeps the player
                // locked.
                _step.isMoveAllowed = _param[4]=="1";
            }
            //手动计算rect
            _step.InitRects();
            this.AllSteps.Add( _step );
        }
	}
	/// <summary>
	/// 判断条件是否满足
	/// </summary>
	public bool MeetTheConditions()
	{
		// No conditions means the guide may start; otherwise every condition must hold, and the
		// first failing one returns false.
		if( Conditions==null || Conditions.Length<1 )
			return true ;
		for( int i=0; i<Conditions.Length; ++i )
		{
            // Each condition is checked inside its own try. A condition that throws, for instance
            // on a missing parameter or non-numeric text, is treated as met and the loop moves on.
            // Types with no case here, such as EMissionStatus and EShowUseProps, also pass.
            try
            {
                ECondition _condition = Conditions[i].Type;
                switch (_condition)
                {
                    // The level must lie in the inclusive range parms[0]..parms[1]; with "10,20",
                    // level 15 passes and 21 fails.
                    case ECondition.ECurrLevel:
                        if (PlayerManager.player.Level < int.Parse(Conditions[i].parms[0]) || PlayerManager.player.Level > int.Parse(Conditions[i].parms[1]))
                            return false;
                        break;
                    case ECondition.ECurrScene:
                        // Passes only in the scene whose base id equals parms[0].
                        if (SceneManager.sceneCore.iBaseId != int.Parse(Conditions[i].parms[0]))
                            return false;
                        break;
                    case ECondition.EShowGUI:
                        // Passes while the GUI manager finds an open interface with id parms[0].
                        if (Control.guiManager.FindGUI(int.Parse(Conditions[i].parms[0] )) == null)
                            return false;
                        break;
                    case ECondition.EIsAutoFighting:
                        // A parms[0] of 0 requires AI control to be off; any other value requires
                        // it to be on.
                        if (0 == int.Parse(Conditions[i].parms[0]))//0未开启
                        {
                            if (PlayerManager.playerState.IsAiControl)
                                return false;
                        }
                        else//开启
                        {
                            if (false == PlayerManager.playerState.IsAiControl)
                                return false;
                        }
                        break;
                    // The parms are a scene id and a wanted state. A wanted state of 1 passes for
                    // any scene state of 1 or more, while other wanted states need an exact match,
                    // so "1001,0" needs GetSceneApp(1001) to return 0.
                    case ECondition.ESceneState:
                        if (Conditions[i].parms.Length < 2)
                            return false;
                        int parm_state = int.Parse(Conditions[i].parms[1]);
                        int app_state = ChooseFubenGUI.GetSceneApp(int.Parse(Conditions[i].parms[0]));
                        if (parm_state == 1)
                        {
                            if (app_state < parm_state)
                                return false;
                        }
                        else if (parm_state != app_state)
                            return false;
                        break;
                    case ECondition.EReliveTime:
                        // The relive countdown must equal parms[0] exactly.
                        if (Control.sceneManager.ReliveTime != int.Parse(Conditions[i].parms[0]))
                            return false;
                        break;
                    case ECondition.EFashionStatus:
                        // A parms[0] of 1 requires owning the fashion identified by type parms[1]
                        // and byte parms[2]; any other value requires not owning it.
                        if (1 == int.Parse(Conditions[i].parms[0]))
                        {
                            if (!FashionManagr.IsHadFashion((EFashionType)int.Parse(Conditions[i].parms[1]), byte.Parse(Conditions[i].parms[2]), -1, -1))
                                return false;
                        }
                        else
                        {
                            if (FashionManagr.IsHadFashion((EFashionType)int.Parse(Conditions[i].parms[1]), byte.Parse(Conditions[i].parms[2]), -1, -1))
                                return false;
                        }
                        break;
                    case ECondition.EFashionEquipStatus:
                        // Same shape as EFashionStatus, but tests whether that fashion is being
                        // worn.
                        if (1 == int.Parse(Conditions[i].parms[0]))
                        {
                            if (!FashionManagr.IsDressFashion((EFashionType)int.Parse(Conditions[i].parms[1]), byte.Parse(Conditions[i].parms[2])))
                                return false;
                        }
                        else
                        {
                            if (FashionManagr.IsDressFashion((EFashionType)int.Parse(Conditions[i].parms[1]), byte.Parse(Conditions[i].parms[2])))
                                return false;
                        }
                        break;
			        case ECondition.EPetStatus:
                        // A parms[0] of 1 requires owning pet parms[1]; any other value requires
                        // not owning it.
                        if (1 == int.Parse(Conditions[i].parms[0]))
                        {
                            if (!PetManager.IsHadPet( int.Parse(Conditions[i].parms[1]) ) )
                                return false;
                        }
                        else
                        {
                            if (PetManager.IsHadPet(int.Parse(Conditions[i].parms[1])))
                                return false;
                        }
                        break;
                    case ECondition.ELoginAwardStatus:
                        // Fewer than two parameters fails the condition. The day comes from
                        // parms[0]; a parms[2] of 1 requires that day's login award to be taken,
                        // and any other value requires it not taken.
                        if (Conditions[i].parms.Length < 2)
                            return false;
                        int days = int.Parse(Conditions[i].parms[0]);

                        if (1 == int.Parse(Conditions[i].parms[2]))
                        {
                            if (false == RewardManager.IsGetDayLoginAward(days))
                                return false;
                        }
                        else
                        {
                            if (RewardManager.IsGetDayLoginAward(days))
                                return false;
                        }
                        break;
                    case ECondition.EBattlePetCount:
                        // 0 means no pets may be fielded; any other N means at least N fielded.
                        // "13#2" passes with 2 or 3 fielded and fails with 1.
                        int battle_count = int.Parse(Conditions[i].parms[0]);
                        if (battle_count == 0 && PetManager.BattlePetCount > 0)
                            return false;
                        if (PetManager.BattlePetCount < battle_count)
                            return false;
                        break;
                    case ECondition.EHadPetCount:
                        // Same rule as EBattlePetCount, applied to owned pets: 0 demands none, and
                        // N demands at least N.
                        int had_count = int.Parse(Conditions[i].parms[0]);
                        if (had_count == 0 && PetManager.HadPetCount > 0)
                            return false;
                        if (PetManager.HadPetCount < had_count)
                            return false;
                        break;
                    case ECondition.ESceneApp:
                        // The state of scene parms[0] must equal parms[1] exactly, unlike
                        // ESceneState's at-least rule for 1.
                        int scene_state = ChooseFubenGUI.GetSceneApp(int.Parse(Conditions[i].parms[0]));
                        if (scene_state != int.Parse(Conditions[i].parms[1]))
                        {
                            return false;
                        }
                        break;
                    case ECondition.EHadProp:
                        // The count defaults to 1 when omitted. A count of 0 requires holding none
                        // of the prop, and any other count requires at least that many, so
                        // "15#2001" passes with one or more of prop 2001.
                        int prop_id = int.Parse(Conditions[i].parms[0]);
                        int prop_count = 1;
                        if (Conditions[i].parms.Length > 1)
                        {
                            prop_count = int.Parse(Conditions[i].parms[1]);
                        }
                        if (prop_count == 0 && PropsManager.GetPropsCount(prop_id) > prop_count)
                            return false;
                        if (PropsManager.GetPropsCount(prop_id) < prop_count)
                            return false;
                        break;
					case ECondition.EStoreState:
						// The purchase count defaults to 1. A count of 0 requires that store entry
						// never to have been bought, and any other value requires at least that
						// many purchases.
						int storeId = int.Parse(Conditions[i].parms[0]);
						int buyedTime = 1;
						if(Conditions[i].parms.Length > 1)
						{
							buyedTime = int.Parse(Conditions[i].parms[1]);
						}
						int buyCount = StoreManager.GetStoreCurrBuyTime(storeId);
						if (buyedTime == 0)
						{
							if (buyCount != buyedTime)
								return false;
						}
						else if (buyCount < buyedTime)
						{
							return false;
						}
						break;
                }
            }
            catch (Exception e)
            {}
		}
		return true;
	}

}
