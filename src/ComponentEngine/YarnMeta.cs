namespace ComponentEngine
{
	/// <summary>
	/// What the fabric knows of an affair or action kind: the state bit it sets on the frames it
	/// covers (also its group for respect and squeeze masks), and whether it stops the unit's
	/// running actions when it is attached.
	/// </summary>
	public class YarnMeta
	{
		public uint iStateBit;
		public bool bSqueezeActions;

		public YarnMeta(uint state_bit, bool squeeze_actions)
		{
			iStateBit = state_bit;
			bSqueezeActions = squeeze_actions;
		}
	}
}
