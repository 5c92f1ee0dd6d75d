/// <summary>
/// Emission modes: Random is 0 and Spread is 1, implicitly numbered.
/// </summary>
public enum EmitMode
{
    Random,
    Spread
}
