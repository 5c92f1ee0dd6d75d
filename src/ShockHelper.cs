/*
 * Holds the runtime state of one shock effect: its source, start time, angle, cycle and change
 * timings, and whether it is playing.
 */
using UnityEngine;
using ComponentEngine;


public class ShockHelper
{
    public float leave_dead_time = 1.0f;

    public ShockEffect source;

    public float leave_start_time;

    public float shock_angle;
    public float cycle_time;
    public float change_time;

    public bool is_playing;
}
