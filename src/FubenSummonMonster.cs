/// <summary>
/// After its delay, brings out the monsters of a partition of the stage.
/// </summary>
public class FubenSummonMonster : EventTimer
{
	private int iPartition;

	public FubenSummonMonster(int partition, float delay, bool once) : base(delay, once)
	{
		iPartition = partition;
	}

	protected override void OnTimer()
	{
		Control.sceneManager.LoadPartitionMonster(iPartition);
	}
}
