using UnityEngine;

/// <summary>
/// An effect prefab played start_point seconds late for valid_time seconds (-1: until stopped),
/// on the bone named by binding ("无" or "不绑定": placed, not bound) and released from it after
/// binding_time seconds when that is set.
/// </summary>
public class VisualEffect
{
	public string asset;
	public string binding = string.Empty;
	public float start_point;
	public float valid_time;
	public float scale = 1;
	public float binding_time;
	public Vector3 euler;
	public Vector3 offset;

	public VisualEffect()
	{
	}

	public VisualEffect(VisualEffect effect)
	{
		asset = effect.asset;
		binding = effect.binding;
		start_point = effect.start_point;
		valid_time = effect.valid_time;
		scale = effect.scale;
		binding_time = effect.binding_time;
		euler = effect.euler;
		offset = effect.offset;
	}
}
