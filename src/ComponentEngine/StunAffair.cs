namespace ComponentEngine
{
	/// <summary>
	/// Stunned: the unit's running actions stop.
	/// </summary>
	public class StunAffair : AffairBase
	{
		private static readonly YarnMeta META = new YarnMeta(1, true);

		public StunAffair() : base(META)
		{
		}
	}
}
