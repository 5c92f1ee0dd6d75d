using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The start class, held by the first scene. It creates the managers, runs the status machine
/// (install, version check, update, login, loading, game loop) and draws the status screens.
/// </summary>
public class Control : MonoBehaviour
{
	public const int STATUS_INIT = 0;
	public const int STATUS_INSTALL = 1;
	public const int STATUS_CHECKVER = 2;
	public const int STATUS_UPDATEVER = 3;
	public const int STATUS_LOADING_DATA = 4;
	public const int STATUS_GAMELOOP = 5;

	// Also written by UpdateManager's version-check thread.
	public static volatile int gameStatus = STATUS_INIT;

	// A counter of what holds the game; a window closed with none held can't take it below nothing.
	static int iPause;
	public static int Pause { get { return iPause; } set { iPause = Math.Max(0, value); } }
	public static bool IsPause { get { return Pause > 0; } }
	public static bool isHadRecord;
	public static bool isHadBeginGame;

	public static GUIManager guiManager;
	public static InputManager inputManager;
	public static AudioManager audioManager;
	public static SceneManager sceneManager;
	public static CameraAnimationManager cameraAnimationManager;
	public static UpdateManager updateManager;
	public static SceneInfo current_scene_info;
	public static MyGuideManager myGuideManager;
	public static SkillManager skillManager;
	public static PlayerManager playerManager;
	public static MonsterManager monsterManager;
	public static TowerManager towerManager;
	public static AssetManager assetManager;
	public static NetManager netManager;
	public static FightGUI fightGUI;
	public static EventTimerManager eventTimerManager;
	public static ErrorReporter errorReporter;

	private InstallManager installManager;
	private bool isStarted;
	private bool isLogin;
	private static bool isQuit;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		netManager = new NetManager();
		errorReporter = new ErrorReporter();
		Resource.ReadConfig();
		if (Config.EXTERNAL_RES)
		{
			Resource.CheckDir();
		}
		Config.InitSystem();
		Utils.InitScreenScale(1280, 720);
		Utils.InitImageScale();
		Utils.InitFightGUIScale(1280, 720);
		Resource.LoadLoginRes(true);
		Resource.tipsRes = new GUIResource("TipsGUI");

		myGuideManager = new MyGuideManager();
		inputManager = gameObject.AddComponent<InputManager>();
		audioManager = gameObject.AddComponent<AudioManager>();
		guiManager = gameObject.AddComponent<GUIManager>();
		guiManager.SetControlObject(this);
		sceneManager = gameObject.AddComponent<SceneManager>();
		sceneManager.SetControlObject(this);
		cameraAnimationManager = gameObject.AddComponent<CameraAnimationManager>();
		skillManager = new SkillManager();
		playerManager = new PlayerManager();
		monsterManager = new MonsterManager();
		towerManager = new TowerManager();
		assetManager = AssetManager.Instance;
		fightGUI = new FightGUI();
		fightGUI.Init();
		eventTimerManager = new EventTimerManager();
		installManager = gameObject.AddComponent<InstallManager>();
		updateManager = gameObject.AddComponent<UpdateManager>();
	}

	void Update()
	{
		// The install and the version check start here, once their managers' Start has run.
		if (!isStarted)
		{
			isStarted = true;
			if (Config.enableInstall && !installManager.Install())
			{
				gameStatus = STATUS_INSTALL;
			}
			else
			{
				CheckVersion();
			}
			return;
		}
		if (gameStatus == STATUS_INSTALL)
		{
			if (installManager.GetStatus() == InstallManager.STATUS_FINISH)
			{
				CheckVersion();
			}
		}
		else if (gameStatus == STATUS_LOADING_DATA)
		{
			if (sceneManager.FinishLoadBaseScene && assetManager.isFinishLoadFirstBorn)
			{
				sceneManager.FinishSceneLoad();
			}
		}
		else if (gameStatus == STATUS_GAMELOOP)
		{
			myGuideManager.Update();
			eventTimerManager.Update();
			if (sceneManager.FinishLoadBaseScene)
			{
				fightGUI.Action();
			}
		}
	}

	private void CheckVersion()
	{
		if (Config.enableUpdate)
		{
			gameStatus = STATUS_CHECKVER;
			updateManager.ConnectServer(this);
		}
		else
		{
			IntoLoginStatus();
		}
	}

	/// <summary>
	/// Loads the tables and the save, then enters the first scene: the guide stage with the
	/// opening story for a new player, the main city otherwise. Runs once, however often called.
	/// </summary>
	public void IntoLoginStatus()
	{
		if (isLogin)
		{
			// The version-check thread may have pulled the status back to UPDATEVER after the
			// login (a late network answer after the timeout); put it back where the login is.
			if (gameStatus == STATUS_CHECKVER || gameStatus == STATUS_UPDATEVER)
			{
				gameStatus = isHadBeginGame && assetManager.isFinishLoadFirstBorn ? STATUS_GAMELOOP : STATUS_LOADING_DATA;
			}
			return;
		}
		isLogin = true;
		gameStatus = STATUS_LOADING_DATA;
		isHadRecord = PlayerPrefs.GetInt(RecordId.IS_EXIST_RECORD) == 1;

		Resource.LoadAllResNameFromDat();
		SetupGUI.LoadSetupInfo();
		PropsManager.LoadAllPropsFromDat();
		skillManager.LoadSkillInfosFromDat();
		monsterManager.LoadAllMonsterFromDat();
		towerManager.LoadAllTowerFromDat();
		PetManager.LoadAllPetDataFromDat();
		RewardManager.LoadAllRewardFromDat();
		ChooseFubenGUI.LoadAllSceneDataFromDat();
		StoreManager.LoadAllStoreDataFromDat();
		DigManager.LoadDigDataFromDat();
		FashionManagr.LoadAllFashionFromDat();
		CameraAnimationManager.LoadCloseUpData();

		playerManager.LoadPlayerData();
		if (isHadRecord)
		{
			playerManager.LoadRecordData();
			playerManager.InitPlayersData();
		}
		else
		{
			playerManager.CreateRecord();
		}
		bool sameDay = PlayerPrefs.GetString(RecordId.LAST_EXIT_TIME) == string.Empty ||
			DateTime.Parse(PlayerPrefs.GetString(RecordId.LAST_EXIT_TIME)).Date == DateTime.Now.Date;
		myGuideManager.LoadGuideDataFromDat(sameDay);
		MyGiftTipManager.LoadGuideDataFromDat(sameDay);

		if (isHadRecord)
		{
			isHadBeginGame = true;
			ChooseFubenGUI.LoginMainScene();
		}
		else
		{
			ChooseFubenGUI.LoginGuideScene();
			if (Config.language == "zh_CN")
			{
				guiManager.OpenGUI(new StoryGUI());
			}
			else
			{
				guiManager.OpenGUI(new StoryGUI_EN());
			}
		}
	}

	/// <summary>
	/// Loads the stage's scene; the units spawn into it, and Update hands over to the game loop
	/// once the first born has loaded.
	/// </summary>
	public void SetLoadingScene(string sceneResName)
	{
		gameStatus = STATUS_LOADING_DATA;
		sceneManager.FinishLoadBaseScene = false;
		StartCoroutine(LoadScene(sceneResName));
	}

	private IEnumerator LoadScene(string sceneResName)
	{
		yield return Application.LoadLevelAsync(sceneResName);
		current_scene_info = (SceneInfo)FindObjectOfType(typeof(SceneInfo));
		sceneManager.GetCamera();
		Config.SetVisualAngle();
		sceneManager.FinishLoadBaseScene = true;
		sceneManager.SetLoadingScene(true);
	}

	public void DrawUI()
	{
		if (gameStatus == STATUS_INSTALL)
		{
			Graphics.DrawBGImage();
			Graphics.DrawLogoImage();
			GUI.Label(Resource.tipsRes.rects[9], string.Format("{0}M / {1}M", installManager.GetCurrentInstallSizeString(), installManager.GetMaxInstallSizeString()), CommonText.str22leftStyles[2]);
			Graphics.DrawLoadingResBar((float)installManager.GetCurrentInstallSize(), (float)installManager.GetMaxInstallSize());
		}
		else if (gameStatus == STATUS_CHECKVER || gameStatus == STATUS_UPDATEVER)
		{
			updateManager.Draw();
		}
		else if (gameStatus == STATUS_LOADING_DATA && isHadBeginGame)
		{
			Graphics.DrawBGImage();
			Graphics.DrawBlackSideString(Resource.tipsRes.rects[8].y, Resource.tipsRes.rects[8].height, Resource.curLoadingTips);
			Graphics.DrawLoadingSceneBar(current_scene_info != null ? current_scene_info.Progress : 1f, 1f);
		}
	}

	public static void QuitGame()
	{
		if (isQuit)
		{
			return;
		}
		isQuit = true;
		playerManager.SaveAllPlayerData();
		Application.Quit();
	}
}
