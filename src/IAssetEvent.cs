/// <summary>
/// A load request given to AssetManager.LoadAsset. The manager calls OnAssetLoad or
/// OnAssetLoadFailed in a later frame, never inside LoadAsset, so the caller may finish setting the
/// request up after handing it over.
/// </summary>
public abstract class IAssetEvent
{
	public string AssetName;
	/// <summary>
	/// ECommon and EPersonal assets stay loaded across scenes; ENormal ones are dropped by
	/// AssetManager.FreeAssetLoad.
	/// </summary>
	public EAssetType file_type = EAssetType.ENormal;

	public IAssetEvent(string assetName)
	{
		AssetName = assetName;
	}

	public abstract bool OnAssetLoad(Asset asset);
	public abstract void OnAssetLoadFailed(string error);
}
