namespace ComponentEngine
{
	/// <summary>
	/// EScene is a story scene, ECheckpoint a stage (fuben), EWild an open field.
	/// </summary>
	public enum ESceneType
	{
		EScene = 1,
		ECheckpoint = 2,
		EWild = 3,
	}
}
