/*
 * Holds game-wide settings as static fields and stores the audio, camera-angle and name-display
 * toggles in PlayerPrefs as 1 or 0. Each getter reads its key, copies the result into the matching
 * static field where there is one, and returns a default when the key was never written. The
 * setters write the key, and the music and sound-effect setters then ask the audio manager to
 * reload. InitSystem derives the screen ratio and GUI size, decides on shadows, and then passes
 * the current language to S.LoadMO. Turning EnableGuide off during a running guide exits that
 * guide.
 */
using System.Xml.Serialization;
using System;

using UnityEngine;

public class Config
{
	/// <summary>
	/// InitSystem passes this to S.LoadMO, so it needs a value before InitSystem runs; as a static
	/// string it starts as null.
	/// </summary>
	public static string language;

	public const int SLOW_MOTION_TIME = 4; // 减速时间(s)
	public const float SLOW_MOTION_VALUE = 0.25f; // 减速值
	public const float SLOW_MOTION_DIS = 3f; // 最低减速距离

	public const int RES_TEXTURE = 10;
	public const int RES_PREFAB = 20;
	public const int MAX_PROMPT = 5;

	public static bool isDebugLog = false;

	public static string[] LANGUAGES = { "zh_CN", "en_US", "th" };
	public static string[] SYSTEM_LANGUAGES = { "Chinese", "English", "Thai" };

	public static bool ShowOtherPlayerSkillEffect
		= true;
	
	public static bool isSound = true;
	public static bool isMusic = true;
	public static bool isSoundEffect = true;
	public static bool isVisualAngle = true;//镜头角度
	public static bool isCastShadow = false;

	public static int MONSTER_ID = 60000001;
	public static int TOWER_ID = 760000001;

	public static float CLOSE_ATTACK_CORRECTION_ANGLE = 60f;
	public static float screenRatio = 1.6f;

	public static int frameRate = 30;

	public static string CHANNEL_ID;
	public static string CHANNEL_NAME;
	public static string CHANNEL_NO;

	public static string ver = "1.0.0";
	public static string resourceVer = "1";

	public static string buildTime = "201508282000";

	public static string CHANNEL_MM = "101";
	public static string CHANNEL_HE = "102";
	public static string CHANNEL_WO = "103";
	public static string CHANNEL_DX = "104";
	
	public static string DEVICE_ID;
	public static bool enableUpdate;
	public static bool enableInstall;
	public static bool enablePay;
	public static bool EXTERNAL_RES = true;

	private static bool enableGuide = true;
	public static bool EnableGuide
	{
		get
		{
			return enableGuide;
		}
		// The value is stored before the check. The exit runs only when the new value is false and
		// the guide manager reports it is guiding. It then calls ModifySceneApp for the guide
		// scene, turns on showAiAndPause, and exits the story mode, in that order. Setting true,
		// or false with no guide running, only stores the flag.
		set
		{
			enableGuide = value;
			if (!enableGuide && Control.myGuideManager.IsGuiding)
			{
				ChooseFubenGUI.ModifySceneApp(ChooseFubenGUI.iGuideScene, 1);
				Control.fightGUI.showAiAndPause = true;
				Control.myGuideManager.ExitStroyMode();
			}
		}
	}

	void Start()
	{

	}

	void Update()
	{

	}

	/// <summary>
	/// When the key was never written, this returns true and leaves isSound alone. Otherwise a
	/// stored 1 gives true and any other number gives false, and the result is copied into isSound.
	/// The music and sound-effect getters follow the same pattern.
	/// </summary>
	public static bool GetIsSound()
	{
		if (PlayerPrefs.HasKey("sound"))
		{
			if (PlayerPrefs.GetInt("sound") == 1)
			{
				return isSound = true;
			}
			else
			{
				return isSound = false;
			}
		}
		return true;
	}

	public static void SetIsSound(bool ok)
	{
		// Only the preference is written. isSound keeps its old value until GetIsSound is next
		// called, and unlike the music and sound-effect setters no audio reload follows.
		PlayerPrefs.SetInt("sound", ok ? 1 : 0);
	}

	public static bool GetIsMusic()
	{
		if (PlayerPrefs.HasKey("music"))
		{
			if (PlayerPrefs.GetInt("music") == 1)
			{
				return isMusic = true;
			}
			else
			{
				return isMusic = false;
			}
		}
		return true;
	}

	public static void SetIsMusic(bool ok)
	{
		PlayerPrefs.SetInt("music", ok ? 1 : 0);
		// Runs after the key is written, so the reload happens with the new setting already
		// stored.
		Control.audioManager.LoadSoundValue();
	}

	public static bool GetIsSoundEffect()
	{
		if (PlayerPrefs.HasKey("soundeffect"))
		{
			if (PlayerPrefs.GetInt("soundeffect") == 1)
			{
				return isSoundEffect = true;
			}
			else
			{
				return isSoundEffect = false;
			}
		}
		return true;
	}

	public static void SetIsSoundEffect(bool ok)
	{
		PlayerPrefs.SetInt("soundeffect", ok ? 1 : 0);
		Control.audioManager.LoadSoundValue();
	}

	//镜头
	public static bool GetIsLockedVisualAngle()
	{
		// Unlike the other getters, an unwritten key gives false here, and isVisualAngle (which
		// starts as true) is left unchanged. A stored 1 gives true and is copied into the field.
		if (PlayerPrefs.HasKey("lockedVisualAngle"))
		{
			if (PlayerPrefs.GetInt("lockedVisualAngle") == 1)
			{
				return isVisualAngle = true;
			}
			else
			{
				return isVisualAngle = false;
			}
		}
		return false;
	}
	//镜头
	public static void SetIsLockedVisualAngle(bool ok)
	{
		// The camera only changes when SetVisualAngle is next called.
		PlayerPrefs.SetInt("lockedVisualAngle", ok ? 1 : 0);
	}

	public static bool GetIsShowNames()
	{
		// No static field mirrors this setting. An unwritten key gives true, a stored 1 gives
		// true, and anything else gives false.
		if (PlayerPrefs.HasKey("shownames"))
		{
			if (PlayerPrefs.GetInt("shownames") == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	public static void SetIsShowNames(bool ok)
	{
		PlayerPrefs.SetInt("shownames", ok ? 1 : 0);
	}

	public static void SetVisualAngle()
	{
		// An unlocked angle, including a preference never written, sets the camera to 45; a locked
		// one sets it to 0. Both branches do nothing while the camera script reference tests
		// false.
		bool visualAngle = GetIsLockedVisualAngle();
		if(!visualAngle)
		{
			if(Control.sceneManager.mainCameraScript)
			{
				Control.sceneManager.mainCameraScript.SetAngle(45);
			}
		}
		else
		{
			if(Control.sceneManager.mainCameraScript)
			{
				Control.sceneManager.mainCameraScript.SetAngle(0);
			}
		}
	}

	//显示管理
	public static void InitSystem()
	{
		float width = (float)Screen.width;
		float height = (float)Screen.height;

		screenRatio = width / height;
		// A ratio up to 1.5 takes the first branch: 1024x768 gives 1.33. By contrast 1920x1080
		// gives 1.78 and uses the full screen size.
		if (screenRatio <= 1.5f)
		{
			GUIManager.is43Screen = true;
			// Screen.width * 5 / 100 is integer arithmetic, so the margin is truncated: a width of
			// 1024 gives 1024 - 51 = 973. The height then follows a 15:9 shape, 973 / 15 * 9 =
			// 583.8, rather than the screen height.
			GUIManager.guiWidth = Screen.width - Screen.width * 5 / 100;
			GUIManager.guiHeight = GUIManager.guiWidth / 15.0f * 9.0f;
		}
		else
		{
			GUIManager.is43Screen = false;
			GUIManager.guiWidth = Screen.width;
			GUIManager.guiHeight = Screen.height;
		}
		// Cleared first so that a repeated call on a device without shadow support ends false.
		// Devices with support cast shadows unless the lowercased graphics device name contains
		// "tegra".
		isCastShadow = false;

		if (SystemInfo.supportsShadows)
		{
			isCastShadow = true;

			string deviceName = SystemInfo.graphicsDeviceName.ToLower();
			if (deviceName.Contains("tegra"))
			{
				isCastShadow = false;
			}
		}

		S.LoadMO(language);
	}
}
