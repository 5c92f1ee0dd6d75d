/// <summary>
/// Guide event codes: -1 for none, then 0 and 1.
/// </summary>
public enum GuideEvent : int
{
    ENone = -1,
    EExit,
    EFinish

}
