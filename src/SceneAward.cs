/// <summary>
/// Reward ids of one stage (a row of ti_scene_jiangli); each id is resolved by
/// RewardManager.GetRewardInfo.
/// </summary>
public class SceneAward
{
	public int iScene;
	public int iFirstAward;
	public int iCompleteAward;
	public int iDropAward;
}
