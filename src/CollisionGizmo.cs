/*
 * Draws a debug shape for a Collision. Awake gives the object a renderer, a "Custom/EmitRange"
 * material and an empty dynamic mesh, SetCollision supplies the shape data, and Update rebuilds
 * the mesh from that data every frame, so changes to the Collision show at once. OnGUI writes the
 * object's world position as a red label over it. SetCollision must run before the first Update,
 * because Update reads the collision's fields directly.
 */
using System;
using ComponentEngine;
using UnityEngine;

public class CollisionGizmo : MonoBehaviour
{
	public void SetCollision(Collision collision)
	{
		this.collision = collision;
		
		// The style is static and shared by every gizmo, so it is built once, by whichever
		// instance first gets SetCollision.
		if (text_style == null) {
			text_style = new GUIStyle(CommonText.str30middleStyles[7]);
			text_style.richText = true;
			text_style.fontSize = CommonFont.Size30;
			text_style.normal.textColor = Color.red;
		}
	}

	void Awake()
	{
		gameObject.AddComponent<MeshRenderer>();
		MeshFilter mf = gameObject.AddComponent<MeshFilter>();
		gizmo_mesh = mf.mesh = new UnityEngine.Mesh();
		gizmo_mesh.MarkDynamic();

		renderer.material = new Material(Shader.Find("Custom/EmitRange"));
		renderer.material.SetColor("_TintColor", Color.green);
	}

	void OnDestroy()
	{
		if (gizmo_mesh) {
			UnityEngine.Object.DestroyImmediate(gizmo_mesh);
		}
		if (renderer) {
			renderer.enabled = false;
		}
	}

    private static GUIStyle text_style = null;

	void OnGUI()
	{
        if (!Camera.main)
			return ;

		Vector3 sp = Camera.main.WorldToScreenPoint(transform.position);
		// GUI space has its origin at the top left while screen space starts at the bottom, hence
		// Screen.height minus y; the 400 by 30 box is centered horizontally on the point.
		GUI.Label(new Rect(sp.x - 200, Screen.height-(sp.y - 15), 400, 30), transform.position.ToString(), text_style);
	}

	void Update()
	{
		const int DEGREE = 64;
		float start_angle = 0.0f;
		float end_angle = 360f;

		Vector3[] vertices = null;
		int[] indices = null;
		Vector2[] uv = null;

		switch (collision.collide_shape) {
			case CollisionShape.Sphere:
			// Three rings of 64 vertices each lie in the XY, XZ and YZ planes. Because step is
			// 2π/63, vertex 63 sits at 2π, on the same point as vertex 0. Each vertex draws a line
			// to the next one, wrapping with % DEGREE, which gives 192 vertices and 384 line
			// indices; the UV array is zeroed but matches the vertex count.
			float step = (float)(Math.PI * 2) / (DEGREE - 1);
			vertices = new Vector3[DEGREE * 3];
			indices = new int[DEGREE * 6];

			int index = 0;
			for (int i = 0; i < DEGREE; ++i) {
				vertices[i] = new Vector3(Mathf.Sin(i * step) * collision.radius, Mathf.Cos(i * step) * collision.radius, 0f);
				indices[index++] = i;
				indices[index++] = (i + 1) % DEGREE;
			}

			int offset = DEGREE;
			for (int i = 0; i < DEGREE; ++i) {
				vertices[i + offset] = new Vector3(Mathf.Sin(i * step) * collision.radius, 0, Mathf.Cos(i * step) * collision.radius);
				indices[index++] = i + offset;
				indices[index++] = offset + ((i + 1) % DEGREE);
			}

			offset = DEGREE * 2;
			for (int i = 0; i < DEGREE; ++i) {
				vertices[i + offset] = new Vector3(0, Mathf.Sin(i * step) * collision.radius, Mathf.Cos(i * step) * collision.radius);
				indices[index++] = i + offset;
				indices[index++] = offset + ((i + 1) % DEGREE);
			}

			gizmo_mesh.Clear();
			gizmo_mesh.vertices = vertices;
			gizmo_mesh.uv = new Vector2[vertices.Length];
			gizmo_mesh.SetIndices(indices, MeshTopology.Lines, 0);
			break;
			case CollisionShape.Square:
			vertices = new Vector3[4];
			uv = new Vector2[4];
			indices = new int[6];
			// A flat quad on the XZ plane centered on the object, with width along X and length
			// along Z, split into the triangles 0-1-2 and 2-1-3.
			vertices[0] = new Vector3(-collision.width * 0.5f, 0, -collision.length * 0.5f);
			vertices[1] = new Vector3(-collision.width * 0.5f, 0, collision.length * 0.5f);
			vertices[2] = new Vector3(collision.width * 0.5f, 0, -collision.length * 0.5f);
			vertices[3] = new Vector3(collision.width * 0.5f, 0, collision.length * 0.5f);
			uv[0] = new Vector2(0, 0);
			uv[1] = new Vector2(0, 1);
			uv[2] = new Vector2(1, 0);
			uv[3] = new Vector2(1, 1);
			indices[0] = 0;
			indices[1] = 1;
			indices[2] = 2;

			indices[3] = 2;
			indices[4] = 1;
			indices[5] = 3;

			gizmo_mesh.Clear();
			gizmo_mesh.vertices = vertices;
			gizmo_mesh.uv = uv;
			gizmo_mesh.SetIndices(indices, MeshTopology.Triangles, 0);
			break;
			case CollisionShape.Circular:
			case CollisionShape.Fan:
			// Circular spans 360 degrees from angle 0, while Fan spans fan_angle centered on +Z;
			// for example, fan_angle 90 runs from -45 to +45 degrees. Angle 0 points along +Z
			// because sine feeds X and cosine feeds Z.
			if (CollisionShape.Fan == collision.collide_shape) {
				end_angle = collision.fan_angle;
				start_angle = -collision.fan_angle * 0.5f;
			}
			step = ((float)end_angle * Mathf.Deg2Rad) / DEGREE;
			float offset_angle = start_angle * Mathf.Deg2Rad;
			// The 65 angle steps, with both ends included, each give an inner vertex at
			// start_radius and an outer one at end_radius: 130 vertices and 64 quads of two
			// triangles each.
			vertices = new Vector3[(DEGREE + 1) * 2];
			indices = new int[(DEGREE) * 6];
			uv = new Vector2[(DEGREE + 1) * 2];

			index = 0;
			int uv_index = 0;
			for (int i = 0; i < (DEGREE + 1); ++i) {
				float vs = Mathf.Sin(i * step + offset_angle);
				float vc = Mathf.Cos(i * step + offset_angle);

				vertices[index++] = new Vector3(vs * collision.start_radius, 0, vc * collision.start_radius);
				if (0 == (i % 2)) {
					uv[uv_index++] = new Vector2((float)i / DEGREE, 0);
				} else {
					// Odd inner vertices pull u back toward the previous step by the radius ratio;
					// with start 2 and end 4 at i = 1, u = (1/64)·0.5 = 1/128.
					float value_min = (i - 1.0f) / DEGREE;
					float value_max = (float)i / DEGREE;
					value_max = value_min + (value_max - value_min) * (1f - collision.start_radius / collision.end_radius);
					uv[uv_index++] = new Vector2(value_max, 0);
				}

				vertices[index++] = new Vector3(vs * collision.end_radius, 0, vc * collision.end_radius);

				uv[uv_index++] = new Vector2((float)i / DEGREE, 1);
			}

			index = 0;
			for (int i = 0; i < DEGREE; ++i) {
				// Vertex 2i is inner and 2i+1 is outer, so each step joins its pair to the next
				// pair.
				indices[index++] = i * 2;
				indices[index++] = i * 2 + 1;
				indices[index++] = i * 2 + 2;

				indices[index++] = i * 2 + 2;
				indices[index++] = i * 2 + 1;
				indices[index++] = i * 2 + 3;
			}

			gizmo_mesh.Clear();
			gizmo_mesh.vertices = vertices;
			gizmo_mesh.uv = uv;
			gizmo_mesh.SetIndices(indices, MeshTopology.Triangles, 0);
			break;
		}
	}

	private Collision collision;
	private Mesh gizmo_mesh;
}
