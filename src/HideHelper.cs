/*
 * Holds the runtime state of a hide effect on a bone: its timing window and whether it is playing.
 */
using UnityEngine;
using ComponentEngine;


public class HideHelper
{
    public GameObject bone;

    public float leave_start_time;
    public float leave_end_time = 1.0f;

    public bool is_playing;
}
