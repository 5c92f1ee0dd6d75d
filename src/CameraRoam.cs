using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Flies the main camera along a Catmull-Rom path through posNode over the step's duration
/// (backwards when isOppositePath). The camera looks along the path when autoRotation is set,
/// otherwise it turns through rotNode, one rotation for each stretch of the path.
/// </summary>
public class CameraRoam : CameraAnimationBase
{
	public List<Vector3> posNode = new List<Vector3>() { Vector3.zero, Vector3.zero };
	public List<Quaternion> rotNode = new List<Quaternion>() { Quaternion.identity, Quaternion.identity };
	public bool autoRotation;
	public bool isOppositePath;

	private CRSpline path;

	void Start()
	{
		if (bIsStartFade)
		{
			stColor = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			stColor.SetPixel(0, 0, clrStart);
			stColor.Apply();
		}
		if (bIsEndFade)
		{
			etColor = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			etColor.SetPixel(0, 0, clrEnd);
			etColor.Apply();
		}
		mainCamera = Camera.main;
	}

	public override void Play()
	{
		base.Play();
		path = new CRSpline(posNode.ToArray());
	}

	void Update()
	{
		if (isPlaying && mainCamera != null)
		{
			UpdateCamera(mainCamera, Percent);
		}
	}

	void OnGUI()
	{
		if (!isPlaying && !isEnded)
		{
			return;
		}
		// One second of fade from the start colour, and one into the end colour.
		float fStart = 1.0f - (playTime - fStartDelay);
		if (bIsStartFade && fStart > 0)
		{
			GUI.color = new Color(1.0f, 1.0f, 1.0f, fStart);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), stColor);
			GUI.color = Color.white;
		}
		float fEnd = 1.0f - (duration - (playTime - fStartDelay));
		if (bIsEndFade && (fEnd > 0 || isEnded))
		{
			GUI.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Clamp01(fEnd));
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), etColor);
			GUI.color = Color.white;
		}
	}

	public void UpdateCamera(Camera cam, float per)
	{
		float t = isOppositePath ? 1 - per : per;
		cam.transform.position = path.Interp(t);
		if (autoRotation)
		{
			Vector3 dir = path.Interp(Mathf.Min(t + 0.01f, 1)) - path.Interp(Mathf.Max(t - 0.01f, 0));
			if (dir.sqrMagnitude > 0.000001f)
			{
				cam.transform.rotation = Quaternion.LookRotation(isOppositePath ? -dir : dir);
			}
		}
		else if (rotNode.Count > 0)
		{
			float f = t * (rotNode.Count - 1);
			int i = Mathf.Min((int)f, rotNode.Count - 1);
			cam.transform.rotation = Quaternion.Slerp(rotNode[i], rotNode[Mathf.Min(i + 1, rotNode.Count - 1)], f - i);
		}
	}

	public override void DrawGizmo()
	{
	}
}
