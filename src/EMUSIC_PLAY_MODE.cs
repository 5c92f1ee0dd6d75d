/// <summary>
/// Music play order modes stored in a byte, valued 1 and 2.
/// </summary>
public enum EMUSIC_PLAY_MODE : byte
{
    EMUSIC_PLAY_RANDOM = 1,
    EMUSIC_PLAY_ODER
}
