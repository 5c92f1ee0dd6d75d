/*
 * The scene calls this listener for an added unit; DomeUnitAddedEvent is its marker.
 */
namespace ComponentEngine
{
	public interface DomeSceneUnitAddedEvent : DomeInterface
	{
		void UnitAdded(DomeUnitCore unit, DomeSceneCore unitManager);
	}
}
