/// <summary>
/// The PlayerPrefs keys of the save.
/// </summary>
public static class RecordId
{
	/// <summary>
	/// Each value is the PlayerPrefs key exactly as stored, so changing a string orphans any data
	/// already saved under the old key.
	/// </summary>
	public const string IS_EXIST_RECORD = "IS_EXIST_RECORD";
	public const string LAST_EXIT_TIME = "LAST_EXIT_TIME";
	public const string PLAYER_ATTR_DATA = "PLAYER_ATTR_DATA";
	public const string PLAYER_CURR_COINS = "PLAYER_CURR_COINS";
	public const string PLAYER_CURR_INGOT = "PLAYER_CURR_INGOT";
	public const string PLAYER_MONEY_RANDOM = "PLAYER_MONEY_RANDOM";
	public const string PLAYER_USED_COINS = "PLAYER_USED_COINS";
	public const string PLAYER_USED_INGOT = "PLAYER_USED_INGOT";
	public const string DOUBLE_DROP_STATE = "DOUBLE_DROP_STATE";
	public const string DOUBLE_AWARD_STATE = "DOUBLE_AWARD_STATE";
	public const string AUTO_FIGHT_STATE = "AUTO_FIGHT_STATE";
	public const string SCENE_STATE = "SCENE_STATE";
	public const string GUIDE_STATE = "GUIDE_STATE";
	public const string GIFT_TIP_STATE = "GIFT_TIP_STATE";
	public const string PET_STATE = "PET_STATE";
	public const string SKILL_STATE = "SKILL_STATE";
	public const string STORE_STATE = "STORE_STATE";
	public const string BUY_RECORD = "BUY_RECORD";
	public const string ONE_DIG_TIME = "ONE_DIG_TIME";
	public const string TEN_DIG_TIME = "TEN_DIG_TIME";
	public const string ONE_DIG_STATE = "ONE_DIG_STATE";
	public const string SINGLE_TEN_DIG_STATE = "SINGLE_TEN_DIG_STATE";
	public const string DOUBLE_TEN_DIG_STATE = "DOUBLE_TEN_DIG_STATE";
	/// <summary>
	/// Holds "id,count|…" for items other than ingots, coins and experience; PropsManager writes
	/// only counts above zero.
	/// </summary>
	public const string PROP_STATE = "PROP_STATE";
	public const string FASHION_STATE = "FASHION_STATE";
	/// <summary>
	/// Starts with the saved day as "yyyyMMdd#"; RewardManager skips the progress when that day is
	/// not today, so daily missions restart.
	/// </summary>
	public const string DAY_MISSION_STATE = "DAY_MISSION_STATE";
	/// <summary>
	/// Holds "id,progress,state|…" only for achievements with some progress or a nonzero state.
	/// </summary>
	public const string ACHIEVE_MISSION_STATE = "ACHIEVE_MISSION_STATE";
	/// <summary>
	/// Holds "yyyyMMdd#days#claimed days"; a stored date other than today adds one login day on
	/// load.
	/// </summary>
	public const string LOGIN_STATE = "LOGIN_STATE";
}
