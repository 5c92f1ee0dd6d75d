/*
 * Signature for playing a hit described by a HitHelper.
 */
namespace ComponentEngine
{
	public delegate void PlayHitDelegate(HitHelper hit_helper);
}
