/// <summary>
/// Attribute change modes: add is 1 and set is 2, no zero.
/// </summary>
public enum EAttrAffectType : int
{
    EAdd = 1,
    ESet
}
