/// <summary>
/// Path kinds stored as int, implicit values 0 through 4 in order.
/// </summary>
public enum PathType : int
{
    MasterBased,
    Static,
    Line,
    AutoTrack,
    Spline
}
