/*
 * The scene calls this listener for a revived unit; DomeUnitReliveEvent is its marker.
 */
namespace ComponentEngine
{
	public interface DomeSceneUnitReliveEvent : DomeInterface
	{
		void UnitRelive(DomeUnitCore unit, DomeSceneCore unitManager);
	}
}
