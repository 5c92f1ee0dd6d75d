// Engine stand-in: Unity's NavMeshAgent (the game only removes it from models).
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
	}
}
