/// <summary>
/// Guide step kinds stored in a byte, eight values 0 to 7.
/// </summary>
public enum MyGuideType : byte
{
    ETalk,
    EEvent,
    EOpenUI,
    EClickUIArea,
    EMoveUIArea,
    EGetSkill,
    ETryUseSkill,
    EUseSkill
}
