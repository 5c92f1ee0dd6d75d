/// <summary>
/// Two parameterless handlers, one for confirming and one for cancelling.
/// </summary>
public interface IGUIEvent
{
    void ProcessOK();

    void ProcessCancel();

}
