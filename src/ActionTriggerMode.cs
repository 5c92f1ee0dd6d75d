/// <summary>
/// Ways an action can be triggered; implicit values 0 through 4.
/// </summary>
public enum ActionTriggerMode
{
    Auto,
    Click,
    Branch,
    Direct,
    None
}
