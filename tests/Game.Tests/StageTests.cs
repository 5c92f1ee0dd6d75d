using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// Stages. A returning player (a save in PlayerPrefs.txt) goes from the hub to the stage list,
// the stage info, the stage itself, and its pause, revive, finish and fail screens.
// Stages (ti_scene): chapter 1 = guide stage 1, 1001 "1-1", 1002 "1-2" (boss), 1003 "1-3" (guard the
// crystal, 30 s limit); chapter 2 = 1004 "2-1" (destroy the crystal), 1005 "2-2".
[Collection("servers on 127.0.0.1:8642 and 8643")] // no update server answers while these run
public class StageTests : PlayerTests
{
	// Centres of the stage list rows' fight buttons (ChooseFubenGUI), top to bottom.
	static readonly string[] Row = { "940 225", "940 360", "940 495", "940 630" };

	// A returning player's folder, with this stage progress ("id,stars,times|…") and ingots.
	static string Saved(string sceneState, int ingots = 100)
	{
		string folder = new PlayerRun().Folder;
		File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"),
			"i\tIS_EXIST_RECORD\t1\ns\tPLAYER_ATTR_DATA\t1,1,0\ns\tSCENE_STATE\t" + sceneState +
			"\ni\tPLAYER_CURR_INGOT\t" + ingots + "\ni\tPLAYER_CURR_COINS\t500\ns\tFASHION_STATE\t1,2,1,0|2,1,1,0\n");
		return folder;
	}

	// From the start (the version check fails: no update server) to the hub's stage list, then the
	// commands; returns all the game printed.
	static string Play(string folder, params string[] commands)
	{
		using (StartTests.LivePlayer game = new StartTests.LivePlayer(folder))
		{
			game.RunUntil("RequestFile---client/android/0/version(1.0.0).txt");
			game.WaitFor("http connect error");
			game.RunUntil("播放音乐类型:EMUSIC_LOGIN");
			game.Do("wait 5", "click 1150 620", "wait 20");
			game.Do(commands);
			return game.Output;
		}
	}

	// Into the stage of the given list row: its info, then "开始"; then the commands.
	static string[] IntoStage(int row, params string[] commands)
	{
		List<string> c = new List<string> { "click " + Row[row], "wait 20", "click 260 640" };
		c.AddRange(commands);
		return c.ToArray();
	}

	// How many draws the screen lines of text have at this rect ("x y w h").
	static int Draws(string text, string rect)
	{
		return Regex.Matches(text, "^" + Regex.Escape(rect) + " ", RegexOptions.Multiline).Count;
	}

	static int Count(string text, string what)
	{
		return Regex.Matches(text, Regex.Escape(what)).Count;
	}

	[Fact]
	public void ChooseStageShowsChaptersStarsAndLockedStagesWithoutButtons()
	{
		string o = Play(Saved("1,3,1|1001,2,1|1002,3,2|1003,1,1|1004,0,0"),
			"screen", "click 1120 380", "wait 5", "click 160 380", "wait 5", "screen");
		int back = o.IndexOf("Label \"第一章\"");
		Assert.True(back > 0, o);
		string ch2 = o.Substring(0, back), ch1 = o.Substring(back);

		// It opens on the last chapter with an open stage; there the right arrow leads nowhere.
		Assert.Contains("Label \"第二章 妖晶之地\"", ch2);
		Assert.Contains("Label \"推荐战力:600\"", ch2);
		Assert.Equal(1, Draws(ch2, "860 190 160 70"));          // 2-1 open: its fight button
		Assert.Contains("Label \"尚未开启\"", ch2);
		Assert.Equal(0, Draws(ch2, "860 325 160 70"));          // 2-2 locked: no button
		Assert.DoesNotContain("Label \"第一章\"", ch2);

		// "<" pages back to chapter 1: each cleared stage shows 3 star frames, its stars lit, and "再战".
		Assert.Contains("Label \"新手试炼\"", ch1);
		Assert.Equal(4, Count(ch1, "Button \"再战\""));
		int[] stars = { 3, 2, 3, 1 };
		int[] rowY = { 225, 360, 495, 630 };
		for (int r = 0; r < 4; r++)
		{
			for (int s = 0; s < 3; s++)
			{
				Assert.Equal(s < stars[r] ? 2 : 1, Draws(ch1, (370 + 45 * s) + " " + rowY[r] + " 40 40"));
			}
		}
	}

	[Fact]
	public void StageInfoShowsRewardsAndConditionsAndStartLoadsTheStage()
	{
		string o = Play(Saved("1,3,1|1001,3,1|1002,0,0"),
			"click " + Row[2], "wait 20", "screen", "click 260 640", "wait 1", "screen");
		Assert.Contains("Label \"妖王洞府\"", o);
		Assert.Contains("Label \"完成副本\"", o);
		Assert.Contains("Label \"击杀妖王1个\"", o);
		Assert.Contains("Label \"60秒内完成战斗\"", o);
		Assert.Contains("Label \"超过180秒未完成副本则失败\"", o);
		// First-clear reward 30 ingots; clear reward 200 coins and 100 experience.
		Assert.Contains("540 423 64 24 Label \"30\"", o);
		Assert.Contains("540 540 64 24 Label \"200\"", o);
		Assert.Contains("615 540 64 24 Label \"100\"", o);

		// "开始": the stage loads, and the loading screen shows one of the stage's tips.
		Assert.Contains("scene 1002 monster = 2", o);
		string loading = o.Substring(o.IndexOf("scene 1002 monster = 2"));
		Assert.Matches("Label \"(妖王攻击力极强，注意躲避。|血量低时退后一步，等待生命回复。)\"", loading);
	}

	[Fact]
	public void LoadingSpawnsTheStageAndReturnsToTheGameLoopWithTheFightHud()
	{
		string o = Play(Saved("1,3,1|1001,3,1|1002,3,1|1003,0,0"), IntoStage(3, "wait 150", "screen"));
		// The stage's units come from ti_scene_guaiwu and ti_scene_fangyuta.
		Assert.Contains("scene 1003 monster = 3", o);
		Assert.Contains("scene 1003 sceneTower = 1", o);
		string stage = o.Substring(o.IndexOf("scene 1003 sceneTower = 1"));
		Assert.Contains("Label \"守护水晶\"", stage);             // the crystal stands, named
		Assert.Equal(1, Count(stage, "Texture ui_fyt_lang"));     // with its HP bar (the hero's side)
		Assert.Equal(0, Count(stage, "Texture ui_xiaoxuetiao_hong")); // the first wave, beyond the stage's 6 m label radius: no HP bars
		Assert.Contains("Label \"1200/1200\"", stage);            // the hero's HP on the fight HUD
		Assert.Matches("Label \"00:00:2[0-9]\"", stage);          // the stage's 30 s limit runs
		Assert.DoesNotContain("Label \"守住水晶，直到时间结束前击退妖物。\"", stage); // loading is over
	}

	[Fact]
	public void PauseContinuesRestartsAndLeavesToTheHub()
	{
		string o = Play(Saved("1,3,1|1001,0,0"), IntoStage(1,
			"wait 300", "click 1220 70", "wait 1", "screen", "wait 500", "screen",
			"click 640 240", "wait 100", "screen",
			"click 1220 70", "click 640 350", "wait 60", "screen", "wait 300", "screen",
			"click 1220 70", "click 640 460", "wait 100", "screen"));
		// Paused: the menu shows, and over 500 frames the stage clock and the hero's HP stand.
		int first = o.IndexOf("Button \"继续战斗\"");
		int paused = o.IndexOf("Button \"继续战斗\"", first + 1);
		Assert.True(first > 0, o);
		Assert.Contains("Button \"重新开始\"", o);
		Assert.Contains("Button \"离开副本\"", o);
		Match before = Regex.Match(o.Substring(0, paused), "Label \"00:02:(\\d\\d)\"", RegexOptions.RightToLeft);
		int stood = int.Parse(before.Groups[1].Value);
		Assert.Equal(Regex.Match(o.Substring(0, first), "Label \"00:02:\\d\\d\"", RegexOptions.RightToLeft).Value, before.Value);
		Assert.Equal(Regex.Match(o.Substring(0, first), "Label \"\\d+/1200\"", RegexOptions.RightToLeft).Value,
			Regex.Match(o.Substring(0, paused), "Label \"\\d+/1200\"", RegexOptions.RightToLeft).Value);
		// Continue: the clock runs again.
		Match after = Regex.Match(o.Substring(paused), "Label \"00:02:(\\d\\d)\"");
		Assert.True(int.Parse(after.Groups[1].Value) < stood, o);
		// Restart: the stage starts again, its clock from the start, and runs on (hero respawned).
		Match restart = Regex.Match(o.Substring(paused), "Label \"00:0(3:00|2:59)\"");
		Assert.True(restart.Success, o);
		Assert.Matches("Label \"00:02:5[0-6]\"", o.Substring(paused + restart.Index));
		// Leave: back in the hub, with no fight HUD.
		Assert.Contains("ExitLevel(2", o);
		string hub = o.Substring(o.LastIndexOf("ExitLevel(2"));
		Assert.Contains("1040 540 220 160 Button", hub);
		Assert.DoesNotContain("Label \"1200/1200\"", hub);
	}

	[Fact]
	public void ReviveCostsIngotsAndClosingTheDialogFailsTheStage()
	{
		// The boss of 1-2 knocks the idle hero down. Revive for 20 ingots, fall again, give up.
		string o = Play(Saved("1,3,1|1001,3,1|1002,0,0", 100), IntoStage(2,
			"wait 1500", "screen", "wait 500", "screen", "click 640 465", "wait 20", "screen", "wait 1000", "screen",
			"click 850 220", "wait 200", "screen", "click 888 623", "wait 200", "screen"));
		// Entering the boss area, the next track is the stage's special one (6003 = yy-boss1).
		Assert.Equal("yy-boss1", Regex.Match(o.Substring(o.IndexOf("播放音乐类型:EMUSIC_BOSS")), "audio music : (\\S+)").Groups[1].Value);
		// The dialog holds the fight: the stage clock stands while it asks.
		int asked = o.IndexOf("Label \"十分遗憾，你已被击倒！\"");
		int still = o.IndexOf("Label \"十分遗憾，你已被击倒！\"", asked + 1);
		Assert.True(asked > 0, o);
		Assert.Equal(Regex.Match(o.Substring(0, asked), "Label \"00:0\\d:\\d\\d\"", RegexOptions.RightToLeft).Value,
			Regex.Match(o.Substring(0, still), "Label \"00:0\\d:\\d\\d\"", RegexOptions.RightToLeft).Value);
		Assert.Contains("花费<color=#f58003ff>20</color>元宝立即复活", o);
		int first = o.IndexOf("剩余复活次数:<color=#f58003ff>2</color>/2");
		Assert.True(first > 0, o);
		Assert.Contains("Label \"1200/1200\"", o.Substring(first));                 // stood up with full HP
		int second = o.IndexOf("剩余复活次数:<color=#f58003ff>1</color>/2", first);
		Assert.True(second > first, o);
		Assert.Contains("Label \"挑战失败\"", o.Substring(second));                  // closing fails the stage
		Assert.Contains("750 20 140 34 Label \"80\"", o.Substring(o.LastIndexOf("ExitLevel(2"))); // in the hub: 100 - 20

		// With too few ingots: the tip, then the shop's ingot page.
		o = Play(Saved("1,3,1|1001,3,1|1002,0,0", 10), IntoStage(2,
			"wait 1500", "click 640 465", "wait 5", "screen", "wait 200", "screen"));
		Assert.Contains("Label \"元宝不足,跳转商城..\"", o);
		Assert.Contains("Label \"60元宝\"", o);
	}

	[Fact]
	public void FinishingGivesStarsRewardsUnlocksTheNextStageAndSaves()
	{
		string folder = Saved("1,3,1|1001,0,0");
		string o = Play(folder, IntoStage(1,
			"wait 400", "click 1100 70", "wait 1500", "screen",          // auto-fight clears 1-1
			"click 888 623", "wait 200", "click 1150 620", "wait 20", "screen",
			"key Escape", "wait 5", "click 760 435", "wait 5"));         // quit the game: it saves
		int won = o.IndexOf("Label \"挑战成功\"");
		Assert.True(won > 0, o);
		string result = o.Substring(won);
		Assert.Contains("Label \"首通奖励：\"", result);                // 3 stars: the first-clear reward
		Assert.Contains("500 345 70 70 Label \"20\"", result);           // 20 ingots
		Assert.Contains("500 420 70 70 Label \"100\"", result);          // clear reward: 100 coins, 50 experience
		Assert.Contains("570 420 70 70 Label \"50\"", result);
		Assert.Contains("Label \"拾取物品：\"", result);
		Assert.Contains("Label \"下一关\"", result);                     // 1-2 is open now

		string hub = o.Substring(o.IndexOf("ExitLevel(2"));
		Assert.Contains("750 20 140 34 Label \"120\"", hub);             // ingots 100 + 20
		Assert.Contains("450 20 140 34 Label \"650\"", hub);             // coins 500 + 100 + 5 drops of 10
		for (int s = 0; s < 3; s++)
		{
			Assert.Equal(2, Draws(hub, (370 + 45 * s) + " 360 40 40"));    // 1-1: three stars
		}
		Assert.Equal(1, Draws(hub, "860 460 160 70"));                   // 1-2: a fight button
		Assert.Contains("s\tSCENE_STATE\t1,3,1|1001,3,1|1002,0,0\n", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.txt")));
	}

	[Fact]
	public void ClearingTheLastStageOfAChapterOpensTheNextChaptersFirstStage()
	{
		string o = Play(Saved("1,3,1|1001,3,1|1002,3,1|1003,0,0"), IntoStage(3,
			"wait 300", "click 1100 70", "wait 1500", "screen", "click 388 623", "wait 100"));
		Assert.Contains("Label \"挑战成功\"", o);
		Assert.Contains("Label \"下一关\"", o);
		Assert.Contains("scene 1004 monster = 2", o);                    // "下一关" enters 2-1
	}

	[Fact]
	public void TimeOutFailsTheStageAndForcingThroughEntersItAgain()
	{
		string o = Play(Saved("1,3,1|1001,3,1|1002,3,1|1003,0,0"), IntoStage(3,
			"wait 1800", "screen", "click 388 623", "wait 5", "screen", "click 640 535", "wait 100", "screen"));
		Assert.Contains("Label \"挑战失败\"", o);
		Assert.Contains("Label \"提升战力\"", o);
		// "提升战力" offers the ways to get stronger and "强行闯关", which enters the stage again.
		int raise = o.IndexOf("Label \"强 行 闯 关\"");
		Assert.True(raise > 0, o);
		Assert.Contains("Label \"您可以通过以下方式提升战斗力：\"", o);
		Assert.Equal(2, Count(o, "scene 1003 monster = 3"));
		Assert.Matches("Label \"00:00:2[0-9]\"", o.Substring(o.LastIndexOf("scene 1003 monster = 3")));

		// Its links lead to the screens that make the hero stronger: the fifth, pets.
		o = Play(Saved("1,3,1|1001,3,1|1002,3,1|1003,0,0"), IntoStage(3,
			"wait 1800", "click 388 623", "wait 5", "click 939 325", "wait 10", "screen"));
		Assert.Contains("Label \"布 阵\"", o);
	}
}
