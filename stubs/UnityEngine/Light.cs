// Engine stand-in: Unity's Light: keeps its state only; lights nothing.
namespace UnityEngine
{
	public class Light : Behaviour
	{
	}
}
