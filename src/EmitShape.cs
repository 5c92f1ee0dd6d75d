/// <summary>
/// Emission area shapes: Square is 0 and Circular is 1.
/// </summary>
public enum EmitShape
{
    Square,
    Circular
}
