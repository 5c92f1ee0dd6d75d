using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

// The start. First launch, version check and update, new game, continue, the hub, settings
// and quit, each run by the Player from its start. The version check asks the update server on a
// thread; the Player runs frames far faster than a phone, so the tests send commands one at a time
// and wait, in real time with no frame running, for the check's answer before going on.
[Collection("servers on 127.0.0.1:8642 and 8643")]
public class StartTests : PlayerTests, IClassFixture<StartTests.SavedGame>
{
	readonly SavedGame saved;

	public StartTests(SavedGame saved)
	{
		this.saved = saved;
	}

	[Fact]
	public void FirstLaunchInstallsTheBundledFilesAndTheNextStartSkipsIt()
	{
		string folder = NewFolder();
		string bundled = Path.Combine(AppContext.BaseDirectory, "Resources", "AllRes");
		string[] list = File.ReadAllText(Path.Combine(bundled, "file_list")).Split('\n');
		using (LivePlayer game = new LivePlayer(folder))
		{
			StartToLogin(game);
			Assert.Contains("InstallManager---Finish", game.Output);
		}
		for (int i = 2; i < list.Length; i += 3)
		{
			Assert.Equal(File.ReadAllBytes(Path.Combine(bundled, list[i])), File.ReadAllBytes(Path.Combine(folder, "AllRes", list[i])));
		}
		Assert.Equal(list, File.ReadAllLines(Path.Combine(folder, "AllRes", "client", "fl.dat")));
		Assert.Equal("201512010000", File.ReadAllLines(Path.Combine(folder, "AllRes", "client", "build.dat"))[0]);

		using (LivePlayer game = new LivePlayer(folder))
		{
			StartToLogin(game);
			Assert.DoesNotContain("lengthStr=", game.Output);
		}
	}

	[Fact]
	public void ANewerResourceVersionIsOfferedDownloadedAndThenTheGameLogsIn()
	{
		string folder = NewFolder();
		string site = NewFolder();
		string bundled = Path.Combine(AppContext.BaseDirectory, "Resources", "AllRes");
		string changed = File.ReadAllText(Path.Combine(bundled, "d", "ti_youxi_peizhi.dat")).Replace("欢迎来到游戏！", "新版本已更新！");
		Directory.CreateDirectory(Path.Combine(site, "client", "android", "0"));
		Directory.CreateDirectory(Path.Combine(site, "data", "android", "d"));
		File.WriteAllText(Path.Combine(site, "client", "android", "0", "version(1.0.0).txt"),
			"{\"client_ver\":\"1.0.0\",\"res_ver\":\"2\",\"file_name\":\"\",\"file_size\":\"0\",\"md5\":\"\"," +
			"\"download_url\":\"http://127.0.0.1:8642/\",\"res_dir\":\"data\"}");
		File.WriteAllText(Path.Combine(site, "data", "android", "d", "ti_youxi_peizhi.dat"), changed);
		// The server's list is the bundled one with the changed file's md5 and size.
		string[] list = File.ReadAllText(Path.Combine(bundled, "file_list")).Split('\n');
		byte[] bytes = Encoding.UTF8.GetBytes(changed);
		for (int i = 2; i < list.Length; i += 3)
		{
			if (list[i] == "d/ti_youxi_peizhi.dat")
			{
				list[i + 1] = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(bytes)).ToLowerInvariant();
				list[i + 2] = bytes.Length.ToString(CultureInfo.InvariantCulture);
			}
		}
		File.WriteAllText(Path.Combine(site, "data", "android", "file_list2.txt"), string.Join("\n", list));

		using (Server server = new Server(8642, "-m", "http.server", "8642", "--bind", "127.0.0.1", "--directory", site))
		{
			using (LivePlayer game = new LivePlayer(folder))
			{
				game.RunUntil("RequestFile---client/android/0/version(1.0.0).txt");
				game.WaitFor("updateType=");
				Assert.Contains("FileNumber=1", game.Output);
				string screen = game.RunUntilScreen("发现新资源文件，是否进行更新?");
				game.Click(screen, "Label \"确  定\"");
				game.RunUntil("ti_sucai = ");
				Assert.Contains("RequestFile---data/android/d/ti_youxi_peizhi.dat", game.Output);
			}
			// A reply that lacks its fields ends the check as an error, and the game logs in.
			File.WriteAllText(Path.Combine(site, "client", "android", "0", "version(1.0.0).txt"), "{}");
			using (LivePlayer game = new LivePlayer(folder))
			{
				game.RunUntil("ti_sucai = ");
				Assert.Contains("check ver error", game.Output);
			}
		}
		Assert.Equal(changed, File.ReadAllText(Path.Combine(folder, "AllRes", "d", "ti_youxi_peizhi.dat")));
		Assert.Equal("2", Prefs(folder)["resourceVer"]);
	}

	// An update server that takes the request and never answers: after 8 s of game time the check
	// gives up and the game logs in; when the request fails later, its thread sets the status back
	// to the update screen, and the game must still reach the hub.
	[Fact]
	public void AVersionCheckThatTimesOutLogsInAndItsLateFailureDoesNotStopTheHub()
	{
		string folder = saved.Copy();
		using (Server silent = new Server(8642, "-c", "import socket\ns = socket.socket()\n" +
			"s.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)\ns.bind(('127.0.0.1', 8642))\ns.listen()\n" +
			"held = []\nwhile True: held.append(s.accept())\n"))
		using (LivePlayer game = new LivePlayer(folder))
		{
			game.RunUntil("RequestFile---client/android/0/version(1.0.0).txt");
			game.RunUntil("ti_sucai = ");
			Assert.DoesNotContain("http connect error", game.Output);
			silent.Dispose();
			game.WaitFor("http connect error");
			game.RunUntil("播放音乐类型:EMUSIC_LOGIN");
			game.Do("wait 5");
			string hub = game.Screen();
			Assert.Contains("Label \"5000\"", hub);
			Assert.DoesNotContain("正在下载资源文件", hub);
		}
	}

	[Fact]
	public void ANewGameShowsTheOpeningStoryThenEntersTheGuideStage()
	{
		string folder = NewFolder();
		using (LivePlayer game = new LivePlayer(folder))
		{
			StartToLogin(game);
			game.RunUntil("piantou1"); // the story's first spoken line
			string story = game.Screen();
			Assert.DoesNotContain("关卡:新手试炼", game.Output);
			game.Click(story, "Button \"\""); // its only button: X
			game.RunUntil("Statistics.OnMission 1 关卡:新手试炼");
			Assert.Contains("ToLevel(2, ", game.Output);
			Assert.DoesNotContain(story.Split('\n').First(l => l.EndsWith("Button \"\"")), game.Screen());
		}
		// No record yet: the game saves once a stage is cleared for the first time.
		Assert.False(Prefs(folder).ContainsKey("IS_EXIST_RECORD"));
	}

	[Fact]
	public void ASecondStartLoadsTheSavedRecordAndOpensTheHub()
	{
		Dictionary<string, string> prefs = Prefs(saved.Folder);
		Assert.Equal("1", prefs["IS_EXIST_RECORD"]);
		Assert.Equal("1,1,0", prefs["PLAYER_ATTR_DATA"]);
		Assert.Equal(5000, int.Parse(prefs["PLAYER_CURR_COINS"]) ^ int.Parse(prefs["PLAYER_MONEY_RANDOM"]));

		string screen = ToHub(saved.Copy()).Item2;
		Assert.DoesNotContain("piantou1", screen);
		Assert.Contains("Label \"5000\"", screen);
		Assert.Contains("Label \"100\"", screen);
	}

	// Each hub button (MainGUI layout) and top-bar button (FullScreenGUI layout) with a text of the
	// screen it opens.
	public static TheoryData<string, string> HubButtons = new TheoryData<string, string>
	{
		{ "1150 620", "Label \"新手试炼\"" },            // fight: the stage list
		{ "355 655", "Label \"解锁消耗:\"" },            // pets
		{ "475 655", "Label \"升级消耗:\"" },            // skills
		{ "595 655", "Label \"精钢刀\"" },               // weapons
		{ "715 655", "Label \"布衣\"" },                 // clothes
		{ "835 655", "Label \"未解锁\"" },               // headwear
		{ "1205 150", "Label \"每日任务\"" },            // rewards
		{ "1205 260", "Label \"暂未开放,敬请期待!\"" },  // activities: not open
		{ "1205 480", "Label \"暂未开放,敬请期待!\"" },  // ranking: not open
		{ "200 150", "Label \"领    取\"" },             // limited-time buy
		// The left column fills in order: time-limited gift and VIP gift (shown while the shop has
		// them), dig, gift shop.
		{ "75 155", ".00元\"" },                          // time-limited gift: its price
		{ "75 275", ".00元\"" },                          // VIP gift
		{ "75 395", "Label \"挖宝一次\"" },              // dig
		{ "75 515", "Label \"购买后物品立即到账\"" },    // gift shop
		{ "638 35", "Label \"购买后物品立即到账\"" },    // top bar: + coins, the shop
		{ "938 35", "Label \"购买后物品立即到账\"" },    // top bar: + ingots, the shop
		{ "1168 36", "Label \"我的ID：\"" },             // top bar: settings
		{ "44 38", "Button \"快速升级\"" },              // top bar: the hero's attributes
	};

	[Theory]
	[MemberData(nameof(HubButtons))]
	public void TheHubShowsCoinsIngotsAndLevelAndEachButtonOpensItsScreen(string button, string text)
	{
		Tuple<LivePlayer, string> hub = ToHub(saved.Copy());
		using (LivePlayer game = hub.Item1)
		{
			Assert.Contains("Label \"5000\"", hub.Item2);   // coins
			Assert.Contains("Label \"100\"", hub.Item2);    // ingots
			Assert.Contains("Label \"1\"", hub.Item2);      // level
			Assert.DoesNotContain(text, hub.Item2);
			game.Do("click " + button, "wait 20");
			string screen = game.Screen();
			Assert.True(screen.Contains(text), screen);
		}
	}

	[Fact]
	public void SettingsSaveTheTogglesAndSendTheGiftCodeToTheGameServer()
	{
		string folder = saved.Copy();
		using (Server server = new Server(8643, Path.Combine(Repo(), "stubs", "GameServer", "server.py"), "--port", "8643", "--night", "0"))
		{
			Tuple<LivePlayer, string> hub = ToHub(folder);
			using (LivePlayer game = hub.Item1)
			{
				game.Do("click 1168 36", "wait 10");
				string setup = game.Screen();
				Rect music = Find(setup, "Label \"游戏音乐：\""), sound = Find(setup, "Label \"游戏音效：\"");
				// A toggle is the 48-pixel box 10 pixels right of its label; a tick over the box shows
				// it on.
				string musicBox = string.Format(CultureInfo.InvariantCulture, "{0} {1} 48 48 Texture", music.X + 160, music.Y - 5);
				Assert.Equal(2, Count(setup, musicBox));
				game.Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", music.X + 184, music.Y + 19), "wait 2");
				game.Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", sound.X + 184, sound.Y + 19), "wait 2");
				Assert.Equal(1, Count(game.Screen(), musicBox));
				Assert.Equal("0", Prefs(folder)["music"]);
				Assert.Equal("0", Prefs(folder)["soundeffect"]);
				int before = game.Output.Length;

				// An empty code is not sent.
				game.Click(game.Screen(), "Button \"兑   换\"");
				Assert.Contains("audio sound : ui/anjian volume 0", game.Output.Substring(before)); // sound now off
				Assert.Contains("Label \"输入内容不能为空\"", game.Screen());
				game.Do("wait 120");

				Rect code = Find(game.Screen(), "Label \"兑换码：\"");
				game.Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", code.X + 250, code.Y + 17), "type WELCOME");
				game.Click(game.Screen(), "Button \"兑   换\"");
				server.WaitFor("exchange pc-0001 WELCOME ok");
				game.Do("wait 5");
				Assert.Contains("Label \"恭喜,获得物品\"", game.Screen());
			}
		}
		// The next start keeps the music off.
		using (LivePlayer game = ToHub(folder).Item1)
		{
			Assert.Matches("audio music : \\S+ volume 0\n", game.Output);
		}
	}

	[Fact]
	public void SettingsShowTheNoticeButNoAboutOnThisChannel()
	{
		Tuple<LivePlayer, string> hub = ToHub(saved.Copy());
		using (LivePlayer game = hub.Item1)
		{
			game.Do("click 1168 36", "wait 10");
			string setup = game.Screen();
			// "About" shows only on the DX channel (104); the device stand-in answers channel 0.
			Assert.DoesNotContain("\"关于\"", setup);
			game.Click(setup, "Button \"游戏公告\"");
			game.Do("wait 5");
			Assert.Contains("欢迎来到游戏！新版本已上线，祝您游戏愉快。", game.Screen());
		}
	}

	[Fact]
	public void QuitAsksThenSavesAndEndsThePlayer()
	{
		string folder = saved.Copy();
		Tuple<LivePlayer, string> hub = ToHub(folder);
		using (LivePlayer game = hub.Item1)
		{
			game.Do("key Escape", "wait 2");
			string question = game.Screen();
			Assert.Contains("确定要退出游戏吗？", question);
			game.Click(question, "Label \"取  消\"");
			Assert.DoesNotContain("确定要退出游戏吗？", game.Screen());

			game.Do("click 1168 36", "wait 10");
			game.Click(game.Screen(), "Button \"退出游戏\"");
			Assert.Contains("ExitSDK()", game.Output);
			game.Click(game.Screen(), "Label \"确  定\"");
			Assert.True(game.Exited);
			Assert.Contains(" ==========SaveAllPlayerData=========== ", game.Output);
		}
		Assert.Equal("1,1,0", Prefs(folder)["PLAYER_ATTR_DATA"]);
	}

	// A player who started a new game, skipped the tutorial and quit: the saved record. The guide
	// stage is left through the game's debug switch (more than five quick taps in the top bar's
	// corner, FullScreenGUI rect 54), which turns the tutorial off and counts the stage cleared.
	public class SavedGame : IDisposable
	{
		public readonly string Folder = NewFolder();

		public SavedGame()
		{
			using (LivePlayer game = new LivePlayer(Folder))
			{
				StartToLogin(game);
				game.RunUntil("piantou1");
				game.Click(game.Screen(), "Button \"\"");
				game.RunUntil("Statistics.OnMission 1 关卡:新手试炼");
				for (int i = 0; i < 7; i++)
				{
					game.Do("click 1275 10");
				}
				game.Do("key Escape", "wait 2");
				game.Click(game.Screen(), "Label \"确  定\"");
				Assert.True(game.Exited, game.Output);
			}
		}

		public void Dispose()
		{
			Directory.Delete(Folder, true);
		}

		public string Copy()
		{
			string folder = NewFolder();
			foreach (string file in Directory.GetFiles(Folder, "*", SearchOption.AllDirectories))
			{
				string to = Path.Combine(folder, Path.GetRelativePath(Folder, file));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(file, to);
			}
			return folder;
		}
	}

	// From the start to the login, with no update server: the version check fails and the game
	// goes on.
	static void StartToLogin(LivePlayer game)
	{
		game.RunUntil("RequestFile---client/android/0/version(1.0.0).txt");
		game.WaitFor("http connect error");
		game.RunUntil("ti_sucai = ");
	}

	static Tuple<LivePlayer, string> ToHub(string folder)
	{
		LivePlayer game = new LivePlayer(folder);
		StartToLogin(game);
		game.RunUntil("播放音乐类型:EMUSIC_LOGIN"); // the hub opens
		game.Do("wait 5");
		return Tuple.Create(game, game.Screen());
	}

	static string NewFolder()
	{
		return new PlayerRun().Folder;
	}

	static string Repo()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "stubs", "GameServer", "server.py")))
		{
			dir = Path.GetDirectoryName(dir.TrimEnd('/'));
		}
		return dir;
	}

	static Dictionary<string, string> Prefs(string folder)
	{
		Dictionary<string, string> prefs = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(Path.Combine(folder, "PlayerPrefs.txt")))
		{
			string[] f = line.Split('\t');
			prefs[f[1]] = f[2];
		}
		return prefs;
	}

	static int Count(string text, string what)
	{
		return text.Split(what).Length - 1;
	}

	public struct Rect
	{
		public float X, Y, W, H;
	}

	// The rect of the first draw of the screen whose description starts with what.
	static Rect Find(string screen, string what)
	{
		foreach (string line in screen.Split('\n'))
		{
			string[] f = line.Split(' ', 5);
			if (f.Length == 5 && f[4].StartsWith(what, StringComparison.Ordinal))
			{
				float[] n = f.Take(4).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				return new Rect { X = n[0], Y = n[1], W = n[2], H = n[3] };
			}
		}
		throw new Exception("not on screen: " + what + "\n" + screen);
	}

	// A python3 server on 127.0.0.1, stopped at Dispose.
	class Server : IDisposable
	{
		readonly Process p;
		readonly StringBuilder sb = new StringBuilder();

		public Server(int port, params string[] args)
		{
			// Another run's server may still hold the port.
			for (Stopwatch free = Stopwatch.StartNew(); Listening(port); Thread.Sleep(50))
			{
				Assert.True(free.ElapsedMilliseconds < 30000, "port " + port + " is in use");
			}
			ProcessStartInfo info = new ProcessStartInfo("python3");
			info.ArgumentList.Add("-u");
			foreach (string a in args)
			{
				info.ArgumentList.Add(a);
			}
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			p = Process.Start(info);
			p.OutputDataReceived += (s, e) => { lock (sb) sb.AppendLine(e.Data); };
			p.ErrorDataReceived += (s, e) => { lock (sb) sb.AppendLine(e.Data); };
			p.BeginOutputReadLine();
			p.BeginErrorReadLine();
			for (Stopwatch w = Stopwatch.StartNew(); !Listening(port); Thread.Sleep(20))
			{
				Assert.True(w.ElapsedMilliseconds < 10000 && !p.HasExited, "no server on " + port + ": " + sb);
			}
		}

		static bool Listening(int port)
		{
			try
			{
				using (TcpClient c = new TcpClient("127.0.0.1", port))
				{
					return true;
				}
			}
			catch (SocketException)
			{
				return false;
			}
		}

		public void WaitFor(string text)
		{
			Stopwatch w = Stopwatch.StartNew();
			while (true)
			{
				lock (sb)
				{
					if (sb.ToString().Contains(text))
					{
						return;
					}
				}
				Assert.True(w.ElapsedMilliseconds < 10000, "server did not print " + text + ":\n" + sb);
				Thread.Sleep(10);
			}
		}

		public void Dispose()
		{
			if (!p.HasExited)
			{
				p.Kill();
			}
			p.WaitForExit();
		}
	}

	// The Player fed one command at a time. After each batch it is sent an unknown command as a
	// fence; the Player prints it back once it has taken every command before it.
	public class LivePlayer : IDisposable
	{
		readonly Process p;
		readonly StringBuilder sb = new StringBuilder();
		int iFence;

		public LivePlayer(string folder)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"");
			info.WorkingDirectory = folder;
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			info.StandardOutputEncoding = Encoding.UTF8;
			p = Process.Start(info);
			p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (sb) sb.AppendLine(e.Data); };
			p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (sb) sb.AppendLine(e.Data); };
			p.BeginOutputReadLine();
			p.BeginErrorReadLine();
		}

		public string Output
		{
			get { lock (sb) return sb.ToString(); }
		}

		public bool Exited
		{
			get { return p.WaitForExit(10000); }
		}

		public void Do(params string[] commands)
		{
			string fence = "fence" + (++iFence);
			try
			{
				foreach (string c in commands)
				{
					p.StandardInput.WriteLine(c);
				}
				p.StandardInput.WriteLine(fence);
				p.StandardInput.Flush();
			}
			catch (IOException)
			{
				return; // the game has quit
			}
			WaitFor("unknown command: " + fence);
		}

		// Waits in real time, no frame running, until the game has printed text or has ended.
		public void WaitFor(string text)
		{
			Stopwatch w = Stopwatch.StartNew();
			while (!Output.Contains(text))
			{
				if (p.HasExited)
				{
					p.WaitForExit();
					return;
				}
				Assert.True(w.ElapsedMilliseconds < 30000, "the game did not print " + text + ":\n" + Output);
				Thread.Sleep(2);
			}
		}

		// Runs frames, ten at a time, until the game has printed text.
		public void RunUntil(string text)
		{
			for (int i = 0; i < 3000 && !Output.Contains(text); i += 10)
			{
				Do("wait 10");
			}
			Assert.True(Output.Contains(text), "the game did not print " + text + ":\n" + Output);
		}

		// Runs frames until the screen shows text; returns that screen.
		public string RunUntilScreen(string text)
		{
			for (int i = 0; i < 3000; i += 10)
			{
				string screen = Screen();
				if (screen.Contains(text))
				{
					return screen;
				}
				Do("wait 10");
			}
			throw new Exception("not on screen: " + text + "\n" + Output);
		}

		// What the last repaint drew.
		public string Screen()
		{
			int start = Output.Length;
			Do("screen");
			return Output.Substring(start);
		}

		// Clicks the centre of the first draw described so, then lets two frames run.
		public void Click(string screen, string what)
		{
			Rect r = Find(screen, what);
			Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", r.X + r.W / 2, r.Y + r.H / 2), "wait 2");
		}

		public void Dispose()
		{
			if (!p.HasExited)
			{
				try
				{
					p.StandardInput.WriteLine("quit");
					p.StandardInput.Close();
				}
				catch (IOException)
				{
				}
				if (!p.WaitForExit(10000))
				{
					p.Kill();
				}
			}
		}
	}
}
