using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The fight. A returning player (a save in PlayerPrefs.txt) goes from the start through the
// hub and the stage list into a stage and fights it with the HUD. A "mark X" line is no Player
// command: the Player echoes it as unknown, which splits its output, so a screen can be checked at a
// given moment. Damage numbers are glyph textures: ui_shuzi2_N the hero's blows, ui_shuzi10_N the
// other units' blows.
public class FightTests : PlayerTests
{
	// The fight HUD's skill buttons (FightGUI layout rects 2-5; rect 1 is 2001 普通攻击): the hero's
	// 刀 skills 2002 旋风斩 (30 energy), 2003 震地 (40), 2004 护体 (20), 2005 飞刃 (20).
	const string Whirl = "click 1050 650", Stun = "click 1060 530", Shield = "click 1190 490", Blade = "click 930 660";
	// The joystick's area is the bottom left; a drag from its middle, held until release.
	const string StickUp = "drag 175 600 175 520", StickRelease = "release 175 520";

	// A returning player with this stage progress ("id,stars,times|…") and pets ("id,level,slot|…").
	static PlayerRun Saved(string sceneState, string pets = "")
	{
		PlayerRun run = new PlayerRun();
		File.WriteAllText(Path.Combine(run.Folder, "PlayerPrefs.txt"),
			"i\tIS_EXIST_RECORD\t1\ns\tPLAYER_ATTR_DATA\t1,1,0\ns\tSCENE_STATE\t" + sceneState +
			"\ni\tPLAYER_CURR_INGOT\t100\ni\tPLAYER_CURR_COINS\t500\ns\tFASHION_STATE\t1,2,1,0|2,1,1,0\ns\tPET_STATE\t" + pets + "\n");
		return run;
	}

	// From the start (the version check fails: no update server) into the stage on this row of the
	// stage list, then the commands; the stage's opening close-up is over after "wait 200".
	static string Fight(PlayerRun run, int row, params string[] commands)
	{
		string[] rows = { "940 225", "940 360", "940 495", "940 630" };
		using (StartTests.LivePlayer game = new StartTests.LivePlayer(run.Folder))
		{
			game.RunUntil("RequestFile---client/android/0/version(1.0.0).txt");
			game.WaitFor("http connect error");
			game.RunUntil("播放音乐类型:EMUSIC_LOGIN");
			game.Do("click 1150 620", "wait 20", "click " + rows[row], "wait 20", "click 260 640", "wait 200");
			game.Do(commands);
			return game.Output;
		}
	}

	// In 1-3 the crystal stands still, so where its name is drawn shows the camera, which
	// follows the hero: it stays put while the hero stands, slides down the screen when the joystick
	// is held up (the hero runs away from the camera), and stays put again after the release.
	[Fact]
	public void DraggingTheJoystickMovesTheHero()
	{
		string o = Fight(Saved("1,3,1|1001,3,1|1002,3,1|1003,0,0"), 3,
			"mark stand", "screen", "wait 150", "mark stood", "screen",
			StickUp, "wait 20", StickRelease, "wait 100", "mark stop", "screen", "wait 50", "mark stopped", "screen");
		Func<string, float[]> crystal = mark => Where(Section(o, mark), "Label \"守护水晶\"").Split(' ')
			.Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
		Assert.Equal(crystal("stand"), crystal("stood"));
		Assert.True(crystal("stop")[1] - crystal("stood")[1] > 10, crystal("stood")[1] + " -> " + crystal("stop")[1]);
		Assert.True(Math.Abs(crystal("stopped")[1] - crystal("stop")[1]) < 1, crystal("stop")[1] + " -> " + crystal("stopped")[1]);
	}

	// In 1-1, each skill button casts its skill: the energy bar counts its cost down, the
	// button shows its cool-down. Energy comes back 5 a second (the hero's recovery, 50‰ of 100 each
	// 1 s regen tick of 1-1): the casts a second apart each leave their cost less 5. Short of 30,
	// 旋风斩's cooled-down button shows "能量不足" and a tap casts nothing (no energy spent, no
	// cool-down); 5 s on, the energy is 25 more and the button is free again.
	[Fact]
	public void SkillButtonsCastSpendEnergyCoolDownAndRefuseWhenEnergyIsShort()
	{
		string o = Fight(Saved("1,3,1|1001,0,0"), 1, "wait 20", "mark start", "screen",
			Whirl, "wait 5", "mark whirl", "screen", "wait 45", Stun, "wait 5", "mark stun", "screen", "wait 45",
			Shield, "wait 5", "mark shield", "screen", "wait 45", Blade, "wait 5", "mark blade", "screen",
			"wait 70", Whirl, "wait 5", "mark short", "screen", "wait 250", "mark back", "screen");
		string[] slot = { "1130 570 130 130", "1000 600 100 100", "1010 480 100 100", "1140 440 100 100", "880 610 100 100" };
		Func<string, int, string, bool> shows = (mark, i, text) => Section(o, mark).Contains(slot[i] + " Label \"" + text + "\"");
		Func<string, int> energy = mark => int.Parse(Regex.Match(Section(o, mark), "20 56 300 22 Label \"(\\d+)/100\"").Groups[1].Value);
		const string cooling = "技能冷却中", short_ = "能量不足";

		Assert.Equal(new[] { 100, 70, 35, 20, 5 }, new[] { "start", "whirl", "stun", "shield", "blade" }.Select(energy));
		Assert.False(shows("start", 1, cooling));
		Assert.True(shows("whirl", 1, cooling) && !shows("whirl", 2, cooling));
		Assert.True(shows("stun", 2, cooling) && !shows("stun", 3, cooling));
		Assert.True(shows("shield", 3, cooling) && !shows("shield", 4, cooling));
		Assert.True(shows("blade", 4, cooling));

		Assert.Equal(15, energy("short"));
		Assert.True(shows("short", 1, short_) && !shows("short", 1, cooling) && !shows("short", 0, short_));
		Assert.Equal(40, energy("back"));
		Assert.False(shows("back", 1, short_));
	}

	// In 2-1 the hero walks up to the 妖晶 tower (10 m reach). Moved by their behaviour
	// trees (MonsterAi.ai, TowerAi.ai), the imp comes to hit him (attack 8 less his defence 3%: 7)
	// and the tower shoots him (15 less 3%: 14): his hit points fall.
	[Fact]
	public void TheImpAndTheTowerFightByTheirTreesAndHurtTheHero()
	{
		List<string> c = new List<string> { "drag 175 600 119 544", "wait 70", "release 119 544" };
		for (int i = 0; i < 20; i++)
		{
			c.AddRange(new[] { "wait 10", "mark s" + i, "screen" });
		}
		string o = Fight(Saved("1,3,1|1001,3,1|1002,3,1|1003,3,1|1004,0,0"), 0, c.ToArray());
		List<int> taken = Enumerable.Range(0, 20).SelectMany(i => Numbers(Section(o, "s" + i), 10)).ToList();
		Assert.Contains(7, taken);
		Assert.Contains(14, taken);
		Assert.Contains(Enumerable.Range(0, 20), i => !Section(o, "s" + i).Contains("Label \"1200/1200\""));
	}

	// A pet (小虎, attack 60, in slot 0) comes into 1-1 with the hero and, by PetAi.ai, goes
	// for the monsters: its blows (60 less their defence of a few ‰: 59) land on them.
	[Fact]
	public void APetFightsBesideTheHero()
	{
		List<string> c = new List<string>();
		for (int i = 0; i < 20; i++)
		{
			c.AddRange(new[] { "wait 25", "mark s" + i, "screen" });
		}
		string o = Fight(Saved("1,3,1|1001,0,0", "5001,1,0"), 1, c.ToArray());
		Assert.Contains(59, Enumerable.Range(0, 20).SelectMany(i => Numbers(Section(o, "s" + i), 10)));
		string alone = Fight(Saved("1,3,1|1001,0,0"), 1, c.ToArray());
		Assert.DoesNotContain(59, Enumerable.Range(0, 20).SelectMany(i => Numbers(Section(alone, "s" + i), 10)));
	}

	// In 2-2 two elite 妖兵 (300 hit points, defence 5‰, an HP bar over each) come on.
	// 飞刃's bullet flies to the nearer one and hits it for 150% attack less its defence: 149, so its
	// bar is left at 151/300 of its width; the hit's shift knocks it 2 m back, up the screen.
	[Fact]
	public void TheBladeFliesHitsAsItsFormulaSaysAndKnocksBack()
	{
		string o = Fight(Saved("1,3,1|1001,3,1|1002,3,1|1003,3,1|1004,3,1|1005,0,0"), 1,
			"mark before", "screen", Blade, "wait 15", "mark hit", "screen", "wait 15", "mark hit2", "screen", "wait 20", "mark after", "screen");
		string bar = "Texture ui_xiaoxuetiao_hong";
		Func<string, List<string[]>> bars = screen => Regex.Matches(screen, "^(.*) " + bar + "$", RegexOptions.Multiline)
			.Select(m => m.Groups[1].Value.Split(' ')).ToList();
		List<string[]> before = bars(Section(o, "before")), after = bars(Section(o, "after"));
		Assert.Equal(2, before.Count);
		Assert.All(before, b => Assert.Equal("100", b[2]));
		Assert.Equal(new[] { 149 }, Numbers(Section(o, "hit") + Section(o, "hit2"), 2).Distinct());
		Assert.Equal(new[] { "100", "50.3" }, after.Select(b => b[2]).OrderBy(w => w, StringComparer.Ordinal).ToArray());
		float y0 = before.Min(b => float.Parse(b[1], CultureInfo.InvariantCulture));
		float y1 = float.Parse(after.First(b => b[2] == "50.3")[1], CultureInfo.InvariantCulture);
		Assert.True(y0 - y1 > 10, y0 + " -> " + y1);
	}

	// In 1-1 the imps reach the hero and keep hitting him (7 a blow; he regains 1% a tick),
	// so with no skill he loses hit points every second or so. 震地 hurts the imps (49
	// each) and stuns them for 2 s: once the swings under way have landed, the hero loses nothing
	// until the stun ends.
	[Fact]
	public void StunStopsTheImpsUntilItEnds()
	{
		List<bool> none = Hurt(null, out string o), stun = Hurt(Stun, out string stunned);
		// 震地's formula: attack 100 × 0.5, less the imps' defence 2‰.
		Assert.NotEmpty(Numbers(Section(stunned, "s4"), 2));
		Assert.All(Numbers(Section(stunned, "s4"), 2), n => Assert.Equal(49, n));
		// Samples 0.2 s apart from the cast: s5-s14 is 1.2 s to 3 s after it, s15-s24 3.2 s to 5 s.
		Assert.Contains(true, none.GetRange(5, 10));
		Assert.DoesNotContain(true, stun.GetRange(5, 10));
		Assert.Contains(true, stun.GetRange(15, 10));
	}

	// In 1-1 once the imps have come, the skill (or none) and then 40 samples 0.2 s apart: whether
	// the hero had lost hit points since the sample before.
	static List<bool> Hurt(string skill, out string o)
	{
		List<string> c = new List<string> { "wait 350" };
		if (skill != null)
		{
			c.Add(skill);
		}
		for (int i = 0; i < 40; i++)
		{
			c.AddRange(new[] { "wait 10", "mark s" + i, "screen" });
		}
		string output = o = Fight(Saved("1,3,1|1001,0,0"), 1, c.ToArray());
		List<int> hp = Enumerable.Range(0, 40).Select(i => int.Parse(Regex.Match(Section(output, "s" + i), "Label \"(\\d+)/1200\"").Groups[1].Value)).ToList();
		return Enumerable.Range(0, 40).Select(i => i > 0 && hp[i] < hp[i - 1]).ToList();
	}

	// In 1-1 with auto-fight on (the HUD's auto button; the hero fights by zhujue.ai), each
	// imp and the 妖兵 fall at 0 hit points; their drops are picked up at once (the "获得" ticker)
	// and, the last one dead, the stage is won: the result lists what was picked up.
	[Fact]
	public void MonstersDieTheirDropsArePickedUpAndTheLastDeathWinsTheStage()
	{
		List<string> c = new List<string> { "click 1100 70" };
		for (int i = 0; i < 20; i++)
		{
			c.AddRange(new[] { "wait 50", "mark s" + i, "screen" });
		}
		string o = Fight(Saved("1,3,1|1001,0,0"), 1, c.ToArray());
		int won = Enumerable.Range(0, 20).First(i => Section(o, "s" + i).Contains("Label \"挑战成功\""));
		Assert.Contains(Enumerable.Range(0, won), i => Section(o, "s" + i).Contains("Label \"获得　"));
		Assert.Matches("Label \"拾取物品：\"\n.* Label \"[1-9][0-9]*\"", Section(o, "s" + won));
		Assert.Contains("当前分区:2 总分区:2", o);
	}

	// In 1-2 the boss 妖王 (attack 400) comes at a hero who does nothing: at 0 hit points he
	// falls, and the stage offers to revive him.
	[Fact]
	public void TheHeroFallsAtZeroHitPointsAndIsOfferedARevive()
	{
		string o = Fight(Saved("1,3,1|1001,3,1|1002,0,0"), 2, "wait 1000", "mark down", "screen");
		string down = Section(o, "down");
		Assert.Contains("Label \"0/1200\"", down);
		Assert.Contains("Label \"十分遗憾，你已被击倒！\"", down);
	}

	// What the Player printed after "mark name", up to the next mark.
	static string Section(string output, string name)
	{
		int start = output.IndexOf("unknown command: mark " + name + "\n", StringComparison.Ordinal);
		Assert.True(start >= 0, "no mark " + name + "\n" + output);
		start = output.IndexOf('\n', start) + 1;
		int end = output.IndexOf("unknown command: mark ", start, StringComparison.Ordinal);
		return end < 0 ? output.Substring(start) : output.Substring(start, end - start);
	}

	// The rect "x y" of the first draw whose description is what.
	static string Where(string screen, string what)
	{
		Match m = Regex.Match(screen, "^(\\S+ \\S+) \\S+ \\S+ " + Regex.Escape(what) + "$", RegexOptions.Multiline);
		Assert.True(m.Success, "not on screen: " + what + "\n" + screen);
		return m.Groups[1].Value;
	}

	// The numbers drawn with this glyph style, each read from glyphs side by side on one row.
	static List<int> Numbers(string screen, int style)
	{
		var glyphs = Regex.Matches(screen, "^(\\S+) (\\S+) (\\S+) \\S+ Texture ui_shuzi" + style + "_(\\d)$", RegexOptions.Multiline)
			.Select(m => new
			{
				X = float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture),
				Y = m.Groups[2].Value,
				W = float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture),
				D = m.Groups[4].Value,
			}).ToList();
		List<int> numbers = new List<int>();
		for (int i = 0; i < glyphs.Count; i++)
		{
			string n = glyphs[i].D;
			while (i + 1 < glyphs.Count && glyphs[i + 1].Y == glyphs[i].Y && Math.Abs(glyphs[i + 1].X - glyphs[i].X - glyphs[i].W) < 0.5f)
			{
				n += glyphs[++i].D;
			}
			numbers.Add(int.Parse(n));
		}
		return numbers;
	}
}
