/// <summary>
/// Award states: -1 cannot get, 0 can get, 1 already got.
/// </summary>
public enum EFirstAwardState : int
{
    ECannotget = -1,
    ECanget,
    EHadget
}
