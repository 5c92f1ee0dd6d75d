/*
 * Signature for a bullet, given by its helper, hitting one unit.
 */
namespace ComponentEngine
{
	public delegate void BulletHitDelegate(BulletHelper bullet_helper, DomeUnitCore unit);
}
