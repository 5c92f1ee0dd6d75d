/// <summary>
/// Audio channel kinds: sound is 0, music 1, voice 2.
/// </summary>
public enum EAUDIO_TYPE : int
{
    EAUDIO_SOUND,
    EAUDIO_MUSIC,
    EAUDIO_VOICE
}
