using System.Collections.Generic;

/// <summary>
/// A gift prompt of ti_libao_tankuang, built like a guide (MyGuide): when it fires (Trigger),
/// what must hold (Conditions, the guide's condition types and numbers), and the offers it
/// proposes ("storeId|…", -1 for every time-limited pack). show_type 1 offers a free trial.
/// </summary>
public class GiftTip
{
	public int iTipId;
	public GiftTrigger Trigger;
	public GiftCondition[] Conditions;
	public byte show_type;
	public short iMaxTime;
	public int iCurrTime;
	private List<int> triggerGifts = new List<int>();

	public enum ETrigger
	{
		EEnterScene = 1,
		EOpenGUI = 2,
		EFinishScene = 3,
		EFailScene = 4,
	}

	/// <summary>
	/// The numbers of MyGuide.ECondition, whose checks these conditions use.
	/// </summary>
	public enum ECondition
	{
		ECurrLevel = 2,
		ECurrScene = 3,
		EShowGUI = 4,
		EIsAutoFighting = 5,
		ESceneState = 7,
		EReliveTime = 8,
		EFashionStatus = 9,
		EPetStatus = 10,
		ELoginAwardStatus = 11,
		EHadPetCount = 12,
		EBattlePetCount = 13,
		ESceneApp = 14,
		EHadProp = 15,
		EStoreState = 16,
		EFashionEquipStatus = 17,
	}

	/// <summary>
	/// The first offer that can still be bought, or -1 for the time-limited packs.
	/// </summary>
	public int StoreId
	{
		get
		{
			foreach (int id in triggerGifts)
			{
				if (id == -1 || CanBuy(id))
					return id;
			}
			return triggerGifts.Count > 0 ? triggerGifts[0] : -1;
		}
	}

	/// <summary>
	/// "type,param|…" as MyGuide.ComputeTrigger: the last well-formed segment wins.
	/// </summary>
	public void ComputeTrigger(string str_trigger)
	{
		if (str_trigger == null)
			return;
		foreach (string one in str_trigger.Split('|'))
		{
			string[] kv = one.Split(',');
			int type;
			if (kv.Length < 2 || !int.TryParse(kv[0], out type))
				continue;
			Trigger = new GiftTrigger();
			Trigger.Type = (ETrigger)type;
			Trigger.Fir_parm = kv[1];
		}
	}

	/// <summary>
	/// "type#p1,p2,…|…" as MyGuide.ComputeConditions.
	/// </summary>
	public void ComputeConditions(string str_condition)
	{
		if (str_condition == null)
			return;
		List<GiftCondition> list = new List<GiftCondition>();
		foreach (string one in str_condition.Split('|'))
		{
			string[] kv = one.Split('#');
			int type;
			if (kv.Length < 2 || !int.TryParse(kv[0], out type))
				continue;
			GiftCondition condition = new GiftCondition();
			condition.Type = (ECondition)type;
			condition.parms = kv[1].Split(',');
			list.Add(condition);
		}
		Conditions = list.ToArray();
	}

	public void InitTriggerGifts(string str)
	{
		triggerGifts.Clear();
		if (str == null)
			return;
		foreach (string one in str.Split('|', ','))
		{
			int id;
			if (int.TryParse(one, out id))
				triggerGifts.Add(id);
		}
	}

	/// <summary>
	/// Checked by a MyGuide holding the same conditions.
	/// </summary>
	public bool MeetTheConditions()
	{
		if (Conditions == null)
			return true;
		MyGuide guide = new MyGuide();
		guide.Conditions = new MyGuideCondition[Conditions.Length];
		for (int i = 0; i < Conditions.Length; i++)
		{
			guide.Conditions[i].Type = (MyGuide.ECondition)Conditions[i].Type;
			guide.Conditions[i].parms = Conditions[i].parms;
		}
		return guide.MeetTheConditions();
	}

	public bool ExistCanBuyGift()
	{
		int id = StoreId;
		if (id == -1)
			return StoreManager.timeLimitGift != null && StoreManager.timeLimitGift.Count > 0;
		return CanBuy(id);
	}

	public void OpenGiftUI(string gui_name, Scene clickScene, MyGiftTipManager.CloseGiftTip closeEvent)
	{
		StoreManager.OpenGiftGUI(gui_name, StoreId, show_type == 1, clickScene, closeEvent);
	}

	private static bool CanBuy(int id)
	{
		StoreData store = StoreManager.GetStoreById(id);
		return store != null && (store.iMaxBuyTime == -1 || store.iHadBuyTime < store.iMaxBuyTime);
	}
}
