/*
 * Two message kinds: ENormal is 0, and ECombat is 1.
 */
namespace ComponentEngine
{
	public enum EMsgType
	{
		ENormal,
		ECombat,
	}
}
