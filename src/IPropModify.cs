/// <summary>
/// Declares one parameterless notification method named PropModifyEvent for implementers.
/// </summary>
public interface IPropModify
{
    void PropModifyEvent();
}
