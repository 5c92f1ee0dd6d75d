/// <summary>
/// Asset callback that stores its file type and reports every load as handled without using the
/// asset; failures are ignored.
/// </summary>
public class VisualRequest : IAssetEvent
{
    public VisualRequest(string assetName, EAssetType type)
        :
    base(assetName)
    {
        this.file_type = type;
    }

    public override bool OnAssetLoad(Asset asset)
    {
        return true;
    }

    public override void OnAssetLoadFailed(string error)
    {
    }
}
