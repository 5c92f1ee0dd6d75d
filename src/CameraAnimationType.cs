/// <summary>
/// Camera animation kinds, implicit values 0 to 2 in declaration order.
/// </summary>
public enum CameraAnimationType
{
    CAT_ROAM,
    CAT_CLOSE,
    CAT_BASE
}
