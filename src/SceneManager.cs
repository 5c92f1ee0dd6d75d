/*
 * Runs one level or hub scene on top of a shared static DomeSceneCore. LoginScene, or ResetFuben
 * through the FinishReset coroutine, rebuilds the core from Scene data in InitSceneCore. It then
 * clears per-level state with FreeScene and loads monsters, towers, events, players and pets. When
 * SceneInfo.OnSceneLoadDone fires, FinishSceneLoad switches to the game loop, fades in, runs any
 * enter-scene guide or camera close-up, and then summons the first partition. Every frame the
 * Unity callbacks forward pause state, joystick input, updates and UI drawing to the core, while
 * FixedUpdate steps it in fixed 0.1-second ticks. Unit deaths come back through SceneUnitDeath,
 * which advances partitions through LoadPartitionMonster until the last one completes the level in
 * DisplayCompleteFuben.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ComponentEngine;

///
/// 场景管理器，资源管理
/// 
public class SceneManager : MonoBehaviour
{
    // 怪物的消失距离
    public static float MonsterHideDistance = 25.0f;

    /// <summary>
    /// Fallback loading tip used by both LoginScene and ResetFuben whenever the scene's
    /// GetLoginTips returns an empty string.
    /// </summary>
    public static string DEFAULT_TIPS = S._("当你感觉吃力的时候强化装备是一个不错的选择。");

    // 场景数据
    private Scene currSceneData = null;
    
    // 主场景核心
    public static DomeSceneCore sceneCore = null;

    // 拾取物列表
    private static List<Props> dropProps = new List<Props>();

    /// <summary>
    /// Accumulator for FixedUpdate: frame time is added here and consumed in 0.1-second slices, and
    /// any remainder carries over to the next call.
    /// </summary>
    private float fix_duratin = 0.0f;

    // 怪物召唤时间间隔
    private const int SUMMON_MONSTER_DELAY = 0;
    // 怪物召唤间隔时间
    private float fBornMonsterDuration = 0.0f;

    /// <summary>
    /// Passed to HandlePlayerDieTimer when the local player dies, and reset to 0 by FreeScene on
    /// every scene change or retry.
    /// </summary>
    private int iCurrReliveTime = 0;
    public int ReliveTime
    {
        get { return iCurrReliveTime; }
        set { iCurrReliveTime = value; }
    }

    // 相机
    public GameObject cameraGameObject = null;
    public Camera mainCamera = null;
    public CameraFollow mainCameraScript = null;
    public FastBloom cameraBloomScript = null;

    // 是否触及按钮
    public static bool isTouchGUIButton;

    // 是否已经完成基本场景加载
    private bool isFinishLoadBaseScene = false;
    public bool FinishLoadBaseScene
    {
        get {return isFinishLoadBaseScene;}
        set {isFinishLoadBaseScene = value;}
    }

    // 控制
    private Control myControl = null;

    // 渐变淡入淡出控制
    private FadeInOut fadeInout = null;

    // 分区出生怪物是否完成
    private List<int> hadBornPartitionMonster;

    // 现存的怪物
    private List<int> allMonster = null;
    /// <summary>
    /// Reference ids registered by RegisterMonster with a type other than 1; an id leaves this list
    /// when the same id registers again with type 1. SceneUnitDeath advances a partition only while
    /// this list is empty.
    /// </summary>
    private List<int> loadingMonster = null;

    // 关卡已经完成
    public static bool hadFinishFuben = false;

    /// <summary>
    /// A GUI queued to open once the scene has loaded; FinishSceneLoad opens it only when no
    /// enter-scene guide fires, then clears it.
    /// </summary>
    public static IGUI toOpenGUI = null;

    /// <summary>
    /// Filled only briefly inside FreeScene to disable every light, then set back to null.
    /// </summary>
    private Light[] sceneLights = null;
    // 是否已经播放完场景开场动画
    public static bool hadFinishSceneStartCloseup = false;

    /// 是否正在慢动作
    public static bool isSlowMotion = false;
    public static float fSlowMotionStartTime = 0.0f;

    void Awake()
    {
        // The FadeInOut component added here is what receives the FadeIn and FadeOut messages sent
        // by the FadeInOut(bool) method.
        fadeInout = gameObject.AddComponent<FadeInOut>();

        // The lists are created here so that FreeScene and RegisterMonster can always call Clear,
        // Add and Contains on them without null checks.
        hadBornPartitionMonster = new List<int>();
        allMonster = new List<int>();
        loadingMonster = new List<int>();
        dropProps = new List<Props>();
        // FinishSceneLoad runs each time the scene loader reports completion; its own guards
        // decide whether the level actually starts.
        SceneInfo.OnSceneLoadDone += FinishSceneLoad;
    }

    /// <summary>
    /// Starts play only when the game has begun, the first-born assets have finished loading, and a
    /// non-main scene's dynamic download is done; otherwise it returns without changing anything.
    /// </summary>
    public void FinishSceneLoad()
    {
        if (!Control.isHadBeginGame)
        {
            return;
        }

        // 资源下载成功
        if (Control.assetManager.isFinishLoadFirstBorn)
        {
            // 如果该关使用动态加载资源则需要等资源下载结束后才进行游戏
            if (sceneCore.iBaseId != ChooseFubenGUI.iMainScene && Control.current_scene_info != null && !Control.current_scene_info.isDone)
            {
                return;
            }

            Control.gameStatus = Control.STATUS_GAMELOOP;
            // Movement input in FixedUpdate is accepted only while this flag is true, so it is
            // cleared again below when a close-up has to play first.
            hadFinishSceneStartCloseup = true;
            // 设置场景的特写
            if (currSceneData.iJingtouTexie > 0 && PlayerManager.playerState != null && PlayerManager.playerState.Transform)
            {
                hadFinishSceneStartCloseup = false;
                // Pins the camera on the player for the close-up and holds an idle animation until
                // PlaySpecialFightIdle starts the close-up sequence.
                Control.cameraAnimationManager.FixedCameraPos(PlayerManager.playerState.Transform, currSceneData.iJingtouTexie);
                PlayerManager.playerState.Action.PlaySpecifiedAnimation("daiji1", 20.0f);
            }

            FadeInOut(true);
            // Only an EOutTime failure condition gives the fight GUI a countdown, taken from its
            // iTime; any other or missing failure condition sets the limit to 0.
            if (sceneCore.failedCondition != null && sceneCore.failedCondition.Type == EConditionType.EOutTime)
            {
                Control.fightGUI.LimitTime = (sceneCore.failedCondition as OutTimeCondition).iTime;
            }
            else
            {
                Control.fightGUI.LimitTime = 0.0f;
            }

            // 通知关卡开始剧情更新器
            if (!Control.myGuideManager.TriggerGuide(MyGuide.ETrigger.EEnterScene, sceneCore.iBaseId.ToString(), PlaySpecialFightIdle))
            {
                if (toOpenGUI != null)
                {
                    Control.guiManager.OpenGUI(toOpenGUI);
                    toOpenGUI = null;
                }
                PlaySpecialFightIdle();
            }
            
            // 关卡开始是否显示BOSS来袭
            if (currSceneData.iBigType == ESceneType.ECheckpoint && currSceneData.iSmallType == (int)CheckpointType.ENormal)
            {
                Control.fightGUI.SetBossWarning(CheckpointType.ENormal, 3.0f);
            }

            // Reports mission event 1 at level start under the scene name; DisplayCompleteFuben
            // reports event 2 with the same label when the level is cleared.
            if (currSceneData.iApp == 0)
            {
                Statistics.OnMission(1, string.Format("关卡:{0}", currSceneData.strName), string.Empty);
            }
        }

    }

    // 击杀怪物召唤分区怪物监听器
    private void PlaySpecialFightIdle()
    {
        // 设置怪物出现
        if (currSceneData.iJingtouTexie <= 0)
        {
            // Without a close-up, checkpoint scenes summon the current partition through a timer
            // with zero delay; other scene types summon nothing here.
            if (sceneCore.eSceneType == ESceneType.ECheckpoint)
            {
                Control.eventTimerManager.Add(new FubenSummonMonster(sceneCore.iCurrPartition, SUMMON_MONSTER_DELAY, true));
            }
            return;
        }

        // Plays the close-up animation with PlaySceneCloseUp as its completion callback; if the
        // animation cannot play, the camera close-up starts immediately.
        if (!PlayerManager.playerState.Action.PlaySpecifiedAnimation("jingtou_texie", 0.0f, false, 1.0f, PlaySceneCloseUp))
        {
            PlaySceneCloseUp();
        }
    }

    private void PlaySceneCloseUp()
    {
        // FinishSceneCloseup runs when the camera close-up ends, and only then are monsters
        // summoned and movement enabled.
        Control.cameraAnimationManager.CloseUpCamera(PlayerManager.playerState.Transform, currSceneData.iJingtouTexie, false, null, FinishSceneCloseup);
    }

    private void FinishSceneCloseup()
    {
        // Brings camera follow smoothing back to 0.2 after the close-up.
        mainCameraScript.SmoothTime = 0.2f;
        if(sceneCore.eSceneType == ESceneType.ECheckpoint)
        {
            Control.eventTimerManager.Add(new FubenSummonMonster(sceneCore.iCurrPartition, SUMMON_MONSTER_DELAY, true));
        }
        hadFinishSceneStartCloseup = true;
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime reports the fixed timestep. The core therefore advances
    /// about once every 0.1 seconds of fixed time whatever the physics rate; with a 0.02 step that
    /// is roughly every fifth call.
    /// </summary>
    void FixedUpdate()
    {
		if(Control.isHadBeginGame && sceneCore != null && !hadFinishFuben && Control.gameStatus == Control.STATUS_GAMELOOP)
		{
            fix_duratin += Time.deltaTime;
            while (fix_duratin > 0.1f)
            {
                fix_duratin -= 0.1f;
                sceneCore.FixedUpdate();
                // Frame counter of the core; LoadSceneEvent uses it as the key when it schedules
                // events.
                sceneCore.iCurrSelfFrameNumber ++;

                if(InputManager.moveJoystick != null)
                {            
                    float x = InputManager.moveJoystick.position.x;
                    float y = InputManager.moveJoystick.position.y;
                    if(x != 0.0f || y !=0.0f)
                    {
                        if (Control.myGuideManager.CanTriggerUiEvent(true) && hadFinishSceneStartCloseup)
                        {
                            // Turns the joystick vector into a camera-relative horizontal
                            // direction, normalizes it, and scales it by fMoveSpeed * 0.001 per
                            // tick. For example, fMoveSpeed 3000 asks the core to walk 3 units per
                            // tick.
                            Vector3 temp = Control.sceneManager.mainCameraScript.transform.TransformDirection(new Vector3(x, 0, y));
                            temp.y = 0.0f;
                            temp.Normalize();
                            temp *= PlayerManager.playerFightAttr.fMoveSpeed * 0.001f;

                            if (sceneCore != null)
                            {
                                sceneCore.ReceiveMoveInput(PlayerManager.playerPos.CurrPosition, PlayerManager.playerPos.CurrPosition + temp, EMoveType.EWalk, false);
                            }
                        }
                        
                    }
                }
            }
        }
    }

    void Update()
    {
        if (sceneCore != null)
        {
            // Recomputed every frame, so the core is paused while the game is paused or whenever
            // gameStatus is not STATUS_GAMELOOP, such as during loading.
            sceneCore.GamePause = Control.IsPause || Control.gameStatus != Control.STATUS_GAMELOOP;
            if (InputManager.moveJoystick != null)
            {
                sceneCore.JoystickInput(InputManager.moveJoystick.position.x, InputManager.moveJoystick.position.y);
            }
            sceneCore.Update();
        }

        // Staggered spawning: the countdown runs only while it is positive. When it drops below
        // zero, the born-position index advances (for example 21 to 22) and the duration is set to
        // -1 before LoadMonsterInPartition, which may set it positive again through ref. A value
        // of -1 means no batch is pending.
        if (PlayerManager.IsInFuben && Control.assetManager.isFinishLoadFirstBorn && Control.isHadBeginGame && !Control.IsPause && fBornMonsterDuration > 0.0f)
        {
            fBornMonsterDuration -= Time.deltaTime;
            if (fBornMonsterDuration < 0.0f)
            {
                ++sceneCore.iCurrBornPosIndex;
                fBornMonsterDuration = -1;
                Control.monsterManager.LoadMonsterInPartition(sceneCore.iCurrBornPosIndex, ref fBornMonsterDuration);
            }
        }

        // 更新相机
        if (mainCamera != null)
        {
            // Input here only stops on an open GUI or a tap inside the skill zone; otherwise a
            // move release outside the limited area clears isTouchGUIButton, so the flag counts
            // for a single release.
            if (Control.guiManager.IsHaveOpenGUI())
            {
                return;
            }

            if (Control.inputManager.GetMouseButtonDown(0))
            {
                if (CheckTouchZone())
                {
                    return;
                }
            }

            if (Control.inputManager.GetMouseButtonUpToMove())
            {
                if (InputManager.isInLimitArea)
                {
                    return;
                }
                if (isTouchGUIButton)
                {
                    isTouchGUIButton = false;
                    return;
                }
            }
        }
    }

    void LateUpdate()
    {
        if (sceneCore != null)
        {
            sceneCore.LateUpdate();
        }
    }

    void OnGUI()
    {
        // Drawing only on Repaint events keeps DrawUI to once per repaint rather than once per
        // input or layout event.
        if (Event.current.type != EventType.Repaint)
            return;
        GUI.depth = 1;
        if (sceneCore != null)
        {
            // Applies the GUI manager's scaling matrix so that the core's UI is drawn in the same
            // scaled coordinates as the other GUIs.
            GUI.matrix = GUIManager.gui_matrix;
            sceneCore.DrawUI();
        }
    }

    bool CheckTouchZone()
    {
        // True when the scaled mouse position lies inside the skill display rectangle, letting
        // Update ignore a press made on skill buttons.
        if (InputManager.rectSkillShow.Contains(Control.inputManager.ScaledScreenMousePosition))
        {
            return true;
        }

        return false;
    }

    public void SetControlObject(Control cont) { myControl = cont; }
    /// <summary>
    /// Returns a fixed 1.0 regardless of the camera's actual distance.
    /// </summary>
    public float GetCameraDist() { return 1.0f; }
    /// <summary>
    /// Places the camera object directly from a position and Euler angles, and does nothing before
    /// GetCamera has found a main camera.
    /// </summary>
    public void SetCamera(Vector3 pos, Vector3 dir)
    {
        if (cameraGameObject != null)
        {
            cameraGameObject.transform.position = pos;
            cameraGameObject.transform.eulerAngles = dir;
        }
    }

    /// <summary>
    /// Hands the follow target, distance and direction to CameraFollow, so GetCamera must already
    /// have created mainCameraScript.
    /// </summary>
    public void SetCamera(Transform transform, float dist, Vector3 dir)
    {
        // 相机
        mainCameraScript.SetTarget(transform);
        mainCameraScript.SetDist(dist);
        mainCameraScript.SetDir(dir);
    }

    public void SetTargetFlag(bool ok)
    {
        mainCameraScript.SetTargetFlag(ok);
    }

    public void SetCameraTarget(Transform tr)
    {
        mainCameraScript.SetTarget(tr);
    }

    public void SetLoadingScene(bool ok)
    {
        // Only true starts the scene music; false changes nothing.
        if (ok)
        {
            SetBgMusic();
        }
    }

    public void SetBgMusic()
    {
        // Music lists are '|'-separated strings from the scene data, and the mode byte is cast to
        // EMUSIC_PLAY_MODE; an empty string splits into one empty entry.
        Control.audioManager.SetSceneMusics(sceneCore.strBgMusic.Split('|'), sceneCore.strSpMusic.Split('|'), (EMUSIC_PLAY_MODE)sceneCore.bMusicMode, sceneCore.fMusicInterval);
        Control.audioManager.PlayMusic(EMUSIC_TYPE.EMUSIC_SCENE);
    }

    public void FadeInOut(bool isin)
    {
        // Skips the fade until GetCamera has set both the camera and its follow script.
        if (mainCamera == null || mainCameraScript == null)
        {
            return;
        }
        if (isin)
            gameObject.SendMessage("FadeIn");
        else
            gameObject.SendMessage("FadeOut");
    }

    // 获取主相机对象
    public void GetCamera()
    {
        // 相机
        cameraGameObject = GameObject.FindWithTag("MainCamera");
        // Reads camera angle, distance and height from sceneCore, so it must run after
        // InitSceneCore. Each call adds another CameraFollow component to the tagged camera.
        if (cameraGameObject != null)
        {
            mainCamera = cameraGameObject.camera;
            mainCamera.fieldOfView = 60.0f;
            mainCamera.farClipPlane = 300.0f;
            mainCameraScript = cameraGameObject.AddComponent<CameraFollow>();
            mainCameraScript.SetAngle(sceneCore.fCameraAngle);
            mainCameraScript.SetDist(sceneCore.fCameraDis);
            mainCameraScript.SetCameraHeight(sceneCore.fCameraHeight);
        }
    }

    /// <summary>
    /// Clears per-level state. isReset true, used on retry, keeps skill data, joystick, loaded
    /// assets, lights and the first-born flag. false, used on a new scene, frees all of those and
    /// disables every light. Both paths clear GUIs, players, audio, timers, drops and the boss
    /// camera flag, then unload unused assets and force a garbage collection.
    /// </summary>
    public void FreeScene(bool isReset)
    {
        Curr_Boss_Unit = null;
        iCurrReliveTime = 0;
        fBornMonsterDuration = -1.0f;
        allMonster.Clear();
        loadingMonster.Clear();
        ClickBoxGUI.Instance.FreeData();
        hadBornPartitionMonster.Clear();
        // Setting Pause to 0 leaves the game unpaused for the new or retried level.
        Control.Pause = 0;
        // 取消暂停状态
        hadFinishFuben = false;
        GetPropsTipsGUI.Instance.Close();
        Control.guiManager.CloseAllGUI();

        if (!isReset)
        {
            Control.skillManager.FreeSkillDatas();
            Control.inputManager.SetJoystickObject(false);
            Control.assetManager.FreeAssetLoad();

            // 关闭所有灯光
            sceneLights = FindObjectsOfType(typeof(Light)) as Light[];
            if (sceneLights != null)
            {
                for (int i = 0; i < sceneLights.Length; i++)
                {
                    sceneLights[i].enabled = false;
                }
                sceneLights = null;
            }
            
            // Resetting this makes FinishSceneLoad and the spawn countdown in Update wait for the
            // new scene's first-born assets.
            Control.assetManager.isFinishLoadFirstBorn = false;
        }

        Control.fightGUI.FreeScene();
        Control.playerManager.FreeeScene();
        Control.assetManager.ClearBornQueue();
        Control.audioManager.ClearAllAudio();
        Control.eventTimerManager.Clear();

        dropProps.Clear();

        hadEnterSceneBoss = false;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    
    // 注册怪物
    public void RegisterMonster(int refid, int monster_type, byte type)
    {
        // Guard-tower monster types are never tracked. Type 1 marks a monster as alive and moves
        // it out of the loading list; any other type marks it as still loading. For example, ref
        // id 7 registered with type 0 and then type 1 ends up only in allMonster.
        if (monster_type == (int)CheckpointType.EGuardTower)
        {
            return;
        }
        if (type == 1)
        {
            allMonster.Add(refid);
            if (loadingMonster.Contains(refid))
            {
                loadingMonster.Remove(refid);
            }
        }
        else
        {
            loadingMonster.Add(refid);
        }
    }

    // 分区结束
    private void FinishPartition()
    {
        // Tracing output: the current partition and the total number of partitions.
        Debuger.LogError(string.Format("当前分区:{0} 总分区:{1}", sceneCore.iCurrPartition, sceneCore.iEndPartition));

        // Acts only on a partition that LoadPartitionMonster actually started, so a partition that
        // was never spawned cannot complete the level or chain to the next one.
        if (!hadBornPartitionMonster.Contains(sceneCore.iCurrPartition))
        {
            return;
        }

        if (sceneCore.iCurrPartition == sceneCore.iEndPartition)
        {
            // 关卡完成
            DisplayCompleteFuben();
        }
        else
        {
            // Escort levels do not chain partitions here.
            if (sceneCore.bSmallType == (byte)CheckpointType.EEscort)
            {
                return;
            }
            LoadPartitionMonster(sceneCore.iCurrPartition + 1);
            Debuger.LogError(string.Format("开启分区:{0}", sceneCore.iCurrPartition));
        }
    }

    public void DisplaySlowMotion(bool finish)
    {
        // Adds a FubenSlowMotionTimer carrying the finish flag, then moves the camera for 1 second
        // from its position 3 units forward and back, looking at a point 4 units ahead. mainCamera
        // must be set.
        FubenSlowMotionTimer timer = new FubenSlowMotionTimer(finish, 4, true);
        Control.eventTimerManager.Add(timer);

        Vector3[] positions = new Vector3[3];
        positions[0] = mainCamera.transform.position;
        positions[1] = mainCamera.transform.position + mainCamera.transform.forward * 3.0f;
        positions[2] = mainCamera.transform.position;

        Vector3[] lookAts = new Vector3[1];
        lookAts[0] = mainCamera.transform.position + mainCamera.transform.forward * 4.0f;

        Control.cameraAnimationManager.MoveCamera(1.0f, positions, lookAts, false, false);
    }

    // 关卡完成
    public void DisplayCompleteFuben()
    {
        // Runs at most once per level: the boss kill, the last partition and the core's completion
        // callback can all reach it, and hadFinishFuben makes later calls return. Setting that
        // flag also stops FixedUpdate from ticking the core.
        if (!PlayerManager.IsInFuben)
        {
            return;
        }

        if (hadFinishFuben)
        {
            return;
        }
        hadFinishFuben = true;
        if (!isSlowMotion)
        {
            DisplaySlowMotion(true);
        }

        // The core may call back through the completion callback registered in InitSceneCore; the
        // flag set above makes such a call return at once.
        sceneCore.CheckCondition(EConditionType.EFinishFuben, null);

        if (currSceneData.iApp == 0)
        {
            Statistics.OnMission(2, string.Format("关卡:{0}", currSceneData.strName), string.Empty);
        }
    }

    // 关卡失败
    public void DisplayFailedFuben()
    {
        // Failure handling is left to a FubenFailedTimer created with arguments 2 and true.
        Control.eventTimerManager.Add(new FubenFailedTimer(2, true));
    }


    // 退出关卡
    public void ExitFuben()
    {
        ChooseFubenGUI.LoginMainScene();
    }

    // 重试关卡
    public void ResetFuben()
    {
        // Retry uses the same scene data, so the loading tip is chosen the same way as in
        // LoginScene.
        Resource.curLoadingTips = currSceneData.GetLoginTips();
        if (Resource.curLoadingTips == string.Empty)
        {
            Resource.curLoadingTips = DEFAULT_TIPS;
        }

        StartCoroutine(FinishReset());
    }

    private IEnumerator FinishReset()
    {
        // Waits one frame before tearing down and rebuilding the core.
        yield return 0;

        if (sceneCore != null)
        {
            sceneCore.FreeData();
        }
        // Rebuilds the core from the stored scene data before FreeScene(true) runs. Unlike
        // LoginScene, monster data is not reloaded from file here; only towers and events are.
        InitSceneCore(currSceneData);
        PlayerManager.IsInFuben = (sceneCore.eSceneType != ESceneType.EScene);

        FreeScene(true);

        Control.playerManager.LoadScenePlayers(sceneCore);
        if (sceneCore.eSceneType != ESceneType.EScene)
        {
            PetManager.LoadScenePets(sceneCore.bornPos, sceneCore.bornDir);
            hadBornPartitionMonster.Clear();
            // Normal and boss levels need no tower data; the three tower-based types reload their
            // towers from file.
            switch ((CheckpointType)sceneCore.bSmallType)
            {
                case CheckpointType.ENormal:
                case CheckpointType.EBoss:
                    break;
                case CheckpointType.EGuardTower:
                    Control.towerManager.LoadSceneTowerFromDat(sceneCore.iBaseId);
                    break;
                case CheckpointType.EDestroyTower:
                    Control.towerManager.LoadSceneTowerFromDat(sceneCore.iBaseId);
                    break;
                case CheckpointType.EEscort:
                    Control.towerManager.LoadSceneTowerFromDat(sceneCore.iBaseId);
                    break;
            }
            LoadCurrSceneEvents();
        }

        // Loading status keeps the core paused and FixedUpdate idle until FinishSceneLoad sets the
        // game loop again.
        Control.gameStatus = Control.STATUS_LOADING_DATA;
    }

    private void InitSceneCore(Scene scene)
    {
        // A new core is created on every load or retry. Its delegates route hits and attacks to
        // the fight GUI, deaths to SceneUnitDeath, boss-area entry to EnterSceneBoss, guides to
        // the guide manager, and events to EventTrigger.
        sceneCore = new DomeSceneCore(true);

        sceneCore.eSceneType = scene.iBigType;
        sceneCore.bSmallType = scene.iSmallType;
        sceneCore.iBaseId = scene.iSceneID;

        // Static value, so this setting applies to the core type as a whole and not only to this
        // instance.
        DomeSceneCore.UI_BOSS_DIS = 7.0f;
        // 密集恐惧区域半径
        sceneCore.fCloseToDeathRatio = 0.5f;

        RegenManagerComponent regenMgr = sceneCore.AddComponent<RegenManagerComponent>();
        regenMgr.Init(scene.iRegenTime);

        sceneCore.localPlayHitDelegate += new DomeSceneCore.LocalPlayerHitDelegate(Control.fightGUI.LocalPlayerHitDelegate);
        sceneCore.localPlayAttackDelegate += new DomeSceneCore.LocalPlayerAttackDelegate(Control.fightGUI.ColdSkill);
        sceneCore.unitDeathDelegate += new DomeSceneCore.UnitDeathDelegate(SceneUnitDeath);
        sceneCore.enterBossAreaDelegate +=new DomeSceneCore.EnterBossAreaDelegate(EnterSceneBoss);

        sceneCore.guideTrigger += new DomeSceneCore.SceneGuideTrigger(Control.myGuideManager.DoGuide);
        sceneCore.eventTrigger += new DomeSceneCore.SceneEventTrigger(EventTrigger);

        sceneCore.bornPos = scene.bornPos;
        sceneCore.bornDir = scene.bornDir;

        sceneCore.iStartPartition = scene.iStartPartition;
        sceneCore.iEndPartition = scene.iEndPartition;

        sceneCore.fCameraAngle = scene.fCameraAngle;
        sceneCore.fCameraDis = scene.fCameraDist;
        sceneCore.fCameraHeight = scene.fCameraHeight;
        sceneCore.strBgMusic = scene.strBgMusic;
        sceneCore.strResources = scene.strResource;
        sceneCore.strSpMusic = scene.strSpMusic;

        sceneCore.LocalPlayerId = PlayerManager.player.iActorId;

        sceneCore.iCurrPartition = sceneCore.iStartPartition;
        // Born-position indices are the partition number times 10 plus 1; start partition 1 gives
        // 11, and each later spawn batch in Update adds one.
        sceneCore.iCurrBornPosIndex = sceneCore.iCurrPartition * 10 + 1;

        sceneCore.iReliveCount = scene.iReliveTime;
        sceneCore.iReliveConsume = scene.iReliveConsume;

        sceneCore.finishCondition = scene.finishCondition;
        sceneCore.failedCondition = scene.faiedCondition;

        sceneCore.IsShowWarnEffect = scene.IsShowWarnEffect;

        // Registers DisplayCompleteFuben and DisplayFailedFuben as the callbacks the core calls
        // when its finish or failure conditions resolve.
        sceneCore.ResetCondition(DisplayCompleteFuben, DisplayFailedFuben);

        // Uses the 25-unit hide distance for both of the first two parameters.
        sceneCore.unitDisplayManager.Init(SceneManager.MonsterHideDistance, SceneManager.MonsterHideDistance, -1, 6.0f);

        // The damage, recovery and crit calculators are static on fightManager and are reassigned
        // on every init.
        DomeSceneCore.fightManager.CalcRecovery = new CalcRecovery(Utils.CalcRecovery);
        DomeSceneCore.fightManager.CalcFinalDamage = new CalcFinaDamage(Utils.CalcFinaDamage);
        DomeSceneCore.fightManager.CalcCritRate = new CalcCritRate(Utils.CalcCritRate);

        // Static spawn interval taken from the scene, shared by the monster manager for this
        // level.
        MonsterManager.BORN_MONSTER_DURATION = scene.fBornMonsterDuration;
    }

	/// <summary>
	/// Entry point for any scene. It returns false only when monster data fails to load in normal,
	/// boss or guard-tower levels, after showing a message; by then the old core has already been
	/// replaced and FreeScene has run.
	/// </summary>
	public bool LoginScene(Scene scene)
    {
        currSceneData = scene;

        // 离开之前的关卡
        if (sceneCore != null && sceneCore.eSceneType == ESceneType.ECheckpoint)
        {
            // Reports leaving the previous checkpoint using the previous core's name and
            // hadFinishFuben, so it must run before FreeScene resets that flag.
            DeviceInterface.ExitLevel((int)sceneCore.eSceneType, sceneCore.strName, hadFinishFuben);
        }
        // The hub's core is freed too: else its components (RegenManagerComponent...) stay
        // registered and act on every later scene, one more each visit.
        if (sceneCore != null)
            sceneCore.FreeData();

        InitSceneCore(currSceneData);
        PlayerManager.IsInFuben = (sceneCore.eSceneType != ESceneType.EScene);
        FreeScene(false);

        if (sceneCore.eSceneType != ESceneType.EScene)
        {
            // 加载怪物数据
            switch ((CheckpointType)sceneCore.bSmallType)
            {
                case CheckpointType.ENormal:
                case CheckpointType.EBoss:
                    // Passing fBornMonsterDuration by ref lets the loader start the staggered
                    // spawn countdown. Destroy-tower and escort levels use the overload without it
                    // and ignore its result.
                    if (!Control.monsterManager.LoadSceneMonsterFromDat(sceneCore.iBaseId, 0, 0, ref fBornMonsterDuration))
                    {
                        ShowInfoGUI sInfoGUI = new ShowInfoGUI(false, S._("加载怪物数据出错,请检测"), string.Empty);
                        Control.guiManager.OpenGUI(sInfoGUI);
                        return false;
                    }
                    break;
                case CheckpointType.EGuardTower:
                    if (!Control.monsterManager.LoadSceneMonsterFromDat(sceneCore.iBaseId, 0, 0, ref fBornMonsterDuration))
                    {
                        ShowInfoGUI sInfoGUI = new ShowInfoGUI(false, S._("加载怪物数据出错,请检测"), string.Empty);
                        Control.guiManager.OpenGUI(sInfoGUI);
                        return false;
                    }
                    Control.towerManager.LoadSceneTowerFromDat(sceneCore.iBaseId);
                    break;
                case CheckpointType.EDestroyTower:
                    Control.monsterManager.LoadSceneMonsterFromDat(sceneCore.iBaseId);
                    Control.towerManager.LoadSceneTowerFromDat(sceneCore.iBaseId);
                    break;
                case CheckpointType.EEscort:
                    Control.monsterManager.LoadSceneMonsterFromDat(sceneCore.iBaseId);
                    Control.towerManager.LoadSceneTowerFromDat(sceneCore.iBaseId);
                    break;
            }

            Control.skillManager.LoadCommonVisual();
            LoadCurrSceneEvents();
        }

        Control.playerManager.LoadScenePlayers(sceneCore);
        PetManager.LoadScenePets(sceneCore.bornPos, sceneCore.bornDir);

        // myControl must already be set through SetControlObject, or this call fails.
        myControl.SetLoadingScene(sceneCore.strResources);

        Resource.curLoadingTips = currSceneData.GetLoginTips();
        if (Resource.curLoadingTips == string.Empty)
        {
            Resource.curLoadingTips = DEFAULT_TIPS;
        }

        // MagicSkillId reads currSceneData, which was assigned at the top of this method.
        if (MagicSkillId > 0)
        {
            Control.skillManager.LoadSkillVisual(MagicSkillId, EAssetType.EPersonal);
        }

        // Level-entry reporting happens only after the game has begun and only for checkpoints.
        if (Control.isHadBeginGame && sceneCore.eSceneType == ESceneType.ECheckpoint)
        {
            DeviceInterface.ToLevel((int)sceneCore.eSceneType, sceneCore.strName);
        }

        return true;
    }

    public List<Props> DropProps
    {
        get { return dropProps; }
    }

    // 添加物品
    public void AddDrop(Props prop)
    {
        // Each pickup is shown on its own in the tips GUI. Its stack is then merged into the first
        // stored drop with the same template id, so 3 stored plus 2 picked up gives 5. A new
        // template is stored as the given object.
        List<Props> drops = new List<Props>();
        drops.Add(prop);
        GetPropsTipsGUI.Instance.SetShowProps(drops);

        foreach (Props p in dropProps)
        {
            if (p.iTempleteId == prop.iTempleteId)
            {
                p.iCurrStack += prop.iCurrStack;
                return;
            }
        }

        // Loads the icon of a newly added drop when the complete-level GUI is already open.
        if (Control.guiManager.FindGUI(GUIDef.GUI_CompleteFubenGUI) != null)
        {
            prop.LoadIcon(false);
        }
        dropProps.Add(prop);
    }

    // 获取通关条件
    public BaseCondition[] CurrCondition
    {
        get
        {
            return sceneCore.finishCondition;
        }
    }

    /// 获取失败条件
    public BaseCondition CurrFailedCondition
    {
        get
        {
            return sceneCore.failedCondition;
        }
    }

    public int MagicSkillId
    {
        get
        {
            return currSceneData.iMagicSkillId;
        }
    }

    // 检查条件
    public void CheckCondition(EConditionType type, double[] parm)
    {
        if (sceneCore != null)
        {
            sceneCore.CheckCondition(type, parm);
        }
    }

    // 副本补兵
    public void LoadPartitionMonster(int partition)
    {
        // The current partition is updated even when it is beyond the last partition, and in that
        // case nothing is spawned.
        sceneCore.iCurrPartition = partition;

        if (sceneCore.iCurrPartition > sceneCore.iEndPartition)
        {
            return;
        }

        if (sceneCore.iCurrPartition == sceneCore.iEndPartition)
        {
            // 最后怪物出现
            if (currSceneData.iSmallType == (int)CheckpointType.EEscort || currSceneData.iSmallType == (int)CheckpointType.EGuardTower)
            {
                Control.fightGUI.SetSpecialWarning(WarningType.EKillLastMonster, 4);
            }
        }


        // Resets the born-position index to the start of this partition (for example, partition 3
        // gives 31) and records the partition so that FinishPartition will accept it.
        sceneCore.iCurrBornPosIndex = sceneCore.iCurrPartition * 10 + 1;
        hadBornPartitionMonster.Add(sceneCore.iCurrPartition);
        Control.monsterManager.LoadMonsterInPartition(sceneCore.iCurrBornPosIndex, ref fBornMonsterDuration);
    }

    /// <summary>
    /// Level value 3 means the first-clear reward has already been taken. Done finish conditions
    /// are counted, and exactly 3 makes the first reward available: 2 of 3 gives ECannotget with a
    /// count of 2. The reward lists are left unchanged when the scene has no reward data.
    /// </summary>
    public void CalcCompleteReward(ref EFirstAwardState first_state, ref List<Props> firstReward, ref List<Props> completeReward)
    {
        first_state = EFirstAwardState.ECannotget;
        if(currSceneData.iApp == 3)
        {
            first_state = EFirstAwardState.EHadget;
        }
        if (currSceneData.firstCompleteReward != null)
        {
            firstReward = currSceneData.firstCompleteReward.GetAward();
        }

        if (currSceneData.completeReward != null)
        {
            completeReward = currSceneData.completeReward.GetAward();
        }
        
        int iComleteCount = 0;
        foreach (BaseCondition condition in sceneCore.finishCondition)
        {
            if (condition.IsDone)
            {
                ++iComleteCount;
            }
        }

        if (first_state != EFirstAwardState.EHadget && iComleteCount == 3)
        {
            first_state = EFirstAwardState.ECanget;
        }

        // Stores the completion count against the scene; any count above zero raises
        // iCompleteTime, which SceneUnitDeath passes to ProduceAward.
        ChooseFubenGUI.ModifySceneApp(currSceneData.iSceneID, iComleteCount);
        if (iComleteCount > 0)
        {
            ++currSceneData.iCompleteTime;
        }
    }

    /// <summary>
    /// In tower-based levels, resets each escort or destroy-tower finish condition and any
    /// lose-tower failure condition, then subscribes their ModifyHp to this unit's combat attribute
    /// changes. Each call adds new subscriptions.
    /// </summary>
    public void AddTowerHpChangeDelegate(CombatPartComponent combatPart)
    {
        switch ((CheckpointType)sceneCore.bSmallType)
        {
            case CheckpointType.EGuardTower:
            case CheckpointType.EDestroyTower:
            case CheckpointType.EEscort:
                if (sceneCore.finishCondition != null)
                {
                    for (int i = 0; i < sceneCore.finishCondition.Length; i ++)
                    {
                        if (sceneCore.finishCondition[i] is FinishEscortConditon)
                        {
                            sceneCore.finishCondition[i].Reset();
                            combatPart.CombatAttrChangeDelegate += new UnitCombatAttrChangeDelegate((sceneCore.finishCondition[i] as FinishEscortConditon).ModifyHp);
                        }
                        else if (sceneCore.finishCondition[i] is DestroyTowerConditon)
                        {
                            sceneCore.finishCondition[i].Reset();
                            combatPart.CombatAttrChangeDelegate += new UnitCombatAttrChangeDelegate((sceneCore.finishCondition[i] as DestroyTowerConditon).ModifyHp);
                        }
                    }
                }
                if (sceneCore.failedCondition != null && sceneCore.failedCondition is LoseTowerConditon)
                {
                    sceneCore.failedCondition.Reset();
                    combatPart.CombatAttrChangeDelegate += new UnitCombatAttrChangeDelegate((sceneCore.failedCondition as LoseTowerConditon).ModifyHp);
                }
                break;
        }
    }

    // 记载该场景的事件列表
    public void LoadCurrSceneEvents()
    {
        // Each record is read in full before the scene-id check, so records belonging to other
        // scenes are still consumed and the reads stay aligned with the file's field order.
        FileIO file = new FileIO("ti_scene_shijian.dat", true);

        if (file.CheckFile())
        {
            try
            {

                // Cleared only when the file exists; a missing file leaves the previous events in
                // place.
                allSceneEvent.Clear();
                int mod_cnt = file.GetShort();
                Debuger.LogWarning("ti_scene_shijian = " + mod_cnt);
                for (int i = 0; i < mod_cnt; ++i)
                {
                    int iSceneId = file.GetInt();

                    SceneEvent tmp = new SceneEvent();
                    tmp.iEventId = file.GetInt();
                    tmp.fTriggerRadius = file.GetFloat();
                    tmp.strParms = file.GetString();
                    tmp.iPartition = file.GetInt();
                    tmp.eventType = (EEventType)file.GetInt();
                    tmp.bornPos.x = file.GetFloat();
                    tmp.bornPos.y = file.GetFloat();
                    tmp.bornPos.z = file.GetFloat();
                    tmp.bornDir.x = file.GetFloat();
                    tmp.bornDir.y = file.GetFloat();
                    tmp.bornDir.z = file.GetFloat();
                    tmp.scale.x = file.GetFloat();
                    tmp.scale.y = file.GetFloat();
                    tmp.scale.z = file.GetFloat();
                    tmp.strModel = Resource.GetResourceName(file.GetInt());
                    tmp.strNextPartition = file.GetString();
                    tmp.strNextConvey = file.GetString();
                    if (iSceneId != sceneCore.iBaseId)
                    {
                        continue;
                    }

                    // 只有分区为-1时才能加载事件
                    if (tmp.iPartition == -1)
                    {
                        LoadSceneEvent(tmp);
                    }
                    else
                    {
                        if (!allSceneEvent.ContainsKey(tmp.iEventId))
                        {
                            allSceneEvent.Add(tmp.iEventId, tmp);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // A read error is logged and the loop stops, keeping the events loaded so far; the
                // file is closed afterwards either way.
                Debuger.Log(e.ToString());
            }

            file.Close();
        }
    }


    // 游戏事件初始化（配置文件）
    private void LoadSceneEvent(SceneEvent scene_event)
    {
        // Events are keyed by the core's current frame number, and the frame's list is created on
        // first use, so several events can become active on the same frame.
        int iCurrFrame = sceneCore.iCurrSelfFrameNumber;
		if(!sceneCore.eventSycns.ContainsKey(iCurrFrame))
		{
		    sceneCore.eventSycns.Add(iCurrFrame, new List<EventSync>());
		}

        EventSync eventSync = new EventSync();
        eventSync.iEventId = scene_event.iEventId;
        eventSync.iState = EEventStatus.EActive;
		eventSync.iActiveTime = iCurrFrame;
        eventSync.bornPos = scene_event.bornPos;
        eventSync.bornDir = scene_event.bornDir;
        eventSync.scale = scene_event.scale;
        eventSync.eventType = scene_event.eventType;
        eventSync.strModel = scene_event.strModel;
        eventSync.strTriggerParms = scene_event.strParms;
        eventSync.strNextPartition = scene_event.strNextPartition;
        eventSync.strNextConvey = scene_event.strNextConvey;
        eventSync.fTriggerRadius = scene_event.fTriggerRadius;
		sceneCore.eventSycns[iCurrFrame].Add(eventSync);
    }

    // 事件触发
    private bool EventTrigger(EEventType type, object[] parms)
    {
        // Only EBornMonster is handled, with its first parameter parsed as a partition number;
        // int.Parse throws on text that is not numeric. Every event type reports true.
        switch (type)
        {
            case EEventType.EBornMonster:
                {
                    LoadPartitionMonster(int.Parse(parms[0].ToString())); 
                    Debuger.LogError(string.Format("召唤分区:{0}", sceneCore.iCurrPartition));
                    break;
                }

        }

        return true;
    }


    // 怪物死亡
    private void SceneUnitDeath(DomeUnitCore unit, Vector3 pos)
    {
        // Local player death starts the relive timer with the current and allowed relive counts.
        // Pets go to PetManager, and towers are ignored.
        if (unit.iRealId == sceneCore.LocalPlayerId)
        {
            Control.eventTimerManager.Add(new HandlePlayerDieTimer(iCurrReliveTime, currSceneData.iReliveTime, 2, true));
        }
        else
        {
            if (unit.uType == EUnitType.EPet)
            {
                PetManager.HandleCurrPetDeath(unit.iRealId);
            }
            else if (unit.uType != EUnitType.ETower)
            {
                // Awards are produced for every non-tower, non-pet death, whether or not the unit
                // is in allMonster.
                Control.monsterManager.ProduceAward(currSceneData.iCompleteTime, unit.iBaseId, pos);
                // 普通怪物死亡
                if (allMonster.Contains(unit.iRealId))
                {
                    allMonster.Remove(unit.iRealId);

                    if (sceneCore.bSmallType == (byte)CheckpointType.EDestroyTower)
                    {
                        return;
                    }
                    // 是boss，战斗结束
                    if (unit.iSmallType == 3)
                    {
                        DisplayCompleteFuben();
                        return;
                    }

                    // Partitions advance only when no staggered spawn is pending and nothing is
                    // still loading. For example, in partition 2 of 4 with two monsters alive, one
                    // death leaves one and loads partition 3 early (except in escort levels),
                    // while the last death calls FinishPartition.
                    if (fBornMonsterDuration < 0.0f && loadingMonster.Count <= 0)
                    {
                        // 怪物击败
                        if (allMonster.Count <= 0)
                        {
                            FinishPartition();
                        }
                        else if (allMonster.Count <= 1 && sceneCore.iCurrPartition < sceneCore.iEndPartition)
                        {
                            if (sceneCore.bSmallType == (byte)CheckpointType.EEscort)
                            {
                                return;
                            }
                            LoadPartitionMonster(sceneCore.iCurrPartition + 1);
                        }
                    }

                }
            }
        }
    }

    // 人物HP更改
    public void UnitHpChangeDelegate(DomeUnitCore unit, EnumAttrType type, int currhp, int maxhp)
    {
        // The player's HP ratio is sent as a truncated percentage, so 0.457 becomes 45. A tower in
        // a destroy-tower level raises the warning on every HP change at or below 20%.
        float hp_rate = unit.CombatPart.CurrHpRatio;
        if (unit.uType == EUnitType.EPlayer)
        {
            CheckCondition(EConditionType.EHpMoreThan, new double[] { (int)(hp_rate*100) });
            sceneCore.ModifyLocalPlayerHp(currhp, maxhp);
        }
        else if(unit.uType == EUnitType.ETower)
        {
            switch ((CheckpointType)currSceneData.iSmallType)
            {
                case CheckpointType.EDestroyTower:
                    if (hp_rate <= 0.2f)
                    {
                        Control.fightGUI.SetSpecialWarning(WarningType.ETwenty, 4);
                    }
                    break;
            }
        }
    }

    // boss位置更新
    private DomeUnitCore curr_boss_unit = null;
    /// <summary>
    /// current_pos is the smoothed camera target, and target_pos is the boss's raw position each
    /// frame.
    /// </summary>
    private Vector3 current_pos, target_pos;
    /// <summary>
    /// Setting a boss places the smoothed point on it, so smoothing starts from the boss and not
    /// from an old target; FreeScene sets it to null.
    /// </summary>
    public DomeUnitCore Curr_Boss_Unit
    {
        set 
        { 
            curr_boss_unit = value;
            if(curr_boss_unit != null)
            {
                current_pos = curr_boss_unit.Position.CurrPosition;
            }
        }        
    }

    private Vector3 camera_to_player;
    private Vector3 player_to_monster;

    private Vector3 velocity = Vector3.zero;
    private const float NORMAL_SMOOTH_TIME = 0.8f;
    private const float SPEC_SMOOTH_TIME = 3.0f;
    private float fSmoothTime = 1.0f;
    private float fSpecSmoothStart = -1.0f;
    /// <summary>
    /// Boss levels only. Smoothing normally uses 0.8 seconds. When the boss is beside or behind the
    /// player as seen from the camera (dot product ≤ 0), a 3-second window of 3.0-second smoothing
    /// starts; a trigger at t=10 lasts until t=13 and then can fire again. velocity persists
    /// between calls.
    /// </summary>
    public bool CheckBossPos(Transform lookAt,Vector3 cameraPos, ref Vector3 target)
    {
        if (sceneCore.bSmallType == (byte)CheckpointType.EBoss)
        {
            if (curr_boss_unit != null && curr_boss_unit.Position != null)
            {
                target_pos = curr_boss_unit.Position.CurrPosition;
                fSmoothTime = NORMAL_SMOOTH_TIME;

                camera_to_player = lookAt.position - cameraPos;
                camera_to_player.y = 0.0f;
                player_to_monster = target_pos - lookAt.position;
                player_to_monster.y = 0.0f;
                if (Vector3.Dot(camera_to_player, player_to_monster) <= 0.0f && fSpecSmoothStart == -1.0f)
                {
                    fSpecSmoothStart = Time.time;
                }

                if (fSpecSmoothStart != -1.0f)
                {
                    if (Time.time - fSpecSmoothStart < SPEC_SMOOTH_TIME)
                    {
                        fSmoothTime = SPEC_SMOOTH_TIME;
                    }
                    else
                    {
                        fSpecSmoothStart = -1.0f;
                    }
                }

                current_pos.x = Mathf.SmoothDamp(current_pos.x, target_pos.x, ref velocity.x, fSmoothTime);
                current_pos.y = Mathf.SmoothDamp(current_pos.y, target_pos.y, ref velocity.y, fSmoothTime);
                current_pos.z = Mathf.SmoothDamp(current_pos.z, target_pos.z, ref velocity.z, fSmoothTime);
                target = current_pos;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// One-shot flag per level, reset by FreeScene.
    /// </summary>
    private bool hadEnterSceneBoss = false;
    private void EnterSceneBoss(DomeUnitCore unit, bool is_in)
    {
        // Boss levels instead follow the boss through CheckBossPos. Elsewhere, the first entry
        // into the boss area switches the camera to the boss angle, distance and height, and
        // leaving the area does not restore them.
        if (sceneCore.bSmallType == (byte)CheckpointType.EBoss)
        {
            return;
        }
        if (is_in && !hadEnterSceneBoss)
        {
            hadEnterSceneBoss = true;
            mainCameraScript.SetAngle(currSceneData.fBossCameraAngle);
            mainCameraScript.SetDist(currSceneData.fBossCameraDist);
            mainCameraScript.SetCameraHeight(currSceneData.fBossCameraHeight);
            mainCameraScript.SmoothTime = 2.0f;
        }
    }

    /// <summary>
    /// Partition-bound events by event id, refilled by each LoadCurrSceneEvents call.
    /// </summary>
    private Dictionary<int, SceneEvent> allSceneEvent = new Dictionary<int, SceneEvent>();
}
