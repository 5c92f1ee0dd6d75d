/*
 * Movement modes for AI, numbered 1 to 7, so no member is 0.
 */
namespace ComponentEngine
{
    public enum AIMoveType
    {
        ENavigate = 1,
        EPurse,
        EFollow,
        EDodge,
        EBackToBorn,
        EWender,
        EFlee,
    }
}
