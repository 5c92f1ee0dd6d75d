// Engine stand-in: Unity's Camera: keeps its settings and projects points for real; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static List<Camera> lAll = new List<Camera>();

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public bool hdr;
		public RenderTexture targetTexture;
		public Rect pixelRect = new Rect(0f, 0f, Screen.width, Screen.height);
		float fAspect;

		public Camera() { lAll.Add(this); }

		// the first enabled camera tagged MainCamera
		public static Camera main
		{
			get
			{
				lAll.RemoveAll(c => !c);
				return lAll.Find(c => c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
			}
		}

		public float aspect
		{
			get { return fAspect > 0f ? fAspect : pixelRect.width / pixelRect.height; }
			set { fAspect = value; }
		}

		// x, y in 0..1 from the bottom left of the view; z the distance in front of the camera
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float tanV = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = v.z != 0f ? v.z : 1e-6f;
			return new Vector3(0.5f + 0.5f * v.x / (z * tanV * aspect), 0.5f + 0.5f * v.y / (z * tanV), v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(pixelRect.x + v.x * pixelRect.width, pixelRect.y + v.y * pixelRect.height, v.z);
		}
	}
}
