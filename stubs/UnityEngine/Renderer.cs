// Engine stand-in: Unity's Renderer: keeps its materials and settings; draws nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public Material[] sharedMaterials = new Material[0];

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
		}

		// a renderer without material gets a blank one, as Unity's default material
		public Material[] materials
		{
			get
			{
				if (sharedMaterials.Length == 0) sharedMaterials = new Material[] { new Material(Shader.Find("Diffuse")) };
				return sharedMaterials;
			}
			set { sharedMaterials = value; }
		}

		public Material material
		{
			get { return materials[0]; }
			set { sharedMaterial = value; }
		}

		protected virtual Mesh RendererMesh
		{
			get { MeshFilter f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; }
		}

		// world box of the mesh (rotation left out); a point at the object without a mesh
		public Bounds bounds
		{
			get
			{
				Mesh m = RendererMesh;
				if (m == null) return new Bounds(transform.position, Vector3.zero);
				Vector3 s = transform.lossyScale;
				Vector3 size = Vector3.Scale(m.bounds.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(m.bounds.center), size);
			}
		}
	}
}
