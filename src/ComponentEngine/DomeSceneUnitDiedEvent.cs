/*
 * The scene calls this listener for a unit that died; DomeUnitDiedEvent is its marker.
 */
namespace ComponentEngine
{
	public interface DomeSceneUnitDiedEvent : DomeInterface
	{
		void UnitDied(DomeUnitCore unit, DomeSceneCore unitManager);
	}
}
