/*
 * The scene calls this listener for a removed unit; DomeUnitRemovedEvent is its marker.
 */
namespace ComponentEngine
{
	public interface DomeSceneUnitRemovedEvent : DomeInterface
	{
		void UnitRemoved(DomeUnitCore unit, DomeSceneCore unitManager);
	}
}
