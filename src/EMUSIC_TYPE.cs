/// <summary>
/// Music kinds with implicit int values; EMUSIC_STOP is 0, EMUSIC_ROLE 5.
/// </summary>
public enum EMUSIC_TYPE : int
{
    EMUSIC_STOP,
    EMUSIC_SCENE,
    EMUSIC_BOSS,
    EMUSIC_FINISH,
    EMUSIC_LOGIN,
    EMUSIC_ROLE
}
