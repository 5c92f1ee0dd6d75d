/// <summary>
/// Fashion kinds with explicit values declared out of numeric order; EAll is 6.
/// </summary>
public enum EFashionType : int
{
    ECloth = 2,
    EWeapon = 1,
    EHead = 3,
    EAll = 6
}
