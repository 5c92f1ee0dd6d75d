public enum ActionTriggerMode
{
    Auto,
    Click
}
