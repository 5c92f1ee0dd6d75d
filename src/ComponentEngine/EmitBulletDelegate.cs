/*
 * Signature for emitting a bullet, given only its BulletHelper.
 */
namespace ComponentEngine
{
	public delegate void EmitBulletDelegate(BulletHelper bullet_helper);
}
