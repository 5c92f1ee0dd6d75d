// Engine stand-in: Unity's PrimitiveType (for GameObject.CreatePrimitive).
namespace UnityEngine
{
	public enum PrimitiveType { Capsule = 1, Cylinder = 2, Plane = 4, Quad = 5 }
}
