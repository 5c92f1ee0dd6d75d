/*
 * Loads the chapter, scene, clear-condition, reward and tip tables from .dat files into static
 * collections, merges saved progress from PlayerPrefs, and draws one chapter's checkpoints as a
 * scrolling list with paging and fight buttons. LoadAllSceneDataFromDat has to run before anything
 * reads allScenesData or allChapters, because it rebuilds both and attaches each checkpoint scene
 * to its chapter. A scene's iApp holds its state: -1 is locked, 0 is open but not cleared, and a
 * positive value is cleared with that many stars. ModifySceneApp raises iApp and unlocks the next
 * checkpoint, and SaveSceneState writes the states back. Init picks a chapter and SetCurrChapter
 * scrolls to a row, after which Draw, Window and GUIEvent drive the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

public class ChooseFubenGUI : IGUI
{
    #region 常量属性
    /// <summary>
    /// Number of checkpoint rows that fit before SetCurrChapter scrolls the list. With 4, a target
    /// row at index 5 is scrolled up by 5 - 4 + 1 = 2 row heights, so it becomes the last visible
    /// row.
    /// </summary>
    const int PET_PAG_SHOW_SCENE = 4; //宠物页面显示场景数量

    /// <summary>
    /// Stars drawn for each cleared checkpoint. DrawCheckpoints fills as many as iApp says, so iApp
    /// 2 draws three empty stars and fills two of them.
    /// </summary>
    const int MAX_STAR = 3;//最大星级

    /// <summary>
    /// Has no initializer, so it is 0 unless something assigns it. LoginGuideScene enters this
    /// scene, and OnCompleteFubenGUI skips the finish gift trigger for it.
    /// </summary>
    public static int iGuideScene;//场景Id
    /// <summary>
    /// Scene entered by LoginMainScene.
    /// </summary>
    public static int iMainScene = 1000;//场景Id
    /// <summary>
    /// Scene whose cleared state IsFinishDxLBFuben reports.
    /// </summary>
    public static int iDxLBScene = 2102;

    #endregion

    #region 静态变量
    /// <summary>
    /// 全部场景数据的字典
    /// </summary>
    public static Dictionary<int, Scene> allScenesData = new Dictionary<int, Scene>();

    /// <summary>
    /// 所有章节
    /// </summary>
    public static List<Chapter> allChapters = new List<Chapter>();

    /// <summary>
    /// Tip text by id. LoadAllTips rebuilds it and GetTips reads it.
    /// </summary>
    public static Dictionary<int, string> allSceneTips = new Dictionary<int,string>();

    /// <summary>
    /// 当前章节索引
    /// </summary>
    private static int iCurrChapterIndex = -1;

    /// <summary>
    /// Highest chapter index the player has reached; -1 means it has not been worked out yet, so
    /// Init scans the saved progress once. It is static like iCurrChapterIndex, so both survive
    /// between instances of this screen. ModifySceneApp moves both forward when a new chapter
    /// opens, and this value also gates the right-page button.
    /// </summary>
    private static int iMaxChapterIndex = -1;
    #endregion

    #region 成员变量
    /// <summary>
    /// Detail window opened by event 3. While it is shown, Window draws only the background and
    /// none of the buttons.
    /// </summary>
    private FubenInfoGUI fubenInfoGUI;

    private GUIResource guiRes;
    private GuiData gdata;

    /// <summary>
    /// 当前章节
    /// </summary>
    private Chapter currChapter;

    /// <summary>
    /// 当前点击的场景
    /// </summary>
    private Scene clickScene;

    /// <summary>
    /// Vertical scroller over the list area. Its CurrSlidePos shifts every row that DrawCheckpoints
    /// draws.
    /// </summary>
    private Slide slide;

    /// <summary>
    /// Horizontal step between star icons, taken from the gap between two layout rects in Init.
    /// </summary>
    private float fStarWidth;

    /// <summary>
    /// Chapter id requested by the caller, or -1 for none. Init turns it into an index into
    /// allChapters.
    /// </summary>
    private int iChapterId;
    /// <summary>
    /// Scene id to scroll to. With -1, SetCurrChapter scrolls to the last checkpoint in the
    /// unlocked run at the start of the chapter.
    /// </summary>
    private int iSceneId;
    
    #endregion

    /// <summary>
    /// Only stores the requested ids. Nothing is looked up until Init runs.
    /// </summary>
    public ChooseFubenGUI(int chapter = -1, int scene = -1)
    {
        iChapterId = chapter;
        iSceneId = scene;
    }
    
    #region 公共静态方法/////////////////////
    /// <summary>
    /// 副本失败
    /// </summary>
    public static void OpenFailedFubenGUI()
    {
        // The result window opens first, and then the failure gift trigger fires with the current
        // scene's base id as its key.
        OpenSceneFaiedGUI();
        MyGiftTipManager.TriggerGift(S._("通关失败"), GiftTip.ETrigger.EFailScene, SceneManager.sceneCore.iBaseId.ToString(), null, null);
    }

    /// <summary>
    /// 完成
    /// </summary>
    public static void OnCompleteFubenGUI()
    {
        // The result window opens before any gift trigger, and OpenSceneCompleteGUI also starts
        // the finish music.
        OpenSceneCompleteGUI();

        // The guide scene never fires the finish gift trigger. Every other scene passes its base
        // id as the key.
        if (SceneManager.sceneCore.iBaseId != iGuideScene)
        {
            if (MyGiftTipManager.TriggerGift(S._("通关成功"), GiftTip.ETrigger.EFinishScene, SceneManager.sceneCore.iBaseId.ToString(), null, null))
            {
                return;
            }
        }
    }
    
    /// <summary>
    /// 场景通关
    /// </summary>
    public static void OpenSceneCompleteGUI()
    {
        //有结算界面就不创建新的
        if (Control.guiManager.FindGUI(53) != null)
            return;
        // Music only plays on the success path. OpenSceneFaiedGUI opens the window without any
        // music call.
        Control.audioManager.PlayMusic(EMUSIC_TYPE.EMUSIC_FINISH);
        Control.guiManager.OpenGUI(new CompleteFubenGUI(true));
    }

    /// <summary>
    /// 场景失败
    /// </summary>
    public static void OpenSceneFaiedGUI()
    {
        //有结算界面就不创建新的
        if (Control.guiManager.FindGUI(53) != null)
            return;
        Control.guiManager.OpenGUI(new CompleteFubenGUI(false));
    }

    /// <summary>
    /// 进入新手场景
    /// </summary>
    public static void LoginGuideScene()
    {
        // Does nothing if the scene table has no entry for this id, for example before
        // LoadAllSceneDataFromDat has run.
        if (allScenesData.ContainsKey(iGuideScene) == true)
            Control.sceneManager.LoginScene(allScenesData[iGuideScene]);
    }

    /// <summary>
    /// 进入主城场景
    /// </summary>
    public static void LoginMainScene()
    {
        if (allScenesData.ContainsKey(iMainScene) == true)
        {
            Control.sceneManager.LoginScene(allScenesData[iMainScene]);
            // Hands a new MainGUI to SceneManager.toOpenGUI rather than opening it through
            // guiManager. This only happens when the main scene exists.
            SceneManager.toOpenGUI = new MainGUI();
        }
    }

    /// <summary>
    /// 是否完成大侠论剑副本
    /// </summary>
    public static bool IsFinishDxLBFuben
    {
        get
        {
            if (allScenesData.ContainsKey(iDxLBScene) == true)
                return (allScenesData[iDxLBScene].iApp > 0);
            // A missing scene counts as finished, so a table without this id makes the property
            // true.
            return true;
        }
    }
    #region 关于场景

    /// <summary>
    /// 修改场景通关等级
    /// </summary>
    /// <param name="scene_id">场景Id</param>
    /// <param name="app">通关等级</param>
    public static void InitSceneApp(int scene_id, int app)
    {
        // Overwrites the state directly and ignores unknown ids. Unlike ModifySceneApp, it unlocks
        // nothing, checks no missions and can lower the value.
        if (allScenesData.ContainsKey(scene_id) == true)
        {
            allScenesData[scene_id].iApp = app;
        }
    }

    /// <summary>
    /// 更改场景通关等级
    /// </summary>
    /// <param name="scene_id"></param>
    /// <param name="app"></param>
    public static void ModifySceneApp(int scene_id, int app)
    {
        // Tracks the chapter's position in allChapters, because foreach gives no index; pos + 1 is
        // then the next chapter.
        int pos = 0;
        foreach (Chapter chapter in allChapters)
        {
            //查找场景 
            Scene scene = null;
            // The break below leaves only this inner loop, so the remaining chapters are still
            // scanned after the scene is found.
            for (int i = 0; i < chapter.checkpoints.Count; i++)
            {
                if (chapter.checkpoints[i].iSceneID == scene_id)
                {
                    scene = chapter.checkpoints[i];
                    // Any positive result unlocks the following checkpoint, but only if it is
                    // still locked (-1). An open or cleared one is left alone, so the
                    // daily-mission count goes up once per newly opened checkpoint.
                    if (app > 0)
                    {
                        //解锁下一个副本
                        if (i + 1 < chapter.checkpoints.Count)
                        {
                            if (chapter.checkpoints[i + 1].iApp < 0)
                            {
                                chapter.checkpoints[i + 1].iApp = 0;
                                // 副本开启
                                RewardManager.CheckDayMiisionCondition(DayMissionType.EOpenCheckpoint, 1);
                            }
                        }
                        else //解锁下个章节的副本
                        {
                            // Runs when the cleared scene is the last in its chapter. For example,
                            // clearing the last checkpoint of chapter index 2 sets chapter 3's
                            // first checkpoint to 0 and sets both chapter indexes to 3, so the
                            // screen opens on the new chapter. If that checkpoint is already open,
                            // nothing changes.
                            int nextIndex = pos + 1;
                            if (allChapters.Count > nextIndex && allChapters[nextIndex].checkpoints != null && allChapters[nextIndex].checkpoints.Count > 0 && allChapters[nextIndex].checkpoints[0].iApp < 0)
                            {
                                allChapters[nextIndex].checkpoints[0].iApp = 0;
                                RewardManager.CheckDayMiisionCondition(DayMissionType.EOpenCheckpoint, 1);

                                iMaxChapterIndex = nextIndex;
                                iCurrChapterIndex = iMaxChapterIndex;
                            }
                        }

                        RewardManager.CheckAchieveMiisionCondition(AchievementType.EFinishCheckpoint, scene.iSceneID, 0);

                        // scene.iApp still holds the old value here, because it is raised further
                        // down. Clearing a scene that was not cleared before sets the record flag
                        // in memory and in PlayerPrefs. LoadSceneRecord reads nothing without that
                        // flag.
                        if (scene.iApp <= 0 && Control.isHadRecord == false)
                        {
                            Control.isHadRecord = true;
                            PlayerPrefs.SetInt(RecordId.IS_EXIST_RECORD, 1);
                        }
                    }

                    //更改成绩
                    if (scene.iApp < app)
                    {
                        // With app 0, a locked scene (-1) only becomes open, and no star gain is
                        // reported.
                        if (app != 0)
                        {
                            RewardManager.CheckAchieveMiisionCondition(AchievementType.ECheckpointSumApp, (app - scene.iApp), 0);
                        }
                        scene.iApp = app;
                    }

                    // Stops scanning this chapter once the scene is handled. The outer loop still
                    // goes on and still increments pos.
                    break;
                }
            }

            pos++;
        }
    }

    /// <summary>
    /// 保存场景状态
    /// </summary>
    public static void SaveSceneState()
    {
        if (allChapters != null)
        {
            // Builds entries of the form "id,app,time" joined by '|'. For example, two open scenes
            // give "101,3,45|102,0,0".
            string state = string.Empty;
            foreach (Chapter chapter in allChapters)
            {
                List<Scene> scenes = chapter.checkpoints;
                if (scenes == null)
                    continue;

                foreach (Scene scene in scenes)
                {
                    // Locked scenes are not written. On load, any scene absent from the string
                    // starts at -1, which gives the same state back.
                    if (scene == null || scene.iApp < 0)
                        continue;
                    if (state != string.Empty)
                    {
                        state += "|";
                    }
                    state += string.Format("{0},{1},{2}", scene.iSceneID, scene.iApp, scene.iCompleteTime);
                }
            }
            // Written even when no scene is open, which stores an empty string.
            PlayerPrefs.SetString(RecordId.SCENE_STATE, state);
        }
    }

    /// <summary>
    /// 加载所有场景数据
    /// </summary>
    public static void LoadAllSceneDataFromDat()
    {
        // Chapters are loaded before the scene loop, because that loop adds each checkpoint to
        // allChapters. The saved record and the awards are also read first, so each scene can take
        // its state and rewards as it is created.
        LoadSceneConditionDes();
        LoadSceneCondition();
        LoadAllChapters();

        Dictionary<int, int> state = new Dictionary<int, int>();//记录<场景Id>与场景状态
        Dictionary<int, int> complete_time = new Dictionary<int, int>();//记录<场景Id>与完成时间
        // Both maps are keyed by scene id. They stay empty if the record flag is off, and then
        // every scene starts locked.
        LoadSceneRecord(ref state, ref complete_time);

        Dictionary<int, SceneAward> sceneAwards = new Dictionary<int, SceneAward>();
        LoadSceneAward(ref sceneAwards);

        // A new dictionary replaces the old one on every load, so a second load does not mix old
        // and new scenes.
        allScenesData = new Dictionary<int, Scene>();
        FileIO f = new FileIO("ti_scene.dat");
        // If the file is missing, allScenesData stays empty and every chapter keeps an empty
        // checkpoint list. The tips are still loaded.
        if (f.CheckFile() == true)
        {
            try
            {
                // Fields are read in exactly this sequence for each record. A layout mismatch
                // shifts every later field and usually ends in an exception, which the catch below
                // logs before it stops the loop.
                int count = f.GetShort();
                Debuger.Log("ti_scene count = " + count);
                for (int i = 0; i < count; i++)
                {
                    Scene sceneData = new Scene();
                    sceneData.iSceneID = f.GetInt();
                    sceneData.strIcon = Resource.GetResourceName(f.GetInt());
                    sceneData.strTag = f.GetString();
                    sceneData.strName = f.GetString();
                    sceneData.iBigType = (ComponentEngine.ESceneType)f.GetByte();
                    sceneData.iSmallType = f.GetByte();
                    sceneData.iChapter = f.GetInt();
                    sceneData.strResource = Resource.GetResourceName(f.GetInt());
                    sceneData.musicMode = f.GetByte();
                    sceneData.fMusicInterval = f.GetShort();
                    sceneData.strBgMusic = f.GetString();
                    sceneData.iRegenTime = f.GetInt();
                    sceneData.strSpMusic = f.GetString();
                    sceneData.iJingtouTexie = f.GetInt();

                    //场景初始摄像机俯仰,方位,远近距离
                    string[] camera_angle = f.GetString().Split(',');
                    // Each camera string needs at least three comma-separated numbers. Invariant
                    // culture makes "12.5" parse the same in every locale. Fewer parts throw,
                    // which ends the whole load with only the scenes read so far.
                    sceneData.fCameraDist = float.Parse(camera_angle[0], CultureInfo.InvariantCulture);
                    sceneData.fCameraAngle = float.Parse(camera_angle[1], CultureInfo.InvariantCulture);
                    sceneData.fCameraHeight = float.Parse(camera_angle[2], CultureInfo.InvariantCulture);

                    //场景Boss出生摄像机俯仰,方位,远近距离
                    camera_angle = f.GetString().Split(',');
                    sceneData.fBossCameraDist = float.Parse(camera_angle[0], CultureInfo.InvariantCulture);
                    sceneData.fBossCameraAngle = float.Parse(camera_angle[1], CultureInfo.InvariantCulture);
                    sceneData.fBossCameraHeight = float.Parse(camera_angle[2], CultureInfo.InvariantCulture);

                    //场景跟随近点远点特效
                    sceneData.SetCameraEffect(f.GetString());

                    sceneData.fBornMonsterDuration = f.GetFloat();
                    sceneData.bornPos = Utils.ProcessPos(f.GetString());
                    sceneData.bornDir = Utils.ProcessPos(f.GetString());

                    //波数
                    sceneData.iStartPartition = f.GetInt();
                    // A start partition of zero or less becomes 10.
                    if (sceneData.iStartPartition <= 0)
                    {
                        sceneData.iStartPartition = 10;
                    }
                    sceneData.iEndPartition = f.GetInt();
                    sceneData.iNeedTili = f.GetByte();
                    sceneData.iNeedPower = f.GetInt();
                    sceneData.SetLoginTips(f.GetString());
                    sceneData.SetCondition(f.GetString(), f.GetInt());
                    sceneData.iReliveTime = f.GetShort();
                    sceneData.iReliveConsume = f.GetInt();
                    sceneData.IsShowWarnEffect = f.GetByte() == 1;
                    sceneData.iMagicSkillId = f.GetInt();
                    sceneData.strDes = f.GetString();
                    //修改状态
                    sceneData.iApp = -1;

                    // Saved state overrides the -1 default. A scene missing from the record stays
                    // locked.
                    if (state.ContainsKey(sceneData.iSceneID) == true)
                    {
                        sceneData.iApp = state[sceneData.iSceneID];
                    }
                    if (complete_time.ContainsKey(sceneData.iSceneID) == true)
                    {
                        sceneData.iCompleteTime = complete_time[sceneData.iSceneID];
                    }

                    // All three reward fields are resolved only for scenes that have an award
                    // entry. Other scenes keep whatever defaults Scene gives them.
                    if (sceneAwards.ContainsKey(sceneData.iSceneID) == true)
                    {
                        sceneData.firstCompleteReward = RewardManager.GetRewardInfo(sceneAwards[sceneData.iSceneID].iFirstAward);
                        sceneData.dropReward = RewardManager.GetRewardInfo(sceneAwards[sceneData.iSceneID].iDropAward);
                        sceneData.completeReward = RewardManager.GetRewardInfo(sceneAwards[sceneData.iSceneID].iCompleteAward);
                    }

                    // If two records share an id, the dictionary keeps the first one.
                    if (allScenesData.ContainsKey(sceneData.iSceneID) == false)
                    {
                        allScenesData.Add(sceneData.iSceneID, sceneData);
                    }

                    //添加场景到章节中
                    if (sceneData.iBigType != ComponentEngine.ESceneType.ECheckpoint)
                        continue;

                    // Checkpoints are appended in file order. That order is the row order on
                    // screen and the unlock order that ModifySceneApp follows.
                    foreach (Chapter chapter in allChapters)
                    {
                        if (chapter.iChapterID == sceneData.iChapter)
                        {
                            chapter.checkpoints.Add(sceneData);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A bad record stops the loop. Scenes read before it stay loaded.
                Debuger.Log(ex.ToString());
            }
            f.Close();
        }
        // Rewards were already resolved into each scene, so the temporary award map is dropped.
        sceneAwards.Clear();
        sceneAwards = null;

        LoadAllTips();
    }

    private static void LoadSceneRecord(ref Dictionary<int, int> state, ref Dictionary<int, int> complete_time)
    {
        // No saved progress is read unless the record flag is set, which ModifySceneApp does on
        // the first clear.
        if (Control.isHadRecord == false)
            return;
        string str_record = PlayerPrefs.GetString(RecordId.SCENE_STATE);
        if (str_record != null)
        {
            string[] all_scenes = str_record.Split('|');
            // Entries are split on '|' and then on ',', matching the format that SaveSceneState
            // writes.
            if (all_scenes != null || all_scenes.Length >= 1)
            {
                foreach (string one_scene in all_scenes)
                {
                    if (one_scene == null)
                        continue;
                    string[] one_val = one_scene.Split(',');
                    // An entry needs at least an id and a state. The third field, the completion
                    // time, is optional, so two-field entries load without a time.
                    if (one_val == null || one_val.Length < 2)
                    {
                        continue;
                    }
                    // A number that fails to parse skips only that entry, and the catch below
                    // swallows the error.
                    try
                    {
                        int sceneId = int.Parse(one_val[0]);
                        int app = int.Parse(one_val[1]);
                        if (state.ContainsKey(sceneId) == true)
                            state[sceneId] = app;
                        else
                            state.Add(sceneId, app);

                        if (one_val.Length > 2)
                        {
                            int completeTime = int.Parse(one_val[2]);
                            if (complete_time.ContainsKey(sceneId) == true)
                                complete_time[sceneId] = completeTime;
                            else
                                complete_time.Add(sceneId, completeTime);
                        }

                        // Runs for every parsed entry, whatever its state value, so restored
                        // progress is re-checked against achievements at load time.
                        RewardManager.CheckAchieveMiisionCondition(AchievementType.EFinishCheckpoint, sceneId, 0);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }
    }

    private static void LoadSceneCondition()
    {
        FileIO f = new FileIO("ti_tongguan_tiaojian.dat");
        if (f.CheckFile() == true)
        {
            try
            {
                // Replaced before reading, so the conditions from an earlier load do not survive a
                // reload.
                Scene.Conditions = new Dictionary<int, ComponentEngine.BaseCondition>();
                int count = f.GetShort();
                Debuger.Log("ti_tongguan_tiaojian count = " + count);
                for (int i = 0; i < count; i++)
                {
                    int conditionId = f.GetInt();
                    // The type read from the file picks which condition class is created. The
                    // parameters that follow are read the same way for every type.
                    ComponentEngine.EConditionType condition_type = (ComponentEngine.EConditionType)f.GetShort();
                    ComponentEngine.BaseCondition baseCondition = null;
                    switch (condition_type)
                    {
                        case ComponentEngine.EConditionType.EInTime://时间限制
                            baseCondition = new ComponentEngine.InTimeCondition();
                            break;
                        case ComponentEngine.EConditionType.EKillMonster://击杀怪物
                            baseCondition = new ComponentEngine.KillMonsterConditon();
                            break;
                        case ComponentEngine.EConditionType.EBattleNumber://筹战次数
                            baseCondition = new ComponentEngine.BattleNumberConditon();
                            break;
                        case ComponentEngine.EConditionType.EBackHitMoreThan://完成回击数
                            baseCondition = new ComponentEngine.BackHitMoreThanConditon();
                            break;
                        case ComponentEngine.EConditionType.EHpMoreThan://剩余血量百分比
                            baseCondition = new ComponentEngine.HpMoreThanCondition();
                            break;
                        case ComponentEngine.EConditionType.EHurtTimeLessThan://被攻击次数
                            baseCondition = new ComponentEngine.HurtTimeLessThanConditon();
                            break;
                        case ComponentEngine.EConditionType.EDestroyTower://摧毁塔
                            baseCondition = new ComponentEngine.DestroyTowerConditon();
                            break;
                        case ComponentEngine.EConditionType.EFinishEscort://通关护送
                            baseCondition = new ComponentEngine.FinishEscortConditon();
                            break;
                        case ComponentEngine.EConditionType.EUseSkill://使用技能
                            baseCondition = new ComponentEngine.UseSkillCondition();
                            break;
                        case ComponentEngine.EConditionType.EWithFashion://时装
                            baseCondition = new WithFashionCondition();
                            break;
                        case ComponentEngine.EConditionType.EWithPet://特定宠物
                            baseCondition = new WithPetCondition();
                            break;
                        case ComponentEngine.EConditionType.EWithPetCount://宠物个数
                            baseCondition = new WithPetCountConditon();
                            break;
                        case ComponentEngine.EConditionType.EFinishFuben://完成副本
                            baseCondition = new ComponentEngine.FinishFubenConditon();
                            break;
                        case ComponentEngine.EConditionType.EShiftTimeLessThan://残影持续时间是否小于
                            baseCondition = new ComponentEngine.ShiftTimeLessThanConditon();
                            break;
                        case ComponentEngine.EConditionType.EOutTime://时间限制
                            baseCondition = new ComponentEngine.OutTimeCondition();
                            break;
                        case ComponentEngine.EConditionType.EHurtTimeMoreThan://被攻击次数大于
                            baseCondition = new ComponentEngine.HurtTimeMoreThanConditon();
                            break;
                        case ComponentEngine.EConditionType.EHpLessThan://剩余血量百分比
                            baseCondition = new ComponentEngine.HpLessThanCondition();
                            break;
                        case ComponentEngine.EConditionType.EShiftTimeMoreThan://残影持续时间是否大于
                            baseCondition = new ComponentEngine.ShiftTimeMoreThanConditon();
                            break;
                        case ComponentEngine.EConditionType.ELoseTower://丢失塔
                            baseCondition = new ComponentEngine.LoseTowerConditon();
                            break;
                        default:
                            // An unknown type consumes two bytes and three strings, the same
                            // fields a known type reads. This keeps the reader aligned with the
                            // next record, and the id is simply not added.
                            f.GetByte();
                            f.GetByte();
                            f.GetString();
                            f.GetString();
                            f.GetString();
                            continue;
                    }
                    // Stores the type read from the file on the condition object.
                    baseCondition.Type = condition_type;
                    //星级
                    baseCondition.iStar = f.GetByte();
                    //当成功后是否通关
                    baseCondition.EndFubenWhenDone = (f.GetByte() == 1);
                    // The three parameter strings are handed to the condition class, which decides
                    // how to interpret them.
                    baseCondition.InitParm(f.GetString(), f.GetString(), f.GetString());

                    // For duplicate condition ids, the last record wins. The scene table does the
                    // opposite and keeps the first.
                    if (Scene.Conditions.ContainsKey(conditionId) == true)
                    {
                        Scene.Conditions[conditionId] = baseCondition;
                    }
                    else
                    {
                        Scene.Conditions.Add(conditionId, baseCondition);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debuger.Log(ex.ToString());
            }
        }
    }

    private static void LoadSceneConditionDes()
    {
        FileIO f = new FileIO("ti_tongguan_miaoshu.dat");
        if (f.CheckFile() == true)
        {
            try
            {
                // Condition descriptions are keyed by condition type, and for repeated types the
                // last entry wins.
                ComponentEngine.BaseCondition.ConditionCof = new Dictionary<ComponentEngine.EConditionType, string>();
                int count = f.GetShort();
                Debuger.Log("ti_tongguan_miaoshu count = " + count);
                for (int i = 0; i < count; i++)
                {
                    ComponentEngine.EConditionType eType = (ComponentEngine.EConditionType)f.GetShort();
                    string str_cof = f.GetString();
                    if (ComponentEngine.BaseCondition.ConditionCof.ContainsKey(eType) == true)
                    {
                        ComponentEngine.BaseCondition.ConditionCof[eType] = str_cof;
                    }
                    else
                    {
                        ComponentEngine.BaseCondition.ConditionCof.Add(eType, str_cof);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debuger.Log(ex.ToString());
            }
        }
    }

    private static void LoadAllChapters()
    {
        // Cleared even when the file is missing, so a failed load leaves no chapters. Init and
        // SetCurrChapter then have nothing to show.
        allChapters = new List<Chapter>();
        FileIO f = new FileIO("ti_pianzhang.dat");
        if (f.CheckFile() == true)
        {
            try
            {
                int count = f.GetShort();
                Debuger.Log("ti_pianzhang count = " + count);
                for (int i = 0; i < count; i++)
                {
                    Chapter chapter = new Chapter();
                    chapter.iChapterID = f.GetInt();
                    chapter.strName = f.GetString();
                    chapter.strIcon = f.GetString();
                    // A fourth string in each record is read and thrown away to keep the reader in
                    // position.
                    f.GetString();
                    chapter.checkpoints = new List<Scene>();
                    allChapters.Add(chapter);
                }
            }
            catch (System.Exception ex)
            {
                Debuger.Log(ex.ToString());
            }
        }
    }

    private static void LoadSceneAward(ref Dictionary<int, SceneAward> sceneAwards)
    {
        FileIO f = new FileIO("ti_scene_jiangli.dat");
        if (f.CheckFile() == true)
        {
            try
            {
                int count = f.GetShort();
                Debuger.Log("ti_scene_jiangli count = " + count);
                for (int i = 0; i < count; i++)
                {
                    SceneAward award = new SceneAward();
                    award.iScene = f.GetInt();
                    award.iFirstAward = f.GetInt();
                    award.iCompleteAward = f.GetInt();
                    award.iDropAward = f.GetInt();
                    // For duplicate scene ids, the last award record wins.
                    if (sceneAwards.ContainsKey(award.iScene) == true)
                    {
                        sceneAwards[award.iScene] = award;
                    }
                    else
                    {
                        sceneAwards.Add(award.iScene, award);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debuger.Log(ex.ToString());
            }
        }
    }

    private static void LoadAllTips()
    {
        // Rebuilt on each load, so a missing file leaves no tips and GetTips returns empty
        // strings.
        allSceneTips = new Dictionary<int, string>();
        FileIO f = new FileIO("ti_tishi.dat");
        if (f.CheckFile() == true)
        {
            try
            {
                int count = f.GetShort();
                Debuger.Log("ti_tishi = " + count);
                for (int i = 0; i < count; i++)
                {
                    int id = f.GetInt();
                    string content = f.GetString();
                    if (allSceneTips.ContainsKey(id) == true)
                    {
                        allSceneTips[id] = content;
                    }
                    else
                    {
                        allSceneTips.Add(id, content);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debuger.Log(ex.ToString());
            }
            f.Close();
        }
    }
    #endregion

    /// <summary>
    /// Returns an empty string for an unknown id.
    /// </summary>
    public static string GetTips(int id)
    {
        if (allSceneTips.ContainsKey(id) == true)
        {
            return allSceneTips[id];
        }
        return string.Empty;
    }
    #endregion


    /// <summary>
    /// 获取场景所需战力
    /// </summary>
    public static int GetSceneNeedFight(int id)
    {
        if (allScenesData.ContainsKey(id) == true)
        {
            return allScenesData[id].iNeedPower;
        }
        // Returns -1 for an unknown id.
        return -1;
    }

    /// <summary>
    /// 场景通关级别
    /// </summary>
    public static int GetSceneApp(int id)
    {
        if (allScenesData.ContainsKey(id) == true)
        {
            return allScenesData[id].iApp;
        }
        // An unknown id returns -1, the same value as a locked scene, so callers cannot tell the
        // two apart.
        return -1;
    }

    public static bool IsSceneFinish(int id)
    {
        if (allScenesData.ContainsKey(id) == true)
        {
            // A scene counts as finished only with at least one star. An open scene (0) and an
            // unknown id both give false.
            return allScenesData[id].iApp > 0;
        }
        return false;
    }

    public static string GetSceneName(int id)
    {
        if (allScenesData.ContainsKey(id))
            return allScenesData[id].strName;
        return string.Empty;
    }

    #region IGUI Members

    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        // Starts hidden. Open sets isShow, and Draw checks it.
        gdata.id = GUIDef.GUI_ChooseFubenGUI;

        this.guiRes = new GUIResource("ChooseFubenGUI");
        gdata.width = this.guiRes.width;
        gdata.height = this.guiRes.height;
        gdata.x = this.guiRes.ox;
        gdata.y = this.guiRes.oy;
        // Both flags go to the GUI manager's data record along with the layout.
        gdata.ForceShowScene = true;
        gdata.isDrawEconomic = true;

        // The slide covers the same rect that DrawCheckpoints opens as its clipping group, so the
        // scroll input and the drawn rows share one area.
        slide = new Slide(guiRes.rects[54], Control.inputManager, -1, SlideType.UpDown);
        fStarWidth = guiRes.rects[30].x - guiRes.rects[29].x;

        //设置场景页面
        if (iChapterId != -1)//指定章节
        {
            // If the requested chapter id is not found, the static index keeps its earlier value.
            for (int i = 0; i < allChapters.Count; i++)
            {
                if (allChapters[i].iChapterID == iChapterId)
                {
                    iCurrChapterIndex = i;
                    break;
                }
            }
        }
        // Runs only while the maximum is still -1. Each chapter whose first checkpoint is unlocked
        // becomes the new maximum, and a locked scene stops that chapter's scan. Chapters without
        // checkpoints are skipped. Example: the first checkpoints of chapters 0 and 1 are open and
        // chapter 2's is locked, so the maximum is 1. The current index is also set to 1, unless a
        // chapter was requested.
        if (iMaxChapterIndex == -1)//本次运行第一次进入关卡系统
        {
            bool bPickCurr = iCurrChapterIndex == -1;
            if (bPickCurr)
                iCurrChapterIndex = 0;//默认显示第一章
            for(int i = 0; i < allChapters.Count; i++)
            {
                if (allChapters[i].checkpoints.Count <= 0)
                    continue;
                foreach (Scene scene in allChapters[i].checkpoints)
                {
                    if (scene.iApp < 0)
                    {
                        break;
                    }
                    if (bPickCurr)
                        iCurrChapterIndex = i;
                    iMaxChapterIndex = i;
                }
            }
        }
        // Must run after the index is settled, because it reads allChapters at that index.
        SetCurrChapter();
    }

    /// <summary>
    /// 设置当前章节
    /// </summary>
    private void SetCurrChapter()
    {
        // Reads the chapter at the static index, so the same chapter shows again when the screen
        // is reopened.
        currChapter = allChapters[iCurrChapterIndex];
        if (currChapter == null)
            return;

        // Defaults to row 0, which is also used when the requested scene is not in this chapter.
        int iCurrIndex = 0;

        //没有指定特点的场景ID，那么就为当前通关打到的最大ID
        if (iSceneId == -1)
        {
            // Walks the unlocked run from the start. Example: iApp values [3, 2, 0, -1] stop at
            // index 3 and leave row 2, the open but uncleared one.
            for (int i = 0; i < currChapter.checkpoints.Count; i++)
            {
                if (currChapter.checkpoints[i].iApp < 0)
                    break;

                iCurrIndex = i;
            }
        }
        else//指定的场景ID
        {
            // Because iSceneId stays on the instance, paging to another chapter searches for the
            // same scene again, normally finds nothing and shows row 0.
            for (int i = 0; i < currChapter.checkpoints.Count; i++)
            {
                if (currChapter.checkpoints[i].iSceneID == iSceneId)
                {
                    iCurrIndex = i;
                    break;
                }
            }
        }


        // Scroll length is the row count times the row height. With 8 rows of height 100, the list
        // is 800 units long.
        slide.MaxLength = currChapter.checkpoints.Count * guiRes.rects[55].height;
        if (iCurrIndex >= PET_PAG_SHOW_SCENE)
        {
            // A negative offset moves the list up so the target row sits in the last visible slot.
            // Example: row 6 with height 100 slides to -300.
            slide.SlideTo(-(guiRes.rects[55].height * (iCurrIndex - PET_PAG_SHOW_SCENE + 1)));
        }
    }

    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        //关闭当前GUI
        if (guiRes != null)
        {
            // Frees the layout resources. With gdata set to null, Action and Draw return at once
            // after closing.
            guiRes.Free();
            guiRes = null;
        }
        gdata = null;
    }

    public void Action()
    {
        // Scrolling only updates while this window has focus.
        if (gdata == null || gdata.isFocus == false)
            return;

        slide.Update();
    }

    public void Draw()
    {
        if (gdata == null || gdata.isShow == false)
            return;
        GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
        // Window draws inside the group, so every rect it uses is relative to the window origin.
        Window(gdata.id);
        GUI.EndGroup();
    }

    void Window(int windowID)
    {
        bool enable = GUI.enabled;

        // The background is drawn first and stays visible while the detail window covers the rest.
        GUI.DrawTexture(guiRes.rects[9], guiRes.images[9]);

        // While the detail window is shown, nothing else is drawn, so none of this screen's
        // buttons can be pressed.
        if (fubenInfoGUI != null && fubenInfoGUI.GetGUIData() != null && fubenInfoGUI.GetGUIData().isShow)
            return;

        //返回按钮
        if (GUI.Button(guiRes.rects[15], string.Empty, CommonStyle.returnBtnStyle) == true)
        {
            GUIEvent(0);
        }

        GUI.DrawTexture(guiRes.rects[53], guiRes.images[53]);
        Graphics.DrawTextureWithPixBorder(guiRes.rects[52], guiRes.images[52], 25);
        //左翻
        GUI.enabled = iCurrChapterIndex > 0;
        if (GUI.Button(guiRes.rects[17], string.Empty, CommonStyle.leftPageBtnStyle))
        {
            GUIEvent(1);
        }
        //右翻
        GUI.enabled = iCurrChapterIndex + 1 <= iMaxChapterIndex;
        if (GUI.Button(guiRes.rects[20], string.Empty, CommonStyle.rightPageBtnStyle))
        {
            GUIEvent(2);
        }
        GUI.enabled = enable;

        if (currChapter == null)
            return;

        //章节名
        MyGUI.Label(guiRes.rects[36], currChapter.strName, CommonText.str22middleStyles[0], 1);

        // Checkpoints are drawn last, on top of the frame and the title.
        DrawCheckpoints(currChapter.checkpoints);
    }

    /// <summary>
    /// 画出场景
    /// </summary>
    /// <param name="checkpoints"></param>
    private void DrawCheckpoints(List<Scene> checkpoints)
    {
        // An empty chapter draws no rows and opens no clipping group.
        if (checkpoints.Count <= 0)
            return;

        // Row rects are given in window coordinates, so the list origin is subtracted to place
        // rows inside the group. The slide position then adds the scroll offset to every row.
        Vector2 slidePos = new Vector2(-guiRes.rects[55].x, slide.CurrSlidePos - guiRes.rects[55].y);

        // Rows outside this rect are clipped.
        GUI.BeginGroup(guiRes.rects[54]);
        for (int i = 0; i < checkpoints.Count; i++)
        {
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[47], slidePos), guiRes.images[47]);

            //关卡编号
            MyGUI.Label(Slide.OffsetRect(guiRes.rects[21], slidePos), checkpoints[i].strTag, CommonText.str24middleStyles[4], 1);
            //标题
            MyGUI.Label(Slide.OffsetRect(guiRes.rects[25], slidePos), checkpoints[i].strName, CommonText.str20leftStyles[16], 1);
            //关卡类型
            switch ((CheckpointType)checkpoints[i].iSmallType)
            {
                case CheckpointType.EBoss:
                    GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[58], slidePos), guiRes.images[51]);
                    break;
                case CheckpointType.EDestroyTower:
                    GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[58], slidePos), guiRes.images[1]);
                    break;
                case CheckpointType.EGuardTower:
                    GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[58], slidePos), guiRes.images[2]);
                    break;
                case CheckpointType.EEscort:
                    GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[58], slidePos), guiRes.images[58]);
                    break;
            }

            // iApp chooses the row layout: above 0 shows stars and a replay button, 0 shows the
            // recommended power and a fight button, and -1 shows a locked label.
            if (checkpoints[i].iApp > 0)//开启且有奖励
            {
                Rect starPos = Slide.OffsetRect(guiRes.rects[29], slidePos);

                for (int j = 0; j < MAX_STAR; j++)
                {
                    GUI.DrawTexture(starPos, guiRes.images[32]);

                    //获取星级
                    if (checkpoints[i].iApp > j)
                    {
                        GUI.DrawTexture(starPos, guiRes.images[29]);
                    }
                    starPos.x += fStarWidth;
                }

                //再战
                if (GUI.Button(Slide.OffsetRect(guiRes.rects[41], slidePos), S._("再战"), CommonStyle.fightAgainBtnStyle) == true)
                {
                    // The clicked scene is stored before the event. GUIEvent may still return
                    // early because of focus or guide checks, and then nothing opens.
                    clickScene = checkpoints[i];

                    GUIEvent(3);
                }
            }
            else if (checkpoints[i].iApp == 0)//开启但无奖励
            {
                GUI.Label(Slide.OffsetRect(guiRes.rects[56], slidePos), string.Format(S._("推荐战力:{0}"), checkpoints[i].iNeedPower), CommonText.str20leftStyles[16]);

                //去战斗
                if (GUI.Button(Slide.OffsetRect(guiRes.rects[41], slidePos), string.Empty, CommonStyle.goFightBtnStyle) == true)
                {
                    clickScene = checkpoints[i];

                    GUIEvent(3);
                }
            }
            else // 未开启
            {
                GUI.Label(Slide.OffsetRect(guiRes.rects[44], slidePos), S._("尚未开启"), CommonText.str24middleStyles[16]);
                GUI.Label(Slide.OffsetRect(guiRes.rects[56], slidePos), string.Format(S._("推荐战力:{0}"), checkpoints[i].iNeedPower), CommonText.str20leftStyles[16]);
            }

            // Moves the next row down by one row height, matching the MaxLength set in
            // SetCurrChapter.
            slidePos.y += guiRes.rects[55].height;
        }
        GUI.EndGroup();
    }

    public void GUIEvent(int eventType)
    {
        // Ignored unless this window has focus and the input manager reports an enabled state. The
        // guide manager can also veto the event below.
        if (gdata.isFocus == false || Control.inputManager.GetState() == false)
            return;

        //检查事件
        if (Control.myGuideManager.CanTriggerUiEvent(false) == false)
        {
            return;
        }

        // Event ids below 101 play the click sound. Every case handled here is below that.
        if (eventType < 101)
        {//播放点击键音效
            Control.audioManager.PlaySound("ui/anjian", 0, 0);
        }

        switch (eventType)
        {
            case 0://返回
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case 1://<
                // This case does no bounds check of its own. The limits come from the GUI.enabled
                // gating of the page buttons in Window.
                iCurrChapterIndex--;
                SetCurrChapter();
                break;
            case 2://>
                iCurrChapterIndex++;
                SetCurrChapter();
                break;
            case 3://进入关卡
                if (clickScene != null)
                {
                    // Creates a new detail window for each click and keeps the reference, so
                    // Window can tell when it is shown.
                    fubenInfoGUI = new FubenInfoGUI(clickScene);
                    Control.guiManager.OpenGUI(fubenInfoGUI);
                }
                break;
            case 4://宠物管理

                break;
        }
    }

    public void SetFoucs(bool ok)
    {
        // Scrolling follows focus, so the list stops reacting when another window takes focus.
        gdata.isFocus = ok;

        slide.Enable = ok;
    }

    public int CurrentClickButton()
    {
        return 0;
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
    }

    public GuiData GetGUIData()
    {
        // Returns null after Close, which Action and Draw both check for.
        return gdata;
    }

    public void SetGUIResourceList()
    {
    }

    #endregion
}
