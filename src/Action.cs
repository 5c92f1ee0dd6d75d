using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One action of a skill: its animation, the leap (offset, from offset_s to offset_e seconds), the
/// effects it plays and the bullets it emits. Global, so it wins over System.Action.
/// </summary>
public class Action
{
	public int baseid;
	public float time;
	public ActionTriggerMode triger_mode;
	public float click_valid_time;
	public bool can_move;
	public bool can_rot;
	public bool can_skip;
	public bool can_turn;
	public bool ignore_collision;
	public string animation;
	public float animation_scale = 1;
	public float animation_count = 1;
	public Vector3 offset;
	public float offset_s;
	public float offset_e;
	public List<VisualEffect> vfx = new List<VisualEffect>();
	public SoundEffect sfx;
	public ShockEffect shock;
	public string hide_bone;
	public float hide_bone_start;
	public float hide_bone_time;
	public List<BulletSuit> bullet_suits = new List<BulletSuit>();
}
