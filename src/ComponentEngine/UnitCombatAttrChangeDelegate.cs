/*
 * Callback receiving a unit, the changed attribute type, and its current and maximum values.
 */
namespace ComponentEngine
{
	public delegate void UnitCombatAttrChangeDelegate(DomeUnitCore unit, EnumAttrType type, int curr, int max);
}
