/*
 * DomeComponentMeta registers components that implement this, and FixedUpdated hands them the
 * scene.
 */
namespace ComponentEngine
{
	public interface DomeSceneFixedUpdateEvent : DomeInterface
	{
		void FixedUpdated(DomeSceneCore scene);
	}
}
