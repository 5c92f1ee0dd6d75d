namespace ComponentEngine
{
	/// <summary>
	/// Chained to the spot: the unit's running actions stop.
	/// </summary>
	public class EnchainAffair : AffairBase
	{
		private static readonly YarnMeta META = new YarnMeta(8, true);

		public EnchainAffair() : base(META)
		{
		}
	}
}
