// Engine stand-in: Unity's CharacterController: Move moves the transform and stands it on the
// ground below (the colliders Physics finds), climbing at most stepOffset; walls are not blocked.
namespace UnityEngine
{
	public class CharacterController : Collider
	{
		const float SKIN = 0.01f;

		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public float stepOffset = 0.3f;
		public float slopeLimit = 45f;
		public bool isGrounded;

		public override Bounds bounds
		{
			get { return ScaledBox(center, new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius)); }
		}

		public CollisionFlags Move(Vector3 motion)
		{
			Bounds b = bounds;
			float foot = b.min.y, newFoot = foot + motion.y;
			Vector3 from = new Vector3(b.center.x + motion.x, Mathf.Max(foot, newFoot) + stepOffset, b.center.z + motion.z);
			RaycastHit hit;
			isGrounded = Physics.Cast(from, Vector3.down, 0f, out hit, from.y - newFoot + SKIN, Physics.DefaultRaycastLayers, this, false);
			if (isGrounded) motion.y += hit.point.y - newFoot;
			transform.position += motion;
			return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
		}
	}
}
