using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// The new player's guide, a stage's close-up, and audio, played through the Player from
// the start. The start waits for the version check as StartTests does (LivePlayer), so the frames
// counted after it are the same on every run; no update server may run meanwhile, hence the
// collection.
[Collection("servers on 127.0.0.1:8642 and 8643")]
public class TutorialCameraAudioTests : PlayerTests
{
	// A new player: past the version check (no update server) the opening story opens; its X skips
	// to the guide stage, where guide 6001 (ti_yindao) starts with its talk.
	static StartTests.LivePlayer NewPlayerInTheGuide(string folder)
	{
		StartTests.LivePlayer game = new StartTests.LivePlayer(folder);
		game.RunUntil("RequestFile---client/android/0/version(1.0.0).txt");
		game.WaitFor("http connect error");
		game.RunUntil("piantou1");
		game.Do("click 1200 50", "wait 2");
		game.RunUntil("InitToStroyMode----------  6001");
		return game;
	}

	// Seven quick taps on the top bar's corner (FullScreenGUI rect 54), clear of the pause button.
	static void SevenTaps(StartTests.LivePlayer game)
	{
		for (int i = 0; i < 7; i++)
		{
			game.Do("click 1250 10");
		}
		game.Do("wait 10");
	}

	// From a stage: pause, leave it; the hub opens.
	static void LeaveToTheHub(StartTests.LivePlayer game)
	{
		game.Do("click 1220 70", "wait 10", "click 639 459");
		game.RunUntil("播放音乐类型:EMUSIC_LOGIN");
		game.Do("wait 10");
	}

	// From the hub: the stage list, stage 1-1, start.
	static void StartStage1001(StartTests.LivePlayer game)
	{
		game.Do("click 1150 620", "wait 30", "click 940 360", "wait 30", "click 260 640");
	}

	static void InOrder(string output, params string[] lines)
	{
		int at = 0;
		foreach (string line in lines)
		{
			int i = output.IndexOf(line, at);
			Assert.True(i >= 0, "missing, or out of order: " + line);
			at = i + line.Length;
		}
	}

	static string NewFolder()
	{
		return new PlayerRun().Folder;
	}

	[Fact]
	public void NewPlayersGuideRunsItsStepsInOrderPausedThenIsSavedAndNotShownAgain()
	{
		string folder = NewFolder();
		using (StartTests.LivePlayer game = NewPlayerInTheGuide(folder))
		{
			// Talk, click the attack button, drag the joystick, open the skills screen until it
			// is closed, use a skill: each step starts once the one before has finished.
			Assert.Contains("欢迎来到新手试炼", game.Screen());
			game.Do("click 950 600", "wait 10");
			Assert.Contains("点击攻击", game.Screen());
			game.Do("click 1195 635", "wait 100");
			string drag = game.Screen();
			Assert.Contains("拖动摇杆移动", drag);
			// The click reached the attack button, and its 0.5 s cool-down stands still while the
			// guide pauses the game.
			Assert.Contains("技能冷却中", drag);
			game.Do("drag 110 570 270 570", "wait 20", "release 270 570", "wait 20");
			Assert.DoesNotContain("步骤:3=完成", game.Output);
			game.Do("click 1225 115", "wait 100");
			Assert.DoesNotContain("技能冷却中", game.Screen());
			InOrder(game.Output, "步骤:0=开始", "步骤:0=完成", "步骤:1=开始", "步骤:1=完成", "步骤:2=开始",
				"步骤:3=开始", "步骤:3=完成", "步骤:4=开始", "步骤:4=完成", "完成引导");

			// Clear the stage (which makes the record), leave it and quit: the guide is saved.
			for (int i = 0; i < 40 && !game.Output.Contains("Statistics.OnMission 2 关卡:新手试炼"); i++)
			{
				game.Do("click 1195 635", "wait 20");
			}
			game.Do("wait 300", "click 888 623");
			game.RunUntil("播放音乐类型:EMUSIC_LOGIN");
			game.Do("wait 10", "key Escape", "wait 20", "click 760 435", "wait 5");
		}
		Assert.Contains("GUIDE_STATE\t6001,1", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.txt")));

		// Replaying the guide stage from the stage list does not show it again.
		using (StartTests.LivePlayer game = new StartTests.LivePlayer(folder))
		{
			game.RunUntil("RequestFile---client/android/0/version(1.0.0).txt");
			game.WaitFor("http connect error");
			game.RunUntil("播放音乐类型:EMUSIC_LOGIN");
			game.Do("wait 10", "click 1150 620", "wait 30", "click 940 225", "wait 30", "click 260 640");
			game.RunUntil("audio music : yy-xinshou");
			game.Do("wait 50");
			Assert.DoesNotContain("InitToStroyMode", game.Output);
		}
	}

	[Fact]
	public void GuideOffersExitAfterFiveSeconds()
	{
		using (StartTests.LivePlayer game = NewPlayerInTheGuide(NewFolder()))
		{
			game.Do("click 950 600", "wait 200");
			Assert.DoesNotContain("退出引导", game.Screen());
			game.Do("wait 60");
			Assert.Contains("退出引导", game.Screen());
			// Its tap leaves the guide without finishing the step.
			game.Do("click 1170 355", "wait 10");
			Assert.Contains("完成引导", game.Output);
			Assert.DoesNotContain("步骤:1=完成", game.Output);
			Assert.DoesNotContain("点击攻击", game.Screen());
		}
	}

	[Fact]
	public void SevenQuickTapsOnTheTopBarTurnTheGuideOff()
	{
		using (StartTests.LivePlayer game = NewPlayerInTheGuide(NewFolder()))
		{
			for (int i = 0; i < 6; i++)
			{
				game.Do("click 1250 10");
			}
			Assert.Contains("欢迎来到新手试炼", game.Screen());
			Assert.DoesNotContain("完成引导", game.Output);
			game.Do("click 1250 10", "wait 10");
			Assert.Contains("完成引导", game.Output);
			Assert.DoesNotContain("步骤:0=完成", game.Output);
			string off = game.Screen();
			Assert.DoesNotContain("欢迎来到新手试炼", off);
			// The guide stage now counts as done: the fight bar offers pause again.
			Assert.Contains("1170 20 100 100 Button", off);
		}
	}

	[Fact]
	public void StageCloseUpPlaysWithItsFadesThenHandsTheCameraBack()
	{
		using (StartTests.LivePlayer game = NewPlayerInTheGuide(NewFolder()))
		{
			SevenTaps(game);
			LeaveToTheHub(game);
			StartStage1001(game);

			// Stage 1001's close-up 6001 (ti_jingtou_texie): a fade in from black (a 1x1 texture
			// over the screen), the shot, a fade out, then the camera follows the hero again.
			StringBuilder shots = new StringBuilder();
			List<string> screens = new List<string>();
			for (int i = 0; i < 30; i++)
			{
				int logged = game.Output.Length;
				game.Do("wait 10");
				bool ended = game.Output.Substring(logged).Contains("camera step end : closeup");
				string screen = game.Screen();
				screens.Add(screen);
				shots.Append(ended ? "E" : string.Empty).Append(screen.Contains("0 0 1280 720 Texture (1x1)") ? 'F' : '-');
			}
			Assert.Matches(new Regex("^-*F+-+F+E-+$"), shots.ToString());
			Assert.Contains("camera step start : closeup", game.Output);
			// The stage clock stood at 3:00 during the shot and runs after it; input is back.
			Assert.Contains("Label \"00:03:00\"", screens[5]);
			Assert.DoesNotContain("Label \"00:03:00\"", screens[29]);
			game.Do("click 1220 70", "wait 10");
			Assert.Contains("继续战斗", game.Screen());
		}
	}

	[Fact]
	public void ScenesPlayTheirMusicClicksAndHitsSoundAndTheSettingsSilenceThem()
	{
		using (StartTests.LivePlayer game = NewPlayerInTheGuide(NewFolder()))
		{
			// Music as ti_scene says: the guide stage's 6001 = yy-xinshou.
			Assert.Contains("audio music : yy-xinshou volume 1", game.Output);
			SevenTaps(game);
			// A click, the pause window's sound, the hub's own music; stage 1001's music (6002 =
			// yy-zhandou1), and 震地 hitting its two imps.
			int at = game.Output.Length;
			LeaveToTheHub(game);
			StartStage1001(game);
			game.Do("wait 200", "click 1060 530", "wait 60");
			string on = game.Output.Substring(at);
			Assert.Contains("audio sound : ui/anjian volume 1", on);
			Assert.Contains("audio sound : yx_ui_chuangkou2 volume 1", on);
			Assert.Contains("audio music : yy-zhujiemian1 volume 1", on);
			Assert.Contains("audio music : yy-zhandou1 volume 1", on);
			Assert.Contains("audio sound : yx_jizhong volume 1", on);

			// Music and sound switched off in the settings: the same play silent.
			LeaveToTheHub(game);
			game.Do("click 1168 36", "wait 20", "click 562 232", "wait 5", "click 802 232", "wait 5");
			at = game.Output.Length;
			game.Do("click 903 106", "wait 10");
			StartStage1001(game);
			game.Do("wait 200", "click 1060 530", "wait 60");
			string off = game.Output.Substring(at);
			Assert.Contains("audio sound : ui/anjian volume 0", off);
			Assert.Contains("audio music : yy-zhandou1 volume 0", off);
			Assert.Contains("audio sound : yx_jizhong volume 0", off);
			Assert.DoesNotContain("volume 1", off);
		}
	}
}
