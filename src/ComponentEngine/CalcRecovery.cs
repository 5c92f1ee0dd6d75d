/*
 * Signature giving an integer recovery amount from a maximum and a recovery value.
 */
namespace ComponentEngine
{
	public delegate int CalcRecovery(int max, int recovery);
}
