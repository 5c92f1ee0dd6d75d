namespace ComponentEngine
{
	/// <summary>
	/// Scene event kinds, as ti_scene_shijian numbers them (an int).
	/// </summary>
	public enum EEventType
	{
		EBornMonster = 1,
		EBossWarning = 2,
		EFubenConditionSync = 3,
	}
}
