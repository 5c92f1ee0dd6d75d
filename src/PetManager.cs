/*
 * Keeps the game's pet roster as static state. LoadAllPetDataFromDat rebuilds AllPets from two
 * data files and a saved PlayerPrefs record, then copies each pet's stats for its current level
 * from a table keyed by pet id and level. ModifyBattlePet fills the lineup slots in battlePets. In
 * a dungeon, LoadScenePets turns those slots into the pets list and spawns only the first one
 * through BornPet, and ChangeCurrBattlePet later swaps the active pet at index 0 with another live
 * entry. SaveHadPet writes owned pets back in the id,level,pos|... form that LoadPetRecord parses.
 */
using ComponentEngine;
using UnityEngine;
using System.Collections.Generic;

public class PetManager {
	/// <summary>
	/// Every pet defined in the data file, owned or not, in file order; LoadAllPetDataFromDat
	/// clears and refills it.
	/// </summary>
	public static List<PetData> AllPets = new List<PetData>();
	/// <summary>
	/// Null until LoadScenePets runs in a dungeon; ChangeCurrBattlePet and InitBattlePet index it
	/// directly, so they rely on it having been built.
	/// </summary>
	public static List<BattlePet> pets = null; //已上阵宠物列表(pets[0]为出战宠物,下标大的为死亡宠物)
	/// <summary>
	/// Set by LoadScenePets once at least one lineup slot holds a pet.
	/// </summary>
	public static bool hadBattlePet = false;
	/// <summary>
	/// The index is the slot number and matches PetData.Pos; empty slots are null.
	/// </summary>
	private static PetData[] battlePets = new PetData[MAX_BATTLE_PET];//系统上阵宠物,不一定是出战宠物
	public static PetData[] BattlePets{
		get {return battlePets;}
	}
	/// <summary>
	/// Counts pets placed by ModifyBattlePet; SaveBattlePet resets it to zero before placing a new
	/// lineup.
	/// </summary>
	public static int BattlePetCount{
		get {return iBattlePetCount;}
	}
	
	/// <summary>
	/// Linear scan of the lineup slots that skips empty ones and matches on iGuid.
	/// </summary>
	public static bool IsPetInBattle(int petid)
	{
		for(int i=0;i<battlePets.Length;i++)
		{
			if(battlePets[i] == null)
				continue;
			if(battlePets[i].iGuid == petid)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns the isHad flag of the first pet with this id, or false when no pet has it.
	/// </summary>
	public static bool IsHadPet(int guid)
	{
		if(AllPets == null)
			return false;
		for(int i=0;i<AllPets.Count;i++)
		{
			if(AllPets[i].iGuid == guid)
				return AllPets[i].isHad;
		}
		return false;
	}
	
	/// <summary>
	/// Acts only when the dead pet is the active one at pets[0]. It marks that pet dead, then
	/// ChangeCurrBattlePet(-1) moves the first live pet from index 1 onward into slot 0, or changes
	/// nothing when none is alive.
	/// </summary>
	public static void HandleCurrPetDeath(int guid)
	{
		if(pets != null && pets.Count > 0 && pets[0] != null && pets[0].iGuid == guid)
		{
			pets[0].isDead = true;
			ChangeCurrBattlePet(-1);
		}
	}
	
	/// <summary>
	/// Writes only owned pets as id,level,pos entries joined by '|'. For example, pet 3 at level 2
	/// in slot 0 and pet 7 at level 1 outside the lineup give "3,2,0|7,1,-1". An empty list returns
	/// without writing, so the previous record stays.
	/// </summary>
	public static void SaveHadPet()
	{
		if(AllPets == null || AllPets.Count < 1)
			return;
		
		string petValue = string.Empty;
		foreach(PetData each in AllPets)
		{
			if(!each.isHad)
				continue;
			// The separator goes before every entry except the first.
			if(petValue != string.Empty)
				petValue += '|';
			petValue += string.Format("{0},{1},{2}",each.iGuid,each.iLevel,each.Pos);
		}
		PlayerPrefs.SetString(RecordId.PET_STATE,petValue);
	}
	
	/// <summary>
	/// 读dat文件+调整当前上阵宠物
	/// </summary>
	public static void LoadAllPetDataFromDat()
	{
		// The lineup is rebuilt from scratch, so slots come only from the saved record read below.
		battlePets = new PetData[MAX_BATTLE_PET];
		List<HadPet> allHadPets = new List<HadPet>();
		iHadPetCount = 0;
		// The saved owned-pet record must be read first, because each pet row below is matched
		// against it.
		LoadPetRecord(ref allHadPets);
		AllPets.Clear();
		// The level table is read only while petLevelUpData is null and is kept for later calls.
		if(petLevelUpData == null)
		{
			petLevelUpData = new Dictionary<long, PetLevelUpData>();
			FileIO uDatFile = new FileIO("ti_chongwu_dengji.dat",true);
			if (uDatFile.CheckFile())
			{
				try
				{
					// The file holds a short count and then that many fixed-layout rows. Each Get
					// call advances the file position, so fields must be read in exactly this
					// order.
					int skillNum=uDatFile.GetShort();
					Debuger.Log("ti_chongwu_dengji = " + skillNum);
					for(int i=0;i<skillNum;i++)
					{
						PetLevelUpData info = new PetLevelUpData();
						info.iGuid=uDatFile.GetInt();
						info.iLevel=uDatFile.GetInt();
						info.iFight=uDatFile.GetInt();
						info.iRealMaxHp=uDatFile.GetInt();
						info.iRealAttack=uDatFile.GetInt();
						info.iRealDefense=uDatFile.GetInt();
						info.iMaxHp=uDatFile.GetInt();
						info.iMaxEnergy=uDatFile.GetInt();
						info.iAttack=uDatFile.GetInt();
						info.iDefense=uDatFile.GetInt();
						info.iPoFang=uDatFile.GetInt();
						info.iHit=uDatFile.GetInt();
						info.iDodge=uDatFile.GetInt();
						info.iCrit=uDatFile.GetInt();
						info.iTenacity=uDatFile.GetInt();
						info.fRecoveryHp=uDatFile.GetInt();
						info.fRecoveryEnergy=uDatFile.GetInt();
						info.fAttackRecHp=uDatFile.GetInt();
						info.fAttackRecEnergy=uDatFile.GetInt();
						info.fHarmAddRate=uDatFile.GetInt();
						info.fHarmRedRate=uDatFile.GetInt();
						info.fCritHurtRate=uDatFile.GetInt();
						info.fMoveSpeed=uDatFile.GetInt();
						info.iDefenseNeed=uDatFile.GetInt();
						info.iCritNeed=uDatFile.GetInt();
						info.iDodgeNeed=uDatFile.GetInt();
						info.strSkills=uDatFile.GetString();
						info.levelUpNeed = new UpNeed();
						info.levelUpNeed.InitGoods(uDatFile.GetString());
						// The key packs the pet id into the high 32 bits and the level into the
						// low bits. For example, id 5 at level 3 gives 5<<32 + 3 = 21474836483.
						// ModifyLevelUpData builds its keys with the same formula.
						long idAddLevel = (((long)info.iGuid<<(4*8)) + info.iLevel);
						// If the same id and level appear twice, the last row read wins.
						if (!petLevelUpData.ContainsKey(idAddLevel))
						{
							petLevelUpData.Add(idAddLevel, info);
						}
						else
						{
							petLevelUpData[idAddLevel] = info;
						}
					}
				} catch (System.Exception exception)
				{
					Debuger.Log(exception.ToString());
				}
			}
			uDatFile.Close();
		}
		FileIO file = new FileIO("ti_chongwu.dat",true);
		if (file.CheckFile())
		{
			try
			{
				// This file uses the same count-then-rows layout, and the read order must again
				// match the file.
				int skillNum=file.GetShort();
				Debuger.Log("ti_chongwu = " + skillNum);
				for(int i=0;i<skillNum;i++)
				{
					PetData info = new PetData();
					info.iGuid=file.GetInt();
					info.strName=file.GetString();
					info.strIcon=Resource.GetResourceName(file.GetInt());
					info.strModel=Resource.GetResourceName(file.GetInt());
					info.fScale=file.GetFloat();
					info.fPos_Y=file.GetFloat();
					info.fPos_Z=file.GetFloat();
					info.fAlertRange=file.GetFloat();
					info.fChaseRange=file.GetFloat();
					info.iMaxArmor=file.GetInt();
					info.fArmorRecovery=file.GetFloat();
					info.strSkinTex=Resource.GetResourceName(file.GetInt());
					// Colour channels are stored as 0 to 255 and divided by 255 to fit Unity's 0
					// to 1 range.
					info.skinColor = new UnityEngine.Color(file.GetFloat()/255f,file.GetFloat()/255f,file.GetFloat()/255f);
					info.strAiScript=file.GetString();
					info.toGetNeed = new UpNeed();
					info.toGetNeed.InitGoods(file.GetString());
					info.strGet=file.GetString();
					info.strDes=file.GetString();
					// Must exist before ModifyLevelUpData runs, since that method clears and
					// refills this dictionary.
					info.currUpAttr = new Dictionary<string, string>();
					// Only the first saved record with this pet's id is applied.
					for(int j=0;j<allHadPets.Count;j++)
					{
						if(allHadPets[j].iPetId != info.iGuid)
							continue;
						info.isHad = true;
						++iHadPetCount;
						info.iLevel = allHadPets[j].iLevel;
						info.Pos = allHadPets[j].iPos;
						// Level stats are applied before the pet is placed in its slot;
						// ModifyBattlePet ignores a saved Pos outside 0 to MAX_BATTLE_PET-1, such
						// as -1.
						ModifyLevelUpData(ref info);
						ModifyBattlePet(info, info.Pos);
						break;
					}
					// Unowned pets get level-1 stats, and because isHad is false,
					// ModifyLevelUpData returns before attaching next-level data.
					if(!info.isHad)
					{
						info.iLevel = 1;//防止当id记录不可用是hadLevel也不能用
						ModifyLevelUpData(ref info);
					}
					AllPets.Add(info);
				}
			} catch (System.Exception exception)
			{
				// A pet is added only after its whole row is read, so rows completed before a
				// failure stay in AllPets.
				Debuger.Log(exception.ToString());
			}
			file.Close();
		}
		allHadPets.Clear();
	}

	private static void LoadPetRecord(ref List<HadPet> allHadPets)
	{
		// Returns without touching the list when Control.isHadRecord is false. Malformed entries
		// are skipped one by one: those with fewer than three fields, or those where int.Parse
		// throws. For example, "3,2,0|bad|7,1" yields only pet 3.
		if(!Control.isHadRecord)
			return;
		
		string petRecord = PlayerPrefs.GetString(RecordId.PET_STATE);
		if(petRecord != null)
		{
			string[] arrayItems = petRecord.Split(new char[]{'|'});
			if(arrayItems != null && arrayItems.Length >= 1)
			{
				foreach(string itemKey in arrayItems)
				{
					if(itemKey == null)
						continue;
					string[] keys = itemKey.Split(new char[]{','});
					if(keys == null || keys.Length < 3)
						continue;
					
					try
					{
						HadPet pet = new HadPet();
						pet.iPetId = int.Parse(keys[0]);
						pet.iLevel = int.Parse(keys[1]);
						pet.iPos = int.Parse(keys[2]);
						allHadPets.Add(pet);
					}
					catch(System.Exception){}
				}
			}
		}
	}
	
	public static void SaveBattlePet(PetData[] pet)
	{
		// Every pet's Pos is reset to -1 first, so pets left out of the new array drop out of the
		// lineup; array index i becomes the slot, and a null entry clears its slot.
		iBattlePetCount = 0;
		for(int i=0;i<AllPets.Count;i++)
			AllPets[i].Pos = -1;
		for(int i=0;i<pet.Length;i++)
			ModifyBattlePet(pet[i], i);
	}
	
	private static void ModifyBattlePet(PetData pet, int pos)
	{
		// Out-of-range slots are ignored. The slot is emptied first and refilled only for a
		// non-null pet, which takes the slot as its Pos and increments iBattlePetCount.
		if(pos >= battlePets.Length || pos < 0)
			return;
		if(battlePets[pos] != null)
		{
			battlePets[pos] = null;
		}
		if(pet != null)
		{
			pet.Pos = pos;
			battlePets[pos] = pet;
			++iBattlePetCount;
		}
	}
	
	public static void LevelUpPet(ref PetData pet)
	{
		// Skill icons loaded for the old level are freed before ModifyLevelUpData calls
		// ModifySkills. Icons for whatever hadSkillItems holds afterwards are then loaded at
		// 60x60.
		pet.iLevel++;
		if(pet.hadSkillItems != null)
		{
			for(int i=0;i<pet.hadSkillItems.Length;i++)
			{
				if(pet.hadSkillItems[i].texPicture != null)
					Resource.FreeIcon(pet.hadSkillItems[i].strIcon);
			}
		}
		ModifyLevelUpData(ref pet);
		if(pet.hadSkillItems != null)
		{
			for(int i=0;i<pet.hadSkillItems.Length;i++)
				pet.hadSkillItems[i].texPicture = Resource.GetIcon(pet.hadSkillItems[i].strIcon,60,60);
		}
	}
	
	public static int HadPetCount{
		get {return iHadPetCount;}
	}

	/// <summary>
	/// 读取不同等级的宠物数据
	/// </summary>
	/// <param name="pet"></param>
	private static void ModifyLevelUpData(ref PetData pet)
	{
		// Requires petLevelUpData to be loaded and pet.currUpAttr to be non-null. If no row exists
		// for this id and level, the pet keeps its earlier stats and attribute text.
		if(pet == null)
			return;
		long idKey = (((long)pet.iGuid<<(4*8)) + pet.iLevel);
		if (petLevelUpData.ContainsKey(idKey))
		{
			// Cleared only when a row exists, so the dictionary is rebuilt from this level's
			// values below.
			pet.currUpAttr.Clear();
			PetLevelUpData config = petLevelUpData[idKey];
			// The table's iFight becomes the score that GetPetTotalScore sums.
			pet.iTotalScore = config.iFight;
			pet.iRealMaxHp = config.iRealMaxHp;
			pet.iRealAttack = config.iRealAttack;
			pet.iRealDefense = config.iRealDefense;
			pet.iMaxHp = config.iMaxHp;
			pet.iMaxEnergy = config.iMaxEnergy;
			pet.iAttack = config.iAttack;
			pet.iDefense = config.iDefense;
			pet.iCrit = config.iCrit;
			pet.iDodge = config.iDodge;
			pet.iHit = config.iHit;
			pet.iTenacity = config.iTenacity;
			pet.iPoFang = config.iPoFang;
			pet.iDefenseNeed = config.iDefenseNeed;
			pet.iDodgeNeed = config.iDodgeNeed;
			pet.iCritNeed = config.iCritNeed;
			pet.fMoveSpeed = config.fMoveSpeed;
			pet.fRecoveryHp = config.fRecoveryHp;
			pet.fRecoveryEnergy = config.fRecoveryEnergy;
			pet.fAttackRecHp = config.fAttackRecHp;
			pet.fAttackRecEnergy = config.fAttackRecEnergy;
			pet.fHarmAddRate = config.fHarmAddRate;
			pet.fHarmRedRate = config.fHarmRedRate;
			pet.fCritHurtRate = config.fCritHurtRate;

            // Only positive stats get a display line. Percent-style stats are shown as value times
            // 0.1 with no decimals, so iDefense 250 shows "25%"; the other stats show the raw
            // number.
            if (pet.iMaxHp > 0) pet.currUpAttr.Add(S._("生    命:"), pet.iMaxHp.ToString());
            if (pet.iMaxEnergy > 0) pet.currUpAttr.Add(S._("能    量:"), pet.iMaxEnergy.ToString());
            if (pet.iAttack > 0) pet.currUpAttr.Add(S._("攻    击:"), pet.iAttack.ToString());
            if (pet.iDefense > 0) pet.currUpAttr.Add(S._("防    御:"), string.Format("{0:f0}%", pet.iDefense * 0.1f));
            if (pet.iCrit > 0) pet.currUpAttr.Add(S._("暴    击:"), string.Format("{0:f0}%", pet.iCrit * 0.1f));
            if (pet.iDodge > 0) pet.currUpAttr.Add(S._("闪    避:"), pet.iDodge.ToString());
            if (pet.iHit > 0) pet.currUpAttr.Add(S._("命    中:"), pet.iHit.ToString());
            if (pet.iTenacity > 0) pet.currUpAttr.Add(S._("韧    性:"), pet.iTenacity.ToString());
            if (pet.iPoFang > 0) pet.currUpAttr.Add(S._("破    防:"), pet.iPoFang.ToString());
            if (pet.fRecoveryHp > 0) pet.currUpAttr.Add(S._("生命恢复:"), string.Format("{0:f0}%", pet.fRecoveryHp * 0.1f));
            if (pet.fRecoveryEnergy > 0) pet.currUpAttr.Add(S._("能量恢复:"), string.Format("{0:f0}%", pet.fRecoveryEnergy * 0.1f));
            if (pet.fAttackRecHp > 0) pet.currUpAttr.Add(S._("攻击吸血:"), pet.fAttackRecHp.ToString());
            if (pet.fAttackRecEnergy > 0) pet.currUpAttr.Add(S._("攻击聚能:"), pet.fAttackRecEnergy.ToString());
            if (pet.fHarmAddRate > 0) pet.currUpAttr.Add(S._("伤害加成:"), string.Format("{0:f0}%", pet.fHarmAddRate * 0.1f));
            if (pet.fHarmRedRate > 0) pet.currUpAttr.Add(S._("伤害减免:"), string.Format("{0:f0}%", pet.fHarmRedRate * 0.1f));
            if (pet.fCritHurtRate > 0) pet.currUpAttr.Add(S._("暴击伤害:"), string.Format("{0:f0}%", pet.fCritHurtRate * 0.1f));

			// Skills for this level come from the row's skill string.
			pet.ModifySkills(config.strSkills);
			
			// Unowned pets stop here and get no next-level preview and no levelUpNeed.
			if(!pet.isHad)
				return;
			//下一等级数据... 如果下一等级存在
			idKey = (((long)pet.iGuid<<(4*8)) + (pet.iLevel+1));
			// Level+1 is looked up with the same key formula. When that row exists, its
			// requirements become levelUpNeed and SetLevelUpAttr appends the gains; at the top
			// level, existLevelUpData becomes false.
			if (petLevelUpData.ContainsKey(idKey))
			{
				pet.existLevelUpData = true;
				pet.levelUpNeed = petLevelUpData[idKey].levelUpNeed;
				SetLevelUpAttr(ref pet, petLevelUpData[idKey]);
			}
			else
			{
				pet.existLevelUpData = false;
			}
		}
	}
	
	private static void SetLevelUpAttr(ref PetData pet, PetLevelUpData upData)
	{
		// Appends orange rich-text gains to the lines ModifyLevelUpData built, for each stat that
		// is positive at the next level. If the current value is positive and the next is higher,
		// "+diff" is appended: attack 120 going to 150 turns "120" into
		// "120<color=orange>+30</color>". If the current value is zero or less, a new "0+next"
		// line is added. A stat that drops or stays the same gets nothing.
		if(pet == null || upData == null)
			return;
		int iDif = 0;
		string currValue = string.Empty;
		if(upData.iMaxHp > 0){
			iDif = upData.iMaxHp - pet.iMaxHp;
			if(pet.iMaxHp > 0){
				if(iDif > 0){
					// The indexer lookup relies on ModifyLevelUpData having added a line for every
					// positive current stat.
					currValue = pet.currUpAttr[S._("生    命:")];
					currValue += string.Format ("<color=orange>+{0}</color>", iDif);
					pet.currUpAttr[S._("生    命:")] = currValue;
				}
			}else{
				// A zero stat has no line yet, so Add is used instead of an update.
				pet.currUpAttr.Add(S._("生    命:"), string.Format ("0<color=orange>+{0}</color>", upData.iMaxHp));
			}
		}
		if(upData.iMaxEnergy > 0){
			iDif = upData.iMaxEnergy - pet.iMaxEnergy;
			if(pet.iMaxEnergy > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("能    量:")];
					currValue += string.Format ("<color=orange>+{0}</color>", iDif);
					pet.currUpAttr[S._("能    量:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("能    量:"), string.Format ("0<color=orange>+{0}</color>", upData.iMaxEnergy));
			}
		}
		if(upData.iAttack > 0){
			iDif = upData.iAttack - pet.iAttack;
			if(pet.iAttack > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("攻    击:")];
					currValue += string.Format ("<color=orange>+{0}</color>", iDif);
					pet.currUpAttr[S._("攻    击:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("攻    击:"), string.Format ("0<color=orange>+{0}</color>", upData.iAttack));
			}
		}
		if(upData.iDefense > 0){
			iDif = upData.iDefense - pet.iDefense;
			if(pet.iDefense > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("防    御:")];
					// Percent stats scale the difference the same way, so a gain of 100 shows
					// "+10%".
					currValue += string.Format ("<color=orange>+{0:f0}%</color>", iDif * 0.1f);
					pet.currUpAttr[S._("防    御:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("防    御:"), string.Format ("0<color=orange>+{0:f0}%</color>", upData.iDefense * 0.1f));
			}
		}
		if(upData.iCrit > 0){
			iDif = upData.iCrit - pet.iCrit;
			if(pet.iCrit > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("暴    击:")];
					currValue += string.Format ("<color=orange>+{0:f0}%</color>", iDif * 0.1f);
					pet.currUpAttr[S._("暴    击:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("暴    击:"), string.Format ("0<color=orange>+{0:f0}%</color>", upData.iCrit * 0.1f));
			}
		}
		if(upData.iDodge > 0){
			iDif = upData.iDodge - pet.iDodge;
			if(pet.iDodge > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("闪    避:")];
					currValue += string.Format ("<color=orange>+{0}</color>", iDif);
					pet.currUpAttr[S._("闪    避:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("闪    避:"), string.Format ("0<color=orange>+{0}</color>", upData.iDodge));
			}
		}
		if(upData.iHit > 0){
			iDif = upData.iHit - pet.iHit;
			if(pet.iHit > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("命    中:")];
					currValue += string.Format ("<color=orange>+{0}</color>", iDif);
					pet.currUpAttr[S._("命    中:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("命    中:"), string.Format ("0<color=orange>+{0}</color>", upData.iHit));
			}
		}
		if(upData.iTenacity > 0){
			iDif = upData.iTenacity - pet.iTenacity;
			if(pet.iTenacity > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("韧    性:")];
					currValue += string.Format ("<color=orange>+{0}</color>", iDif);
					pet.currUpAttr[S._("韧    性:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("韧    性:"), string.Format ("0<color=orange>+{0}</color>", upData.iTenacity));
			}
		}
		if(upData.iPoFang > 0){
			iDif = upData.iPoFang - pet.iPoFang;
			if(pet.iPoFang > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("破    防:")];
					currValue += string.Format ("<color=orange>+{0}</color>", iDif);
					pet.currUpAttr[S._("破    防:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("破    防:"), string.Format ("0<color=orange>+{0}</color>", upData.iPoFang));
			}
		}
		if(upData.fRecoveryHp > 0){
			iDif = upData.fRecoveryHp - pet.fRecoveryHp;
			if(pet.fRecoveryHp > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("生命恢复:")];
					currValue += string.Format ("<color=orange>+{0:f0}%</color>", iDif * 0.1f);
					pet.currUpAttr[S._("生命恢复:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("生命恢复:"), string.Format ("0<color=orange>+{0:f0}%</color>", upData.fRecoveryHp * 0.1f));
			}
		}
		if(upData.fRecoveryEnergy > 0){
			iDif = upData.fRecoveryEnergy - pet.fRecoveryEnergy;
			if(pet.fRecoveryEnergy > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("能量恢复:")];
					currValue += string.Format ("<color=orange>+{0:f0}%</color>", iDif * 0.1f);
					pet.currUpAttr[S._("能量恢复:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("能量恢复:"), string.Format ("0<color=orange>+{0:f0}%</color>", upData.fRecoveryEnergy * 0.1f));
			}
		}
		// Like the other unscaled stats, this one shows the raw difference without percent
		// scaling, matching its line in ModifyLevelUpData.
		if(upData.fAttackRecHp > 0){
			iDif = upData.fAttackRecHp - pet.fAttackRecHp;
			if(pet.fAttackRecHp > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("攻击吸血:")];
					currValue += string.Format ("<color=orange>+{0}</color>", iDif);
					pet.currUpAttr[S._("攻击吸血:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("攻击吸血:"), string.Format ("0<color=orange>+{0}</color>", upData.fAttackRecHp));
			}
		}
		if(upData.fAttackRecEnergy > 0){
			iDif = upData.fAttackRecEnergy - pet.fAttackRecEnergy;
			if(pet.fAttackRecEnergy > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("攻击聚能:")];
					currValue += string.Format ("<color=orange>+{0}</color>", iDif);
					pet.currUpAttr[S._("攻击聚能:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("攻击聚能:"), string.Format ("0<color=orange>+{0}</color>", upData.fAttackRecEnergy));
			}
		}
		if(upData.fHarmAddRate > 0){
			iDif = upData.fHarmAddRate - pet.fHarmAddRate;
			if(pet.fHarmAddRate > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("伤害加成:")];
					currValue += string.Format ("<color=orange>+{0:f0}%</color>", iDif * 0.1f);
					pet.currUpAttr[S._("伤害加成:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("伤害加成:"), string.Format ("0<color=orange>+{0:f0}%</color>", upData.fHarmAddRate * 0.1f));
			}
		}
		if(upData.fHarmRedRate > 0){
			iDif = upData.fHarmRedRate - pet.fHarmRedRate;
			if(pet.fHarmRedRate > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("伤害减免:")];
					currValue += string.Format ("<color=orange>+{0:f0}%</color>", iDif * 0.1f);
					pet.currUpAttr[S._("伤害减免:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("伤害减免:"), string.Format ("0<color=orange>+{0:f0}%</color>", upData.fHarmRedRate * 0.1f));
			}
		}
		if(upData.fCritHurtRate > 0){
			iDif = upData.fCritHurtRate - pet.fCritHurtRate;
			if(pet.fCritHurtRate > 0){
				if(iDif > 0){
					currValue = pet.currUpAttr[S._("暴击伤害:")];
					currValue += string.Format ("<color=orange>+{0:f0}%</color>", iDif * 0.1f);
					pet.currUpAttr[S._("暴击伤害:")] = currValue;
				}
			}else{
				pet.currUpAttr.Add(S._("暴击伤害:"), string.Format ("0<color=orange>+{0:f0}%</color>", upData.fCritHurtRate * 0.1f));
			}
		}
	}
	
	/// <summary>
	/// 上阵宠物总战斗力
	/// </summary>
	public static int GetPetTotalScore()
	{
		if(AllPets == null)
			return 0;
		// Adds iTotalScore for owned pets whose Pos is 0 or more; it reads Pos only and does not
		// look at battlePets.
		int result = 0;
		foreach(PetData pet in AllPets)
		{
			if(pet.isHad && pet.Pos >= 0)
				result += pet.iTotalScore;
		}
		return result;
	}
	
	public static void LoadScenePets(Vector3 bornPos, Vector3 bornDir)
	{
		// In a dungeon, this rebuilds pets from the lineup slots in slot order and spawns only the
		// first filled slot as the active pet. Elsewhere it only queues every pet's model for
		// preloading.
		if(AllPets == null)
			return;
		if(PlayerManager.IsInFuben)
		{
			if(pets == null)
			{
				pets = new List<BattlePet>();
			}
			//战斗开始初始化容器,只加载上阵宠物
			for(int i=0;i<pets.Count;i++)
			{
				// Old entries are reset and their icons freed before the list is cleared, since
				// each entry loaded its icon when it was created.
				if(pets[i] == null)
					continue;
				pets[i].isDead = false;
				pets[i].unitCore = null;
				Resource.FreeIcon(pets[i].strIcon);
			}
			pets.Clear();
			hadBattlePet = false;
			// Rotating forward by -180 degrees around Y gives (0,0,-1), so the spawn point moves 5
			// units along negative Z.
			Quaternion cameraRotation = Quaternion.Euler(0, -180, 0);
			bornPos += cameraRotation * Vector3.forward * 5;//必须有前移,否则宠物会不自动攻击
			bool first = false;
			for(int i=0;i<battlePets.Length;i++)
			{
				if(battlePets[i] != null)
				{
					BattlePet pet = new BattlePet();
					pet.iGuid = battlePets[i].iGuid;
					pet.strIcon = battlePets[i].strIcon;
					pet.texPhoto = Resource.GetIcon(pet.strIcon,60,60);
					// Each entry starts at the pet's real max HP, and that value is passed to
					// BornPet for the first pet.
					pet.iCurrHp = battlePets[i].iRealMaxHp;
					pet.petData = battlePets[i];
					
					pets.Add(pet);
					hadBattlePet = true;
					// Only the first filled slot is spawned, through the first-born asset path;
					// the rest wait in pets for ChangeCurrBattlePet.
					if(!first)
					{
						BornPet(battlePets[i], pet.iCurrHp, bornPos, bornDir, true);
						first = true;
					}
				}
			}
		}
		else
		{
			for(int i=0;i<AllPets.Count;i++)
			{
				if(AllPets[i] == null)
					continue;
				
				// Each preload request uses the negated Config.MONSTER_ID as its id rather than
				// the pet's own id.
				MilitaryBornSync pet = new MilitaryBornSync();
				
				pet.bigType = EUnitType.EPet;
				pet.iRealId = -Config.MONSTER_ID;
				pet.strModelName = AllPets[i].strModel;
				pet.isPreLoadAsset = true;
				
				Control.assetManager.SetFirstBornAsset(pet);
			}
		}
	}
	
	private static void BornPet(PetData pet, int currHp, Vector3 bornPos, Vector3 bornDir, bool first,bool try_use=false)
	{
		// Copies a PetData's level stats into a MilitaryBornSync spawn request; max HP, attack and
		// defense use the real fields. smallType carries the lineup slot and iMaster the player's
		// actor id. Each skill's visuals are loaded before the request is queued, through the
		// first-born path when first is true and the actor path otherwise.
		MilitaryBornSync bornPet = new MilitaryBornSync();
		
		bornPet.bigType = EUnitType.EPet;
		bornPet.isTryUse = try_use;
		bornPet.smallType = pet.Pos;
		bornPet.strName = pet.strName;
		bornPet.strModelName = pet.strModel;
		bornPet.strIcon = pet.strIcon;
		bornPet.iRealId = pet.iGuid;
		bornPet.strAiScript = pet.strAiScript;
		bornPet.fSize = pet.fScale;
		bornPet.skinColor = pet.skinColor;
		bornPet.strSkinTex = pet.strSkinTex;
		
		bornPet.iCurrHp = currHp;
		bornPet.iMaxHp = pet.iRealMaxHp;
		bornPet.iMaxEnergy = pet.iMaxEnergy;
		bornPet.fRecoveryHp = pet.fRecoveryHp;
		bornPet.fRecoveryEnergy = pet.fRecoveryEnergy;
		bornPet.iAttack = pet.iRealAttack;
		bornPet.iDefense = pet.iRealDefense;
		bornPet.fAttackInterval = pet.fAttackInterval;
		bornPet.fMoveSpeed = pet.fMoveSpeed;
		
		bornPet.iPoFang = pet.iPoFang;
		bornPet.iHit = pet.iHit;
		bornPet.iDodge = pet.iDodge;
		bornPet.iCrit = pet.iCrit;
		bornPet.fAttackRecHp = pet.fAttackRecHp;
		bornPet.fAttackRecEnergy = pet.fAttackRecEnergy;
		
		bornPet.iTenacity = pet.iTenacity;
		bornPet.fCritHurtRate = pet.fCritHurtRate;
		bornPet.fReduceSkillCold = pet.fReduceSkillCold;
		bornPet.fHarmAddRate = pet.fHarmAddRate;
		bornPet.fHarmRedRate = pet.fHarmRedRate;
		
		bornPet.iMaxArmor = pet.iMaxArmor;
		bornPet.fArmorRecovery = pet.fArmorRecovery;
		bornPet.iDodgeNeed = pet.iDodgeNeed;
		bornPet.iCritNeed = pet.iCritNeed;
		bornPet.iDefenseNeed = pet.iDefenseNeed;
		
		bornPet.fAlertRange = pet.fAlertRange;
		bornPet.fChaseRange = pet.fChaseRange;
		
		bornPet.bornPos = bornPos;
		bornPet.bornDir = bornDir;
		bornPet.isEulerAngles = true;
		
		bornPet.iMaster = PlayerManager.player.iActorId;
		if(pet.hadSkillItems != null)
		{
			bornPet.skills = new int[pet.hadSkillItems.Length];
			for(int i=0;i<pet.hadSkillItems.Length;i++)
			{
				bornPet.skills[i] = pet.hadSkillItems[i].iBaseSkillID;
				Control.skillManager.LoadSkillVisual(pet.hadSkillItems[i].iBaseSkillID, EAssetType.ENormal);
			}
		}
		if(first)
			Control.assetManager.SetFirstBornAsset(bornPet);
		else
			Control.assetManager.SetActorBornAsset(bornPet);
	}
	
	public static void InitBattlePet(ComponentEngine.DomeUnitCore core, int pos, bool tryuse)
	{
		// A trial pet only gets AI and joins the fight's actor list. A lineup pet is also bound to
		// pets[0], so ChangeCurrBattlePet can later read its position and combat HP.
		if(tryuse)
		{
			core.StartAiControl(core.CombatPart.fAlertRange, null);
			DomeSceneCore.fightManager.Actors.AddLast(core);
		}
		else
		{
			if(pets.Count > 0)
			{
				pets[0].unitCore = core;
				pets[0].combatPart = core.CombatPart;
				core.StartAiControl(core.CombatPart.fAlertRange, null);
				DomeSceneCore.fightManager.Actors.AddLast(core);
			}
		}
	}
	
	/// <summary>
	/// 点击切换:click为-1时切换为第一个存活的宠物,没有存活宠物则不切换
	/// </summary>
	/// <param name="click"></param>
	public static void ChangeCurrBattlePet(int click=-1)
	{
		// Requires pets to be non-empty with pets[0] spawned. With click -1 it picks the first
		// live entry from index 1; otherwise it uses the given index when that index is in range
		// and the pet is alive. For example, with pets [A, B dead, C] and -1, C moves to index 0
		// and A moves to index 2.
		BattlePet currBattlePet = pets[0];
		BattlePet lastBattlePet = null;
		if(click == -1)
		{
			for(int i=1;i<pets.Count;i++)
			{
				if(pets[i].isDead)
					continue;
				click = i;
				lastBattlePet = pets[i];
				break;
			}
		}
		else if(pets.Count > click)
		{
			if(!pets[click].isDead)
				lastBattlePet = pets[click];
		}
		
		if(lastBattlePet == null || lastBattlePet.isDead)
			return;
		
		// The old pet's position is read before its unit is removed, so the replacement spawns at
		// the same spot.
		Vector3 bornPos = currBattlePet.unitCore.Position.CurrPosition;
		//原出战宠物退出战斗
		currBattlePet.unitCore.EndAiControl();
		pets[0] = lastBattlePet;
		pets[click] = currBattlePet;
		// The outgoing pet stores its current combat HP for when it is swapped back in; the
		// incoming pet spawns with the HP it had stored.
		pets[click].iCurrHp = currBattlePet.combatPart.iCurrHp;
		
		SceneManager.sceneCore.RemoveUnit(currBattlePet.unitCore.iRealId);
		BornPet(pets[0].petData, pets[0].iCurrHp, bornPos, Vector3.zero, false);
	}
	
	/// <summary>
	/// 宠物界面-试用
	/// </summary>
	/// <param name="petid"></param>
	/// <param name="level"></param>
	public static void HandleTryUsePet(int petid, int level)
	{
		if(AllPets == null)
			return;
		// Builds a temporary PetData that copies only display and range fields from the matching
		// pet, applies the table row for the given level, and spawns it as a trial pet 5 units
		// along negative Z from the player.
		PetData petData = new PetData();
		for(int i=0;i<AllPets.Count;i++)
		{
			if(AllPets[i].iGuid == petid)
			{
				petData.iGuid = AllPets[i].iGuid;
				petData.strName = AllPets[i].strName;
				petData.strModel = AllPets[i].strModel;
				petData.strIcon = AllPets[i].strIcon;
				petData.strAiScript = AllPets[i].strAiScript;
				petData.fScale = AllPets[i].fScale;
				petData.skinColor = AllPets[i].skinColor;
				petData.strSkinTex = AllPets[i].strSkinTex;
				
				petData.fAlertRange = AllPets[i].fAlertRange;
				petData.fChaseRange = AllPets[i].fChaseRange;
				petData.iMaxArmor = AllPets[i].iMaxArmor;
				petData.fArmorRecovery = AllPets[i].fArmorRecovery;
				break;
			}
		}
		
		if(petData != null)
		{
			petData.iLevel = level;
			// A fresh dictionary is needed because ModifyLevelUpData fills currUpAttr. Since isHad
			// stays false, no next-level data is attached.
			petData.currUpAttr = new Dictionary<string, string>();
			ModifyLevelUpData(ref petData);
			Quaternion cameraRotation = Quaternion.Euler(0, -180, 0);
			Vector3 bornPos = PlayerManager.playerPos.CurrPosition + cameraRotation * Vector3.forward * 5;
			BornPet(petData, petData.iRealMaxHp, bornPos, Vector3.zero, false,true);
		}
	}
	
	/// <summary>
	/// 获得宠物or增加等级
	/// </summary>
	public static void SetHadPet(PetData pet, int level=1)
	{
		// Only acts on a pet not yet owned. It counts the pet, clears its slot, marks it owned and
		// opens the pet view, then sets the level and reapplies stats; skill icons are reloaded
		// only while the pet GUI is open.
		if(pet != null && pet.isHad == false)
		{
			if(!pet.isHad)
			{
				++ iHadPetCount;
				pet.Pos = -1;//避免之前上阵过
				pet.isHad = true;
				Control.guiManager.OpenGUI(new PetViewGUI(pet));
			}
			// A level-1 pet obtained at level 3 becomes level 3, while a pet already at level 4
			// given 3 keeps level 4 and its stats are not refreshed.
			if(pet.iLevel <= level)
			{
				pet.iLevel = level;
				if(pet.hadSkillItems != null)
				{
					for(int i=0;i<pet.hadSkillItems.Length;i++)
					{
						if(pet.hadSkillItems[i].texPicture != null)
							Resource.FreeIcon(pet.hadSkillItems[i].strIcon);
					}
				}
				ModifyLevelUpData(ref pet);
				if(Control.guiManager.FindGUI(GUIDef.GUI_PetGUI) != null)
				{
					if(pet.hadSkillItems != null)
					{
						for(int i=0;i<pet.hadSkillItems.Length;i++)
							pet.hadSkillItems[i].texPicture = Resource.GetIcon(pet.hadSkillItems[i].strIcon,60,60);
					}
				}
			}
		}
	}
	
	public static void SetHadPet(int id, int level=1)
	{
		// Finds the first pet with this id and hands it to the PetData overload; unknown ids do
		// nothing.
		if(AllPets != null)
		{
			for(int i=0;i<AllPets.Count;i++)
			{
				if(AllPets[i].iGuid == id)
				{
					SetHadPet(AllPets[i], level);
					break;
				}
			}
		}
	}
	
	public static void LoadIcons()
	{
		if(AllPets.Count <= 0)
			return;
		foreach(PetData pet in AllPets)
			LoadIcon(pet);
	}
	
	public static void CheckAllNeed()
	{
		// Refreshes requirement checks for every pet. Owned pets update canLevelUp and unowned
		// ones update canGet. The number of obtainable pets sets the pet GUI's flag on the main
		// GUI, true when at least one pet can be obtained.
		if(AllPets.Count <= 0)
			return;
		int i=0;
		foreach(PetData each in AllPets)
		{
			if(each.isHad)
			{
				if (each.toGetNeed != null)
				{
					each.toGetNeed.Check();
				}
				if (each.levelUpNeed != null)
				{
					each.canLevelUp = each.levelUpNeed.Check();
				}
			}
			else
			{
				if(each.toGetNeed != null)
				{
					each.canGet = each.toGetNeed.Check();
					i += each.canGet ? 1:0;
				}
				if (each.levelUpNeed != null)
				{
					each.levelUpNeed.Check();
				}
			}
		}
		MainGUI.ModifySystemState(GUIDef.GUI_PetGUI,i>0);
	}

	//物品、宠物增加时会有异步问题 so we must have two method to load icon
	public static void LoadIcon(PetData value)
	{
		// Loads and rechecks requirement icons, then loads the pet photo at 60x60 and each named
		// skill icon at 84x84.
		if(value.toGetNeed != null)
		{
			value.toGetNeed.LoadIcon(false);
			value.toGetNeed.Check();
		}
		if(value.levelUpNeed != null)
		{
			value.levelUpNeed.LoadIcon(false);
			value.levelUpNeed.Check();
		}
		value.texPhoto = Resource.GetIcon(value.strIcon,60,60);
		if(value.hadSkillItems != null)
		{
			foreach(SkillItem each in value.hadSkillItems)
			{
				if(each.strIcon != null)
					each.texPicture = Resource.GetIcon(each.strIcon,84,84);
			}
		}
	}
	
	public static void FreeIcons()
	{
		if(AllPets.Count <= 0)
			return;
		foreach(PetData pet in AllPets)
			FreeIcon(pet);
	}

	public static void FreeIcon(PetData value)
	{
		// Mirrors LoadIcon: frees the photo only if it was loaded, frees every named skill icon,
		// and passes true to the requirements' LoadIcon.
		if(value.texPhoto != null)
			Resource.FreeIcon(value.strIcon);
		if(value.hadSkillItems != null)
		{
			foreach(SkillItem each in value.hadSkillItems)
			{
				if(each.strIcon != null)
					Resource.FreeIcon(each.strIcon);
			}
		}
		if(value.toGetNeed != null)
			value.toGetNeed.LoadIcon(true);
		if(value.levelUpNeed != null)
			value.levelUpNeed.LoadIcon(true);
	}
	
	public static void LoadObjects()
	{
		// Queues a model view for every pet, tagged with the pet GUI and keyed by pet id.
		if(AllPets.Count <= 0)
			return;
		foreach(PetData pet in AllPets)
		{
			ModelViewSync value = new ModelViewSync();
			value.iInGUI = GUIDef.GUI_PetGUI;
			value.iModelId = pet.iGuid;
			value.strName = pet.strName;
			value.strModelName = pet.strModel;
			value.skinColor = pet.skinColor;
			value.fSize = pet.fScale;
			value.strSkinTex = pet.strSkinTex;
			Control.assetManager.SetActorBornAsset(value);
		}
	}
	
	public static void FreeObjects()
	{
		if(AllPets.Count <= 0)
			return;
		// Destroys the model object that each pet holds, if any.
		foreach(PetData pet in AllPets)
		{
			if(pet.model != null)
				GameObject.Destroy(pet.model);
		}
	}
	
	public const int START_SKILL_INDEX = 1;
	
	public const int MAX_SKILL_COUNT = 2;
	/// <summary>
	/// Sets the size of battlePets, so valid slot numbers are 0 to 2.
	/// </summary>
	public const int MAX_BATTLE_PET = 3;
	public const int SLIDE_ATTR_COUNT = 4;
	/// <summary>
	/// Owned-pet count: reset on load, incremented for each owned pet found in the file and by
	/// SetHadPet.
	/// </summary>
	private static int iHadPetCount = 0;
	/// <summary>
	/// Built on the first LoadAllPetDataFromDat call; keys are the pet id shifted left 32 bits plus
	/// the level.
	/// </summary>
	private static Dictionary<long,PetLevelUpData> petLevelUpData = null;
	private static int iBattlePetCount = 0;
}
