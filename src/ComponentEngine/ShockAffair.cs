namespace ComponentEngine
{
	/// <summary>
	/// The reaction to a hit (ActionComponent.PlayHit), for as long as its clips play: running actions stop.
	/// </summary>
	public class ShockAffair : AffairBase
	{
		private static readonly YarnMeta META = new YarnMeta(16, true);

		public ShockAffair() : base(META)
		{
		}
	}
}
