/*
 * A per-update listener that receives the scene; DomeComponentMeta registers the components that
 * implement it.
 */
namespace ComponentEngine
{
	public interface DomeSceneUpdateEvent : DomeInterface
	{
		void Updated(DomeSceneCore scene);
	}
}
