// Engine stand-in: UnityEngine.ScriptableObject, a data asset (read from XML by Resources and AssetBundle).
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
