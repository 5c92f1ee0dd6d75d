// Engine stand-in: Unity's PrimitiveType (for GameObject.CreatePrimitive).
namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
