/// <summary>
/// Slide directions stored as int: LeftRight is 0, UpDown is 1.
/// </summary>
public enum SlideType : int
{
    LeftRight,
    UpDown
}
