/*
 * Event states EUnActive, EActive and EDel, numbered 0, 1 and 2 in order.
 */
namespace ComponentEngine
{
	public enum EEventStatus
	{
		EUnActive,
		EActive,
		EDel,
	}
}
