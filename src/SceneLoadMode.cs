/// <summary>
/// Scene loading modes: Once is 0 and BaseArea is 1.
/// </summary>
public enum SceneLoadMode
{
    Once,
    BaseArea
}
