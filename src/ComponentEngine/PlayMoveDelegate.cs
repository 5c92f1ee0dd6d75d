/*
 * Signature for playing a move, with nothing passed or returned.
 */
namespace ComponentEngine
{
	public delegate void PlayMoveDelegate();
}
