/// <summary>
/// Quality levels in ascending order, from Low as 0 to God as 4.
/// </summary>
public enum EResolutionQuality : int
{
    Low = 0,
    Middle,
    High,
    Ultra,
    God

}
