/*
 * Signature giving the final integer damage from damage point, attacker, raw damage and defense.
 */
namespace ComponentEngine
{
	public delegate int CalcFinaDamage(int damage_point, CombatPartComponent attacker, float damage_ori, int defense);
}
