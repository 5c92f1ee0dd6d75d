// Engine stand-in: Unity's Mesh: keeps its vertices, uv and indices, and the bounds of its vertices.
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Bounds bounds;
		public Vector2[] uv = new Vector2[0];
		public int[] indices = new int[0];
		public MeshTopology topology;
		Vector3[] aVertices = new Vector3[0];

		public Vector3[] vertices
		{
			get { return aVertices; }
			set
			{
				aVertices = value;
				bounds = new Bounds();
				if (value.Length == 0) return;
				Vector3 lo = value[0], hi = value[0];
				foreach (Vector3 v in value) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
				bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			indices = new int[0];
		}

		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			this.indices = indices;
			this.topology = topology;
		}

		// a hint for the GPU, which the stand-in has not
		public void MarkDynamic() { }
	}
}
