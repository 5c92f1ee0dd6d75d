/*
 * Holds the runtime state of one visual effect: its source, parent transform and binding flag,
 * loaded prefab and spawned entity, placement, extra scale, timing, type and layer. instance_time
 * defaults to -1 and extra_scale to 1.
 */
using System;
using UnityEngine;
using ComponentEngine;


public class VisualHelper
{
    public VisualEffect source;
    public Transform root;
    public bool binding;

    public bool asset_loaded;
    public bool NotExistAsset = false;
    public UnityEngine.Object prefab;
    public GameObject entity;
    public float leave_start_time;
    public float extra_scale = 1;
    public float instance_time = -1;

    public bool is_playing;

    public Vector3 pos;
    public Quaternion rot;
    public SkillHelper skill_helper;

    public VisualType Type;
    public int iLayer;
}
