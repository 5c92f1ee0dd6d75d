using UnityEngine;

/// <summary>
/// A bullet's hit volume, placed on the bullet: a sphere of radius, a width by length rectangle
/// centred on it, a ring from start_radius to end_radius, or a fan of that ring fan_angle degrees
/// wide around the bullet's forward. After start_time it checks every detecte_interval seconds
/// (max_detecte_count times), or, with no interval, on each entry, up to max_collide_count hits.
/// Global, so it wins over UnityEngine.Collision.
/// </summary>
public class Collision
{
	public CollisionShape collide_shape;
	public float radius;
	public float width;
	public float length;
	public float start_radius;
	public float end_radius;
	public float fan_angle;
	public float start_time;
	public float detecte_interval;
	public int max_detecte_count = 1;
	public int max_collide_count;

	/// <summary>
	/// Whether a unit's controller, taken as a circle of its radius on the ground (a ball for the
	/// sphere), touches the volume at transform.
	/// </summary>
	public static bool Detect(Transform transform, Collision collision, CharacterController Controller)
	{
		if (transform == null || collision == null || Controller == null)
		{
			return false;
		}
		float r = Controller.radius;
		Vector3 diff = Controller.transform.position - transform.position;
		if (collision.collide_shape == CollisionShape.Sphere)
		{
			return diff.magnitude <= collision.radius + r;
		}
		Vector3 local = Quaternion.Inverse(transform.rotation) * diff;
		if (collision.collide_shape == CollisionShape.Square)
		{
			return Mathf.Abs(local.x) <= collision.width * 0.5f + r && Mathf.Abs(local.z) <= collision.length * 0.5f + r;
		}
		float dis = new Vector2(local.x, local.z).magnitude;
		if (dis + r < collision.start_radius || dis - r > collision.end_radius)
		{
			return false;
		}
		if (collision.collide_shape == CollisionShape.Fan && dis > r)
		{
			return Vector3.Angle(Vector3.forward, new Vector3(local.x, 0, local.z)) <= collision.fan_angle * 0.5f;
		}
		return true;
	}
}
