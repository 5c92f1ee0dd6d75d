/// <summary>
/// Asset kinds stored as int with implicit values 0, 1 and 2.
/// </summary>
public enum EAssetType : int
{
    ECommon,
    EPersonal,
    ENormal
}
