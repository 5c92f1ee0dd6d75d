/*
 * Callback signature that receives the unit whose shift has ended.
 */
namespace ComponentEngine
{
	public delegate void ShiftEndDelegate(DomeUnitCore unit);
}
