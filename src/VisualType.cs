/// <summary>
/// Visual kinds stored as int, implicit values 0 through 4.
/// </summary>
public enum VisualType : int
{
    EOther,
    EAction,
    EEmiter,
    EHit,
    EBullet
}
