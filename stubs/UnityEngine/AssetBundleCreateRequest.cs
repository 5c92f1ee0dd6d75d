// Engine stand-in: UnityEngine.AssetBundleCreateRequest, the result of AssetBundle.CreateFromMemory.
namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle;
	}
}
