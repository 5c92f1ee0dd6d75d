using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;
using LivePlayer = StartTests.LivePlayer;

// The shop, real-money buying, gift packs, limited-time offers and gift pop-ups, played by
// a returning player (a save written into PlayerPrefs.txt) from the start. Shop data: stores
// 3001-3032 (ti_shangcheng_wupin), packs (ti_xianshi_libao), pop-ups (ti_libao_tankuang); every
// pop-up asks that store 3021 (10000 coins) was bought once. With no game server the day windows
// open; the night ones need the server's night flag, so the class shares the servers' collection.
[Collection("servers on 127.0.0.1:8642 and 8643")]
public class ShopTests : PlayerTests
{
	// The hub of a player with 100 ingots, 5000 coins, these stages ("id,stars,times|…") and these
	// purchases ("store,count|…").
	static LivePlayer Hub(string storeState = "", string sceneState = "1,3,1")
	{
		string folder = new PlayerRun().Folder;
		File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"),
			"i\tIS_EXIST_RECORD\t1\ns\tPLAYER_ATTR_DATA\t1,1,0\ns\tSCENE_STATE\t" + sceneState +
			"\ni\tPLAYER_CURR_INGOT\t100\ni\tPLAYER_CURR_COINS\t5000\ns\tFASHION_STATE\t1,2,1,0|2,1,1,0\ns\tSTORE_STATE\t" + storeState + "\n");
		LivePlayer game = new LivePlayer(folder);
		game.RunUntil("RequestFile---client/android/0/version(1.0.0).txt");
		game.WaitFor("http connect error");
		game.RunUntil("播放音乐类型:EMUSIC_LOGIN");
		game.Do("wait 5");
		return game;
	}

	// Ingots and coins as the top bar shows them.
	static void AssertMoney(string screen, int ingots, int coins)
	{
		Assert.Contains("750 20 140 34 Label \"" + ingots + "\"", screen);
		Assert.Contains("450 20 140 34 Label \"" + coins + "\"", screen);
	}

	static int Count(string text, string what)
	{
		return Regex.Matches(text, Regex.Escape(what)).Count;
	}

	[Fact]
	public void ShopSellsForIngotsUpToTheLimitAndSendsAShortPlayerToTheIngotPage()
	{
		using (LivePlayer game = Hub())
		{
			game.Do("click 75 515", "wait 10");                  // the hub's gift shop
			string shop = game.Screen();
			Assert.Contains("Label \"VIP礼包\"", shop);
			Assert.Contains("Label \"10.00元\"", shop);
			game.Do("click 500 113", "wait 5");                  // the coins tab
			shop = game.Screen();
			Assert.Contains("Label \"一万铜钱\"", shop);
			Assert.Contains("220 570 120 50 Label \"10\"", shop);   // its price in ingots

			game.Do("click 278 593", "wait 10");                 // buy 10000 coins for 10 ingots
			string got = game.Screen();
			Assert.Contains("Label \"恭喜,获得物品\"", got);
			Assert.Contains("Label \"铜钱x10000\"", got);
			AssertMoney(got, 90, 15000);

			// 50000 coins for 40 ingots, once only.
			game.Do("click 980 100", "wait 5", "click 638 593", "wait 10", "click 980 100", "wait 5", "click 638 593", "wait 3");
			string limit = game.Screen();
			Assert.Contains("Label \"已达购买上限\"", limit);
			AssertMoney(limit, 50, 65000);

			// 300000 coins cost 200 ingots: the tip, then the ingot page.
			game.Do("wait 120", "click 998 593", "wait 3");
			Assert.Contains("Label \"需求元宝不足,自动前往购买!\"", game.Screen());
			string ingots = game.RunUntilScreen("Label \"60元宝\"");
			AssertMoney(ingots, 50, 65000);
		}
	}

	[Fact]
	public void RealMoneyBuyWaitsForTheBillingThatAnswersUnpaidAndGrantsNothing()
	{
		using (LivePlayer game = Hub())
		{
			game.Do("click 75 515", "wait 10", "click 290 113", "wait 5", "click 278 593");   // 60 ingots for 6.00
			Assert.Contains("Label \"请稍等，正在处理支付结果.\"", game.Screen());
			Assert.Contains("Pay(3011, 600, 60元宝, 充值60元宝。)", game.Output);
			game.Do("wait 3");                                     // the answer ends the wait
			string after = game.Screen();
			Assert.Contains("Statistics.OnEvent 60元宝 FailedBuy=商城界面", game.Output);
			Assert.DoesNotContain("请稍等", after);
			Assert.Contains("Label \"60元宝\"", after);            // the shop goes on
			AssertMoney(after, 100, 5000);
		}
	}

	// The billing stand-in answers paid only when this process sets it, and the Player runs in its
	// own process, which reads nothing that could set it. So the paid branch runs here, in-process,
	// through the game's own StoreManager.StartBuyStore -> DeviceInterface.Pay, whose answer the
	// store and the wait pop-up take in a later frame.
	[Fact]
	public void RealMoneyBuyGrantsOnlyWhenBillingAnswersPaid()
	{
		Resource.DAT_DIR = Path.Combine(AppContext.BaseDirectory, "Resources", "AllRes", "d") + "/";
		Control.netManager = new NetManager();
		Control.myGuideManager = new MyGuideManager();
		if (Control.guiManager == null)
		{
			GameObject go = new GameObject("GUI");
			Control.inputManager = go.AddComponent<InputManager>();
			Control.guiManager = go.AddComponent<GUIManager>();
		}
		PlayerManager.currRecord = new Record();
		StoreManager.LoadAllStoreDataFromDat();
		StoreData offer = StoreManager.GetStoreById(3008); // a one-time real-money offer: 30 ingots
		Assert.Equal(EComsumeType.ERmb, offer.ConsumeType);
		Assert.Contains(StoreManager.timeLimitBuy, g => g.storeData == offer);

		int windows = Control.guiManager.GetGUICount();
		StoreManager.StartBuyStore(offer);
		Frames(5);
		Assert.Equal(0, PlayerManager.currRecord.Ingot);
		Assert.Equal(0, offer.iHadBuyTime);
		Assert.Equal(windows, Control.guiManager.GetGUICount()); // the wait pop-up came and went

		StoreData ingots = StoreManager.GetStoreById(3011); // 60 ingots, two lots at once
		ingots.ToBuyCount = 2;
		try
		{
			AndroidJavaObject.bPaid = true;
			StoreManager.StartBuyStore(offer);
			Frames(5);
			Assert.Equal(30, PlayerManager.currRecord.Ingot);
			Assert.Equal(1, offer.iHadBuyTime);
			Assert.Equal(windows + 1, Control.guiManager.GetGUICount()); // the congratulation alone
			Assert.Null(Control.guiManager.FindGUI(GUIDef.GUI_WaitForReqGUI));
			StoreManager.StartBuyStore(ingots);
			Frames(5);
		}
		finally
		{
			AndroidJavaObject.bPaid = false;
		}
		Assert.Equal(150, PlayerManager.currRecord.Ingot);
		Assert.Equal(2, ingots.iHadBuyTime);
		Assert.DoesNotContain(StoreManager.timeLimitBuy, g => g.storeData == offer); // sold out: no longer offered
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Host.RunFrame();
		}
	}

	[Fact]
	public void GiftPacksBuyClaimAndGoGetByDay()
	{
		using (LivePlayer game = Hub())
		{
			game.Do("click 75 275", "wait 10");                  // the hub's VIP gift
			Assert.Contains("Label \"10.00元\"", game.Screen());
			game.Do("click 640 625", "wait 3");                  // buy: real money, refused
			Assert.Contains("Pay(3001, 1000, VIP礼包,", game.Output);
			game.Do("wait 160", "click 1015 110", "wait 5");     // close it

			game.Do("click 75 155", "wait 10");                  // the time-limited gifts, one tab each
			string gifts = game.Screen();
			Assert.Equal(3, Count(gifts, " 130 90 Button \"\""));
			Assert.Contains("Label \"6.00元\"", gifts);
			game.Do("click 225 255", "wait 3");                  // the second: free to claim
			game.Click(game.Screen(), "Label \"领    取\"");
			game.Do("wait 10");
			string got = game.Screen();
			Assert.Contains("Label \"铜钱x2000 经验x100\"", got);
			AssertMoney(got, 100, 7000);
			Assert.Equal(2, Count(got, " 130 90 Button \"\""));  // claimed out: its tab is gone

			game.Do("click 980 100", "wait 5", "click 225 255", "wait 3");   // now the second: go and get it
			game.Click(game.Screen(), "Label \"前往获取\"");
			game.Do("wait 10");
			Assert.Contains("Label \"挖宝一次\"", game.Screen());   // the dig
		}
	}

	[Fact]
	public void AtNightGiftsAndOffersBuyOnATapOfThePicture()
	{
		using (NightServer server = new NightServer())
		using (LivePlayer game = Hub())
		{
			game.Do("click 75 275", "wait 10");                  // the VIP gift, night version
			string gift = game.Screen();
			Assert.Contains("Label \"资费:10.00元\"", gift);
			Assert.Contains("Label \"领    取\"", gift);
			Assert.DoesNotContain("910 115 60 60 Button", gift);   // no close for 3 s
			game.Do("wait 150");
			Assert.Contains("910 115 60 60 Button", game.Screen());
			game.Do("click 400 200", "wait 3");                  // a tap on the picture buys
			Assert.Contains("Pay(3001, 1000, VIP礼包,", game.Output);
			game.Do("wait 160", "click 940 145", "wait 5");

			game.Do("click 200 130", "wait 10");                 // the limited-time offer, night version
			Assert.Contains("Label \"资费:50\"", game.Screen());
			game.Do("click 400 300", "wait 10");
			string got = game.Screen();
			Assert.Contains("Label \"恭喜,获得物品\"", got);
			AssertMoney(got, 50, 35000);
			Assert.Contains("Label \"资费:1.00元\"", got);        // the next offer
		}
	}

	[Fact]
	public void LimitedTimeOfferCountsDownAndSellsOneOfferAfterAnother()
	{
		using (LivePlayer game = Hub())
		{
			Assert.Contains("140 205 120 30 Label \"00:29:59\"", game.Screen());
			game.Do("wait 100");
			Assert.Contains("140 205 120 30 Label \"00:29:57\"", game.Screen());
			game.Do("click 200 130", "wait 10");
			game.Click(game.Screen(), "Label \"领    取\"");     // 30000 coins for 50 ingots
			game.Do("wait 10");
			string got = game.Screen();
			Assert.Contains("Label \"铜钱x30000 经验x200\"", got);
			AssertMoney(got, 50, 35000);
			Assert.Contains("Label \"1.00元\"", got);   // the next offer: real money
			game.Do("click 980 100", "wait 5", "click 640 625", "wait 3");
			Assert.Contains("Pay(3008, 100, 限时特惠,", game.Output);
		}
	}

	[Fact]
	public void OpeningTheShopOffersTheVipGiftOnceAfterTheFirstCoinPurchase()
	{
		using (LivePlayer game = Hub())
		{
			game.Do("click 75 515", "wait 10", "click 500 113", "wait 5", "click 278 593", "wait 10");
			Assert.DoesNotContain("VIP礼包 Open=", game.Output);  // not yet bought when the shop opened
			game.Do("click 980 100", "wait 5", "click 1223 113", "wait 5", "click 75 515", "wait 10");
			Assert.Contains("Statistics.OnEvent VIP礼包 Open=商城界面", game.Output);
			Assert.Contains("985 80 60 60 Button", game.Screen());
			game.Do("click 1015 110", "wait 5", "click 1223 113", "wait 5", "click 75 515", "wait 10");
			Assert.Equal(1, Count(game.Output, "VIP礼包 Open="));  // once a day
			Assert.DoesNotContain("985 80 60 60 Button", game.Screen());
		}
	}

	[Fact]
	public void EnteringAHarderStageOffersTheTimeLimitedGiftsThenEntersIt()
	{
		using (LivePlayer game = Hub("3021,1", "1,3,1|1001,3,1|1002,3,1|1003,3,1|1004,0,0"))
		{
			game.Do("click 1150 620", "wait 20", "click 940 225", "wait 20", "click 260 640", "wait 10");
			string gifts = game.Screen();
			Assert.Contains("Statistics.OnEvent 所有礼包 Open=副本信息界面", game.Output);
			Assert.Equal(3, Count(gifts, " 130 90 Button \"\""));
			Assert.DoesNotContain("关卡:妖晶之地", game.Output);
			game.Do("click 1015 110");                           // closing enters the stage
			game.RunUntil("Statistics.OnMission 1 关卡:妖晶之地");
		}
	}

	[Fact]
	public void ClearingAStageOffersAGift()
	{
		using (LivePlayer game = Hub("3021,1", "1,3,1|1001,0,0"))
		{
			game.Do("click 1150 620", "wait 20", "click 940 360", "wait 20", "click 260 640", "wait 400", "click 1100 70");
			game.RunUntil("Statistics.OnEvent 超神礼包 Open=通关成功");
			game.Do("wait 5");
			string screen = game.Screen();
			Assert.Contains("Label \"挑战成功\"", screen);
			Assert.Contains("Label \"29.00元\"", screen);
		}
	}

	[Fact]
	public void KnockedDownThePlayerMayTryAPetFreeAndFailingOffersAGift()
	{
		using (LivePlayer game = Hub("3021,1", "1,3,1|1001,3,1|1002,0,0"))
		{
			game.Do("click 1150 620", "wait 20", "click 940 495", "wait 20", "click 260 640");
			game.RunUntil("Statistics.OnEvent 萌宠试用 Open=复活界面");
			game.Do("wait 20");
			string trial = game.Screen();
			Assert.Contains("Label \"十分遗憾，你已被击倒！\"", trial);
			Assert.DoesNotContain("985 80 60 60 Button", trial);   // no way out but the trial
			Assert.DoesNotContain("Skill Res = 2201", game.Output);
			game.Click(trial, "Label \"免费试用\"");
			game.Do("wait 5");
			Assert.Contains("Skill Res = 2201", game.Output);     // the pet (小虎, skill 2201) joins the fight
			string relive = game.Screen();
			Assert.DoesNotContain("免费试用", relive);
			Assert.Contains("Label \"十分遗憾，你已被击倒！\"", relive);

			game.Do("click 850 220");                            // give up: the stage fails
			game.RunUntil("Statistics.OnEvent 新手礼包 Open=通关失败");
			game.Do("wait 5");
			string failed = game.Screen();
			Assert.Contains("Label \"挑战失败\"", failed);
			Assert.Contains("Label \"6.00元\"", failed);
		}
	}

	// The game server stand-in with its night flag on, on the config's 127.0.0.1:8643.
	sealed class NightServer : IDisposable
	{
		readonly Process p;

		public NightServer()
		{
			string dir = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "stubs", "GameServer", "server.py")))
			{
				dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			}
			p = Process.Start("python3", "\"" + Path.Combine(dir, "stubs", "GameServer", "server.py") + "\" --port 8643 --night 1");
			for (int i = 0; i < 500; i++)
			{
				try
				{
					using (new TcpClient("127.0.0.1", 8643))
					{
						return;
					}
				}
				catch (SocketException)
				{
					Thread.Sleep(20);
				}
			}
			throw new Exception("no game server on 8643");
		}

		public void Dispose()
		{
			p.Kill();
			p.WaitForExit();
		}
	}
}
