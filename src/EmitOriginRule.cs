/// <summary>
/// Four emit origin rules: self or target, each following or static.
/// </summary>
public enum EmitOriginRule
{
    BaseOnSelf_Follow,
    BaseOnSelf_Static,
    BaseOnTarget_Follow,
    BaseOnTarget_Static
}
