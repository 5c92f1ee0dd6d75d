namespace ComponentEngine
{
	/// <summary>
	/// Frozen: the unit's running actions stop.
	/// </summary>
	public class FreezeAffair : AffairBase
	{
		private static readonly YarnMeta META = new YarnMeta(4, true);

		public FreezeAffair() : base(META)
		{
		}
	}
}
