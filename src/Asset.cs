/// <summary>
/// One loaded asset handed to an IAssetEvent: the name it was asked for and the loaded object.
/// </summary>
public class Asset
{
	public string asset_name;
	public UnityEngine.Object main_asset;

	public Asset(string asset_name, UnityEngine.Object main_asset)
	{
		this.asset_name = asset_name;
		this.main_asset = main_asset;
	}
}
