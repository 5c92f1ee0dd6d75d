/// <summary>
/// Warning kinds with implicit values 0 and 1 in order.
/// </summary>
public enum WarningType
{
    EKillLastMonster,
    ETwenty
}
