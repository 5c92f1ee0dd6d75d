using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using LivePlayer = StartTests.LivePlayer;

// The treasure dig, the rewards, item info and tips, where an item comes from, and the
// player's stats, played by a returning player (a save written into PlayerPrefs.txt: level 1, 100
// ingots, 5000 coins, the first stage cleared) from the start. Data: ti_wabao_peizhi (1 free dig and
// 1 free ten digs, then 30 and 270 ingots; the first ten digs' gift is 灵玉 x2), ti_wabao_wupin
// (pools: 1 one dig, 2 free ten digs, neither with ingots), ti_jiangli/ti_renwu (missions
// 4001-4203), ti_daoju (items 4004-4007), shop row 4001 (300 experience for 20 ingots).
[Collection("servers on 127.0.0.1:8642 and 8643")]
public class DigRewardTests : PlayerTests
{
	static readonly Dictionary<string, string> ItemIds = new Dictionary<string, string>
	{
		{ "铁矿石", "4004" }, { "精炼石", "4005" }, { "灵玉", "4006" }, { "龙魂", "4007" },
	};

	static string Today(int days = 0)
	{
		return DateTime.Now.AddDays(days).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
	}

	// The hub of the returning player, with more saved prefs ("kind\tkey\tvalue" lines).
	static LivePlayer Hub(string folder, params string[] prefs)
	{
		if (!File.Exists(Path.Combine(folder, "PlayerPrefs.txt")))
		{
			File.WriteAllLines(Path.Combine(folder, "PlayerPrefs.txt"), new string[]
			{
				"i\tIS_EXIST_RECORD\t1", "s\tPLAYER_ATTR_DATA\t1,1,0", "s\tSCENE_STATE\t1,1,0",
				"i\tPLAYER_CURR_INGOT\t100", "i\tPLAYER_CURR_COINS\t5000", "s\tFASHION_STATE\t1,2,1,0|2,1,1,0",
			}.Concat(prefs));
		}
		LivePlayer game = new LivePlayer(folder);
		game.RunUntil("RequestFile---client/android/0/version(1.0.0).txt");
		game.WaitFor("http connect error");
		game.RunUntil("播放音乐类型:EMUSIC_LOGIN");
		game.Do("wait 5");
		return game;
	}

	static void Quit(LivePlayer game)
	{
		game.Do("key Escape", "wait 2");
		game.Click(game.Screen(), "Label \"确  定\"");
		Assert.True(game.Exited, game.Output);
	}

	static Dictionary<string, string> Prefs(string folder)
	{
		return File.ReadAllLines(Path.Combine(folder, "PlayerPrefs.txt")).Select(l => l.Split('\t')).ToDictionary(f => f[1], f => f[2]);
	}

	static int Ingots(string folder)
	{
		Dictionary<string, string> prefs = Prefs(folder);
		return int.Parse(prefs["PLAYER_CURR_INGOT"]) ^ (prefs.ContainsKey("PLAYER_MONEY_RANDOM") ? int.Parse(prefs["PLAYER_MONEY_RANDOM"]) : 0);
	}

	// Ingots and coins as the top bar shows them.
	static void AssertMoney(string screen, int ingots, int coins)
	{
		Assert.Contains("750 20 140 34 Label \"" + ingots + "\"", screen);
		Assert.Contains("450 20 140 34 Label \"" + coins + "\"", screen);
	}

	static string Label(string screen, string rect)
	{
		Match m = Regex.Match(screen, "^" + Regex.Escape(rect) + " Label \"(.*)\"$", RegexOptions.Multiline);
		Assert.True(m.Success, rect + " not on screen:\n" + screen);
		return m.Groups[1].Value;
	}

	// The prize of one dig: OneDigAwardGUI's name and count.
	static string[] OneDigPrize(string screen)
	{
		return new string[] { Label(screen, "490 355 300 30"), Label(screen, "592 322 96 24") };
	}

	// The revealed prizes of ten digs: TenDigAwardGUI's slots, five a row, name under count.
	static List<string[]> TenDigPrizes(string screen)
	{
		List<string[]> prizes = new List<string[]>();
		for (int i = 0; i < 10; i++)
		{
			int x = 260 + i % 5 * 150, y = 190 + i / 5 * 160;
			prizes.Add(new string[] { Label(screen, x + " " + (y + 125) + " 120 26"), Label(screen, x + " " + (y + 100) + " 120 24") });
		}
		return prizes;
	}

	// Saved PROP_STATE "id,count|…" as a map.
	static Dictionary<string, int> PropState(string folder)
	{
		return Prefs(folder)["PROP_STATE"].Split('|', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split(','))
			.ToDictionary(f => f[0], f => int.Parse(f[1]));
	}

	static void Add(Dictionary<string, int> items, string[] prize)
	{
		if (ItemIds.ContainsKey(prize[0]))
		{
			string id = ItemIds[prize[0]];
			items[id] = (items.ContainsKey(id) ? items[id] : 0) + int.Parse(prize[1]);
		}
	}

	[Fact]
	public void DigIsFreeFirstThenCostsIngotsGrantsItsPrizesAndSendsAShortPlayerToTheShop()
	{
		string folder = new PlayerRun().Folder;
		Dictionary<string, int> won = new Dictionary<string, int>();
		using (LivePlayer game = Hub(folder))
		{
			game.Do("click 75 395", "wait 20");               // the hub's dig
			string dig = game.Screen();
			Assert.Equal(2, Regex.Matches(dig, "Button \"免费\"").Count);
			Assert.Contains("Label \"本次十连挖赠送：灵玉 x2\"", dig);

			game.Do("click 370 580", "wait 60");              // dig once, free
			string one = game.Screen();
			string[] prize = OneDigPrize(one);
			Add(won, prize);
			Assert.Contains("Label \"获得　" + prize[0] + " x" + prize[1] + "\"", one);
			Assert.Equal("30", Label(one, "405 555 150 50"));  // the next one has a price
			AssertMoney(one, 100, int.Parse(Label(one, "450 20 140 34")));

			game.Do("click 460 580", "wait 60");              // dig once more: 30 ingots
			one = game.Screen();
			Add(won, OneDigPrize(one));
			Assert.Equal("70", Label(one, "750 20 140 34"));

			game.Do("click 820 580", "wait 10");              // ten digs, free, with their gift
			string present = game.Screen();
			Assert.Contains("Label \"十连挖赠送\"", present);
			Add(won, new string[] { Label(present, "490 390 300 30"), Label(present, "592 357 96 24") });
			Assert.Equal(new string[] { "灵玉", "2" }, new string[] { Label(present, "490 390 300 30"), Label(present, "592 357 96 24") });
			game.Do("click 640 472", "wait 600");             // take it; the ten slots reveal
			foreach (string[] p in TenDigPrizes(game.Screen()))
			{
				Add(won, p);
			}

			game.Do("click 860 630", "wait 5");               // ten more: 270 ingots, too few
			Assert.Contains("Label \"需求元宝不足,跳转商城中..\"", game.Screen());
			game.Do("wait 40");
			string shop = game.Screen();
			Assert.Contains("Label \"购买后物品立即到账\"", shop);
			Assert.Equal("70", Label(shop, "750 20 140 34"));
			Quit(game);
		}
		Dictionary<string, string> prefs = Prefs(folder);
		Assert.Equal("2", prefs["ONE_DIG_TIME"]);
		Assert.Equal("1", prefs["TEN_DIG_TIME"]);
		Assert.Equal(70, Ingots(folder));
		Assert.Equal(won.OrderBy(kv => kv.Key), PropState(folder).OrderBy(kv => kv.Key));
	}

	[Fact]
	public void OneDigDrawsEveryPrizeOfItsPoolOnceAcrossARestart()
	{
		string folder = new PlayerRun().Folder;
		List<string> prizes = new List<string>();
		for (int run = 0; run < 2; run++)
		{
			using (LivePlayer game = Hub(folder, "i\tPLAYER_CURR_INGOT\t300"))
			{
				game.Do("click 75 395", "wait 20", "click 370 580", "wait 60");
				prizes.Add(string.Join(" x", OneDigPrize(game.Screen())));
				for (int i = 1; i < (run == 0 ? 3 : 5); i++)
				{
					game.Do("click 460 580", "wait 60");
					prizes.Add(string.Join(" x", OneDigPrize(game.Screen())));
				}
				Quit(game);
			}
		}
		// Pool 1 of ti_wabao_wupin: 1 free dig, then 7 at 30 ingots.
		Assert.Equal(new string[] { "铜钱 x2000", "经验 x100", "铁矿石 x5", "精炼石 x3", "灵玉 x1", "铜钱 x5000", "铁矿石 x10", "龙魂 x1" }.OrderBy(s => s),
			prizes.OrderBy(s => s));
		Assert.Equal(300 - 7 * 30, Ingots(folder));
	}

	// The free ten dig, then two paid ones: the second paid one (even) empties the single pool and
	// refills it with one copy of its 12 prizes, which the save keeps.
	[Fact]
	public void AnEvenPaidTenDigLeavesOneCopyOfTheSinglePool()
	{
		string folder = new PlayerRun().Folder;
		using (LivePlayer game = Hub(folder, "i\tPLAYER_CURR_INGOT\t1000"))
		{
			game.Do("click 75 395", "wait 20", "click 820 580", "wait 10", "click 640 472", "wait 600");
			for (int i = 0; i < 2; i++)
			{
				game.Do("click 860 630", "wait 10", "click 640 472", "wait 600");
			}
			Quit(game);
		}
		Assert.Equal("3", Prefs(folder)["TEN_DIG_TIME"]);
		Assert.Equal("1|2|3|4|5|6|7|8|9|10|11|12", Prefs(folder)["SINGLE_TEN_DIG_STATE"]);
	}

	[Fact]
	public void EachRewardIsClaimedOnceWhenItsConditionIsMet()
	{
		string folder = new PlayerRun().Folder;
		using (LivePlayer game = Hub(folder, "s\tDAY_MISSION_STATE\t" + Today() + "#4002,1,1"))
		{
			game.Do("click 1205 150", "wait 20");             // the hub's rewards: daily missions
			string daily = game.Screen();
			Assert.Equal("未完成", Label(daily, "960 250 160 64"));   // 提升角色等级1次 0/1
			Assert.Equal("1/1", Label(daily, "160 400 200 30"));     // 通关任意副本1次
			game.Do("click 1040 282", "wait 5");              // not done: nothing
			game.Do("click 1040 402", "wait 5");              // claim: 2000 coins
			daily = game.Screen();
			AssertMoney(daily, 100, 7000);
			Assert.Equal("已领取", Label(daily, "960 370 160 64"));
			game.Do("click 1040 402", "wait 5");              // once only
			AssertMoney(game.Screen(), 100, 7000);

			game.Do("click 740 180", "wait 5");               // login days: day 1 is here
			Assert.Equal("未完成", Label(game.Screen(), "960 370 160 64"));
			game.Do("click 1040 282", "wait 5");
			AssertMoney(game.Screen(), 150, 9000);

			game.Do("click 500 180", "wait 5");               // achievements: no ten digs yet
			Assert.Equal("未完成", Label(game.Screen(), "960 250 160 64"));
			game.Do("click 1040 282", "wait 5");
			AssertMoney(game.Screen(), 150, 9000);
			// Ten digs (free), then back to the achievements.
			game.Do("click 1225 115", "wait 5", "click 75 395", "wait 20", "click 910 580", "wait 10", "click 640 472", "wait 5",
				"click 1090 75", "wait 5", "click 1225 115", "wait 5", "click 1205 150", "wait 20", "click 500 180", "wait 5");
			Assert.Equal("领  取", Label(game.Screen(), "960 250 160 64"));
			game.Do("click 1040 282", "wait 5");              // 100 ingots and a 龙魂
			string achieve = game.Screen();
			Assert.Equal("250", Label(achieve, "750 20 140 34"));
			Assert.Equal("已领取", Label(achieve, "960 250 160 64"));
			Quit(game);
		}
		Dictionary<string, string> prefs = Prefs(folder);
		Assert.StartsWith(Today() + "#", prefs["DAY_MISSION_STATE"]);
		Assert.Contains("4002,1,2", prefs["DAY_MISSION_STATE"]);
		Assert.Contains("4101,1,2", prefs["ACHIEVE_MISSION_STATE"]);
		Assert.Equal(Today() + "#1#1", prefs["LOGIN_STATE"]);
		Assert.Equal(1, PropState(folder)["4007"]);
	}

	[Fact]
	public void ANewDayCountsOneMoreLoginDayAndStartsTheDailyMissionsAfresh()
	{
		string folder = new PlayerRun().Folder;
		using (LivePlayer game = Hub(folder, "s\tLOGIN_STATE\t" + Today(-1) + "#1#1", "s\tDAY_MISSION_STATE\t" + Today(-1) + "#4002,1,2"))
		{
			game.Do("click 1205 150", "wait 20");
			string daily = game.Screen();
			Assert.Equal("0/1", Label(daily, "160 400 200 30"));
			Assert.Equal("未完成", Label(daily, "960 370 160 64"));
			game.Do("click 740 180", "wait 5");
			string login = game.Screen();
			Assert.Equal("已领取", Label(login, "960 250 160 64"));
			Assert.Equal("领  取", Label(login, "960 370 160 64"));   // day 2
			game.Do("click 1040 402", "wait 5");
			AssertMoney(game.Screen(), 150, 5000);
			Quit(game);
		}
		// The same day again: no further login day.
		using (LivePlayer game = Hub(folder))
		{
			game.Do("click 1205 150", "wait 20", "click 740 180", "wait 5");
			string login = game.Screen();
			Assert.Equal("已领取", Label(login, "960 370 160 64"));
			Assert.Equal("未完成", Label(login, "960 490 160 64"));   // day 3
			Quit(game);
		}
		Assert.Equal(Today() + "#2#1,2", Prefs(folder)["LOGIN_STATE"]);
		Assert.Equal(2, PropState(folder)["4005"]);
	}

	[Fact]
	public void AnItemIconShowsItsInfoAndTheObtainedTickerPasses()
	{
		using (LivePlayer game = Hub(new PlayerRun().Folder))
		{
			game.Do("click 75 395", "wait 20", "click 370 580", "wait 10");   // dig once
			Assert.Matches("Label \"获得　\\S+ x\\d+\"", game.Screen());
			game.Do("wait 100");
			Assert.DoesNotContain("Label \"获得　", game.Screen());   // slid in, held, slid out

			game.Do("click 820 580", "wait 10", "click 640 472", "wait 600");
			string[] first = TenDigPrizes(game.Screen())[0];
			game.Do("click 320 250", "wait 5");              // the first slot's icon
			string info = game.Screen();
			Assert.Equal(first[0], Label(info, "580 250 240 36"));
			string des = Label(info, "470 360 340 120");
			Assert.Contains(des, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "AllRes", "d", "ti_daoju.dat")));
			game.Do("click 100 300", "wait 5");              // a tap outside closes it
			Assert.DoesNotContain("470 360 340 120 Label", game.Screen());
		}
	}

	[Fact]
	public void EachSourceOfExperienceOpensItsScreenAndItsShopRowBuysWithMinusAndPlus()
	{
		string folder = new PlayerRun().Folder;
		using (LivePlayer game = Hub(folder))
		{
			game.Do("click 44 38", "wait 20");                // the top bar's avatar: stats
			game.Click(game.Screen(), "Button \"快速升级\"");
			game.Do("wait 10");
			string origins = game.Screen();
			foreach (string source in new string[] { "副本", "挖宝", "奖励", "经验礼包" })
			{
				Assert.Contains("Label \"" + source + "\"", origins);
			}
			game.Do("click 520 297", "wait 10");              // 挖宝: the dig opens instead
			string dig = game.Screen();
			Assert.Contains("Label \"挖宝一次\"", dig);
			Assert.DoesNotContain("Label \"经验礼包\"", dig);

			game.Do("click 1225 115", "wait 5");              // back to the stats
			game.Click(game.Screen(), "Button \"快速升级\"");
			game.Do("wait 10", "click 795 380", "wait 2");    // − stops at one
			Assert.Equal("300", Label(game.Screen(), "845 360 90 40"));
			game.Do("click 985 380", "wait 2", "click 985 380", "wait 2", "click 795 380", "wait 2");
			string card = game.Screen();
			Assert.Equal("600", Label(card, "845 360 90 40"));
			Assert.Equal("40", Label(card, "820 490 130 50"));
			game.Do("click 890 515", "wait 5");               // buy two
			string bought = game.Screen();
			Assert.Contains("Label \"恭喜,获得物品\"", bought);
			Assert.Equal("60", Label(bought, "750 20 140 34"));
			game.Do("click 980 100", "wait 5", "click 100 650", "wait 5");   // close it, then the sources
			string stats = game.Screen();
			Assert.Equal("Lv.3", Label(stats, "515 102 200 30"));   // 600 experience: 100 + 200, 300 of 400
			Assert.Equal("300/400", Label(stats, "470 200 300 24"));

			// The level achievement follows at once: 角色等级达到3级 can be claimed.
			game.Do("click 990 70", "wait 5", "click 1205 150", "wait 20", "click 500 180", "wait 5");
			string achieve = game.Screen();
			Assert.Equal("3/3", Label(achieve, "160 400 200 30"));
			Assert.Equal("领  取", Label(achieve, "960 370 160 64"));
		}
	}

	[Fact]
	public void StatsShowTheAttributesAndQuickLevelUpTurnsGreyAtTheTopLevel()
	{
		using (LivePlayer game = Hub(new PlayerRun().Folder))
		{
			game.Do("click 44 38", "wait 20");
			string stats = game.Screen();
			Assert.Equal("Lv.1", Label(stats, "515 102 200 30"));
			Assert.Equal("0/100", Label(stats, "470 200 300 24"));
			foreach (string name in new string[] { "攻击：", "生命：", "防御：", "暴击率：", "移动速度：", "闪避：", "生命恢复：", "技能冷却减：", "技能无冷却率：" })
			{
				Assert.Contains("Label \"" + name + "\"", stats);
			}
			int attack = int.Parse(Label(stats, "540 305 220 32"));

			// 1500 experience from the shop row (5 x 300 for 100 ingots) reach level 5, the top.
			game.Click(stats, "Button \"快速升级\"");
			game.Do("wait 10");
			for (int i = 0; i < 4; i++)
			{
				game.Do("click 985 380", "wait 2");
			}
			game.Do("click 890 515", "wait 5", "click 980 100", "wait 5", "click 100 650", "wait 5");
			stats = game.Screen();
			Assert.Equal("Lv.5", Label(stats, "515 102 200 30"));
			Assert.True(int.Parse(Label(stats, "540 305 220 32")) > attack);
			Assert.Contains("790 190 160 60 Button \"已满级\"", stats);
			game.Do("click 870 220", "wait 10");              // grey: nothing opens
			Assert.DoesNotContain("Label \"经验礼包\"", game.Screen());
		}
	}
}
