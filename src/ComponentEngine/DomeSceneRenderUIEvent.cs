/*
 * A UI drawing listener: OnGUI receives the scene, and DomeComponentMeta registers the components
 * that implement it.
 */
namespace ComponentEngine
{
	public interface DomeSceneRenderUIEvent : DomeInterface
	{
		void OnGUI(DomeSceneCore scene);
	}
}
