/*
 * Signature, with no arguments, for the end of a specified animation.
 */
namespace ComponentEngine
{
	public delegate void PlaySpecifiedAnimationEndDelegate();
}
