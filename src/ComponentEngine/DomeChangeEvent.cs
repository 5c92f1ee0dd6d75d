/*
 * Signature for a unit entering (true) or leaving (false), tagged with an event id such as
 * DomeWorld's.
 */
namespace ComponentEngine
{
	public delegate void DomeChangeEvent(bool enter, DomeUnitCore unit, int event_id);
}
