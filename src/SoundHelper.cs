/*
 * Holds the runtime state of one sound effect: the source effect, audio source and object, clip,
 * load flags, start time and whether it is playing. NotExistAsset marks an asset that does not
 * exist.
 */
using UnityEngine;
using ComponentEngine;


public class SoundHelper
{
    public float leave_dead_time = 1.0f;

    public AudioSource audio_source;

    public SoundEffect sfx;

    public AudioClip clip;

    public bool asset_loaded;

    public float leave_start_time;

    public bool is_playing;

    public GameObject audio_object;

    public bool NotExistAsset = false;        /* 是否为不存在资源    */ 
    

}
