namespace ComponentEngine
{
	/// <summary>
	/// Silenced: no skills; the unit's running actions go on.
	/// </summary>
	public class SilenceAffair : AffairBase
	{
		private static readonly YarnMeta META = new YarnMeta(2, false);

		public SilenceAffair() : base(META)
		{
		}
	}
}
