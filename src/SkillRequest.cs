/// <summary>
/// Skill asset callback: it parses the asset name as an integer skill id and passes the loaded
/// Skill to skillManager with the construction-time file type; failures are ignored.
/// </summary>
public class SkillRequest : IAssetEvent
{
    public SkillRequest(string assetName, EAssetType type = EAssetType.ENormal)
        :
    base(assetName)
    {
        this.file_type = type;
    }

    public override bool OnAssetLoad(Asset asset)
    {
        int skill_id = int.Parse(AssetName);
        Control.skillManager.FinishLoadSkillResData(skill_id, (Skill)asset.main_asset, this.file_type);
		return true;
    }

    public override void OnAssetLoadFailed(string error)
    {
    }
}
