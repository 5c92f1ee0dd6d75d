using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// Weapons, clothes and headwear, skills, pets, the pet formation and the new-pet view. A
// returning player (a save in PlayerPrefs.txt, as the game writes it after the guide stage: 5000
// coins, 100 ingots, weapon 1 and cloth 2 worn) goes from the hub to each screen. Hub buttons: pets
// (355,655), skills (475,655), weapons (595,655), clothes (715,655), headwear (835,655).
// In the same collection as the tests that answer the version check on 127.0.0.1:8642, so no
// update offer comes up here.
[Collection("servers on 127.0.0.1:8642 and 8643")]
public class CostumePetSkillTests : PlayerTests
{
	// FashionGUI: list items (first at 100,555, then 120 to the right), star/level tab (950,118),
	// equip (1100,185), upgrade/unlock (1140,645), buy now (190,665), close (1225,115).
	[Fact]
	public void WeaponsStarUpLevelUpBuyEquipAndUnequipAndTheHeroFollowsWhatIsWorn()
	{
		string run = Returning(2);
		Dictionary<string, string> s = Play(run,
			"click 595 655", "wait 20", "click 1140 645", "wait 5", "screen", "starUp",
			"wait 120", "click 1140 645", "wait 5", "screen", "needs",
			"click 981 101", "wait 5", "click 950 118", "wait 5", "click 1140 645", "wait 5", "screen", "levelUp",
			"wait 120", "click 1140 645", "wait 5", "screen", "playerLevel",
			"wait 120", "click 220 555", "wait 5", "click 190 665", "wait 5", "screen", "buy",
			"wait 120", "click 1100 185", "wait 5", "screen", "equip",
			"click 1100 185", "wait 5", "screen", "unequip",
			"click 100 555", "wait 5", "click 1100 185", "wait 5", "screen", "onlyWeapon",
			"wait 120", "click 1225 115", "wait 5", "click 44 38", "wait 10", "screen", "hero",
			"key Escape", "wait 2", "click 760 435", "wait 5");

		// Star 1 costs 1000 coins and adds 30 attack; the star-0 level cap 3 becomes 5.
		Assert.Contains("Label \"升星成功\"", s["starUp"]);
		Assert.Contains("Label \"4000\"", s["starUp"]);
		Assert.Contains("Label \"80\"", s["starUp"]);
		Assert.Contains("Label \"(星等限制最高等级:5)\"", s["starUp"]);
		// Star 2 can be paid for but needs level 3: the unmet need is listed.
		Assert.Contains("Label \"升星需求\"", s["needs"]);
		Assert.Contains("Label \"角色等级达到3级\"", s["needs"]);
		Assert.Contains("Label \"4000\"", s["needs"]);
		// Level 2 costs 200 coins; level 3 would pass the hero's level 2.
		Assert.Contains("Label \"升级成功\"", s["levelUp"]);
		Assert.Contains("Label \"Lv.2\"", s["levelUp"]);
		Assert.Contains("Label \"3800\"", s["levelUp"]);
		Assert.Contains("Label \"装备等级无法超过角色等级\"", s["playerLevel"]);
		Assert.Contains("Label \"3800\"", s["playerLevel"]);
		// 青锋刀 bought for 50 ingots, then worn beside 精钢刀: the weapons' attack adds up.
		Assert.Contains("Label \"获得青锋刀\"", s["buy"]);
		Assert.Contains("Label \"50\"", s["buy"]);
		Assert.Contains("Label \"180\"", s["equip"]);
		Assert.Contains("Label \"卸  下\"", s["equip"]);
		Assert.Contains("Label \"100\"", s["unequip"]);
		Assert.Contains("Label \"装  备\"", s["unequip"]);
		Assert.Contains("Label \"装备多把武器时才可进行卸下操作!\"", s["onlyWeapon"]);
		// The hero: level 2's 60 attack + 精钢刀 at level 2 and star 1 (70 + 30); 1200 HP + 布衣's 200.
		Assert.Contains("Label \"160\"", s["hero"]);
		Assert.Contains("Label \"1400\"", s["hero"]);
		Assert.Equal("1,2,2,1|2,1,1,0|5001,0,1,0", Prefs(run)["FASHION_STATE"]);
	}

	// A fashion's level stops at its star's cap; clothes unlock with coins and headwear is bought
	// with ingots, and what is got is worn when nothing of its kind is.
	[Fact]
	public void TheStarCapStopsLevellingAndClothesAndHeadwearUnlockWithTheirGoods()
	{
		string run = Returning(1);
		Dictionary<string, string> s = Play(run,
			"click 715 655", "wait 20", "click 950 118", "wait 5", "click 1140 645", "wait 5", "screen", "cap",
			"wait 120", "click 220 555", "wait 5", "click 1140 645", "wait 5", "screen", "unlock",
			"wait 120", "click 1100 185", "wait 5", "screen", "equip",
			"click 1225 115", "wait 5", "click 835 655", "wait 20", "screen", "head",
			"click 190 665", "wait 5", "screen", "bought",
			"key Escape", "wait 2", "click 760 435", "wait 5");

		Assert.Contains("Label \"装备等级，不能超过星等限制等级，请移步升星界面\"", s["cap"]);
		Assert.Contains("Label \"Lv.1\"", s["cap"]);
		Assert.Contains("Label \"获得锦绣袍\"", s["unlock"]);
		Assert.Contains("Label \"2000\"", s["unlock"]);
		Assert.Contains("Label \"400\"", s["equip"]);   // 锦绣袍's HP replaces 布衣's 200
		Assert.DoesNotContain("Label \"200\"", s["equip"]);
		Assert.Contains("Label \"获取材料\"", s["head"]); // 3 x 精炼石 not owned
		Assert.Contains("Label \"0/3\"", s["head"]);
		Assert.Contains("Label \"获得紫金冠\"", s["bought"]);
		Assert.Contains("Label \"60\"", s["bought"]);     // 100 - 40 ingots
		Assert.Contains("Label \"已装备\"", s["bought"]);
		Assert.Equal("1,2,1,0|2,0,1,0|5002,1,1,0|5003,1,1,0", Prefs(run)["FASHION_STATE"]);
	}

	// SkillGUI: the first upgradable skill (旋风斩) is selected; its button (1060,635). Four skills
	// show (at 160,625, then 100 to the right); the right arrow (550,630) brings in the fifth, 裂空斩,
	// carried only by 青锋刀, which is not owned.
	[Fact]
	public void SkillUpgradeTakesItsGoodsAndGetShowsWhereToGetThem()
	{
		string run = Returning(1);
		Dictionary<string, string> s = Play(run,
			"click 475 655", "wait 20", "screen", "skills",
			"click 1060 635", "wait 5", "screen", "upgraded",
			"wait 120", "click 1060 635", "wait 10", "screen", "get",
			"click 1250 700", "wait 10", "click 550 630", "wait 30", "click 460 625", "wait 5",
			"click 1060 635", "wait 5", "screen", "locked",
			"key Escape", "wait 2", "click 760 435", "wait 5");

		Assert.Contains("Label \"旋风斩\"", s["skills"]);
		Assert.Contains("Label \"Lv.0\"", s["skills"]);
		Assert.Contains("Label \"5000/500\"", s["skills"]);
		Assert.Contains("Label \"升级成功\"", s["upgraded"]);
		Assert.Contains("Label \"Lv.1\"", s["upgraded"]);
		// Lv.1 and the next level say what the fight deals at every level (sk/2002.xml): 80%.
		Assert.Contains("755 225 420 80 Label \"旋身连斩周围的敌人三次，每次造成80%攻击的伤害。\"", s["upgraded"]);
		Assert.Contains("755 360 420 80 Label \"旋身连斩周围的敌人三次，每次造成80%攻击的伤害。\"", s["upgraded"]);
		Assert.Contains("Label \"4500\"", s["upgraded"]);
		Assert.Contains("Label \"0/2\"", s["upgraded"]);     // level 2: 2 x 精炼石
		Assert.Contains("Label \"获   取\"", s["upgraded"]);
		Assert.Contains("Label \"挖宝获得\"", s["get"]);
		Assert.Contains("Label \"领取登录奖励获得\"", s["get"]);
		Assert.Contains("Label \"青锋刀专属技能\"", s["locked"]);
		Assert.Contains("Label \"尚未解锁青锋刀,暂不能升级\"", s["locked"]);
		Assert.Contains("Label \"4500\"", s["locked"]);
		Assert.Contains("2002,1,1", Prefs(run)["SKILL_STATE"]);
		Assert.Contains("2006,1,0", Prefs(run)["SKILL_STATE"]);
	}

	// PetGUI: pets at (100,580) and (220,580); unlock / level up / get at (1060,635).
	[Fact]
	public void PetsUnlockAndLevelUpForCoinsButNotPastTheHerosLevel()
	{
		string run = Returning(2);
		Dictionary<string, string> s = Play(run,
			"click 355 655", "wait 20", "screen", "pets",
			"click 1060 635", "wait 10", "click 1250 700", "wait 10", "screen", "unlocked",
			"click 1060 635", "wait 5", "screen", "levelUp",
			"wait 120", "click 1060 635", "wait 5", "screen", "playerLevel",
			"wait 120", "click 220 580", "wait 5", "click 1060 635", "wait 10", "screen", "get",
			"key Escape", "wait 2", "click 760 435", "wait 5");

		Assert.Contains("Label \"小虎\"", s["pets"]);
		Assert.Contains("Label \"解锁消耗:\"", s["pets"]);
		Assert.Contains("Label \"5000/2000\"", s["pets"]);
		Assert.Contains("Label \"3000\"", s["unlocked"]);
		Assert.Contains("Label \"3000/500\"", s["unlocked"]);
		Assert.Contains("Label \"升级成功\"", s["levelUp"]);
		Assert.Contains("Label \"2500\"", s["levelUp"]);
		Assert.Contains("Label \"Lv.2\"", s["levelUp"]);
		Assert.Contains("Label \"宠物等级无法超过角色等级\"", s["playerLevel"]);
		Assert.Contains("Label \"2500\"", s["playerLevel"]);
		Assert.Contains("Label \"灵狐\"", s["get"]);        // 10 x 灵玉, none owned
		Assert.Contains("Label \"挖宝获得\"", s["get"]);
		Assert.Equal("5001,2,-1", Prefs(run)["PET_STATE"]);
	}

	// PetBattleGUI: grid cells (300,170), (430,170), ...; slots (750,250), (865,250), (980,250); OK (860,595).
	[Fact]
	public void TheFormationTakesDraggedPetsAndRefusesOnesNotOwned()
	{
		string run = Returning(1);
		Dictionary<string, string> s = Play(run,
			"click 355 655", "wait 20", "click 1060 635", "wait 10", "click 1250 700", "wait 10",
			"click 300 678", "wait 10", "press 430 170", "wait 2", "release 430 170", "wait 2", "screen", "notOwned",
			"drag 300 170 750 250", "wait 2", "release 750 250", "wait 2", "click 860 595", "wait 5", "screen", "saved",
			"key Escape", "wait 2", "click 760 435", "wait 5");

		Assert.Contains("Label \"将宠物拖拽到右边任意格子内布阵\"", s["notOwned"]);
		Assert.Contains("Label \"未拥有的宠物无法上阵!\"", s["notOwned"]);
		Assert.DoesNotContain("将宠物拖拽到右边任意格子内布阵", s["saved"]);
		Assert.Equal("5001,1,0", Prefs(run)["PET_STATE"]);
	}

	// A pet's first unlock opens its view (name, description, model); a tap outside closes it.
	[Fact]
	public void ANewPetOpensItsViewUntilTappedOutside()
	{
		Dictionary<string, string> s = Play(Returning(1),
			"click 355 655", "wait 20", "click 1060 635", "wait 10", "screen", "view",
			"click 1250 700", "wait 10", "screen", "closed");

		Assert.Contains("Label \"山林中捡到的小老虎，勇猛好斗。\"", s["view"]);
		Assert.Contains("360 120 560 40 Label \"小虎\"", s["view"]);
		Assert.DoesNotContain("山林中捡到的小老虎", s["closed"]);
		Assert.Contains("Label \"Lv.1\"", s["closed"]);
	}

	// A returning player at this level with the start's goods, in a new folder. Coins and ingots are
	// saved plain: without the masking key the game reads them as they are.
	static string Returning(int level)
	{
		string folder = new PlayerRun().Folder;
		File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"),
			"i\tIS_EXIST_RECORD\t1\ns\tPLAYER_ATTR_DATA\t1," + level + ",0\ns\tSCENE_STATE\t1,3,1|1001,0,0\n" +
			"i\tPLAYER_CURR_INGOT\t100\ni\tPLAYER_CURR_COINS\t5000\ns\tFASHION_STATE\t1,2,1,0|2,1,1,0\n");
		return folder;
	}

	// Starts the Player, runs it to the hub, then runs the commands; a name that is no command marks
	// the end of a part (the Player answers "unknown command: name"). Returns each part by name.
	static Dictionary<string, string> Play(string folder, params string[] commands)
	{
		string o;
		using (StartTests.LivePlayer game = new StartTests.LivePlayer(folder))
		{
			game.RunUntil("播放音乐类型:EMUSIC_LOGIN"); // the hub opens
			game.Do("wait 5");
			int start = game.Output.Length;
			game.Do(commands);
			o = game.Output.Substring(start);
		}
		Dictionary<string, string> parts = new Dictionary<string, string>();
		string[] split = o.Split("unknown command: ");
		for (int i = 1; i < split.Length; i++)
		{
			parts[split[i].Substring(0, split[i].IndexOf('\n')).Trim()] = split[i - 1];
		}
		return parts;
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
}
