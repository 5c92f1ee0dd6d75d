using UnityEngine;

/// <summary>
/// One close-up shot from ti_jingtou_texie.dat: the camera circles the target from angle S to E at
/// distance S to E, looking at the target plus lookAt S to E. CameraAnimationManager plays it
/// with a CameraCloseup.
/// </summary>
public class CloseUp
{
	public bool bIsStartFade;
	public bool bIsEndFade;
	public float fStartDelay;
	public float fEndDelay;
	public float fDuration;
	public float fCameraDisS;
	public float fCameraDisE;
	public Color clrStart = Color.black;
	public Color clrEnd = Color.black;
	public Vector3 cameraAngleS;
	public Vector3 cameraAngleE;
	public Vector3 lookAtS;
	public Vector3 lookAtE;

	/// <summary>
	/// "r,g,b,a|r,g,b,a": the start colour, then the end colour (the start one again if absent).
	/// </summary>
	public void ProcessFadeColor(string str)
	{
		Color[] colors = Utils.ProcessColor(str);
		if (colors != null)
		{
			clrStart = colors[0];
			clrEnd = colors[colors.Length - 1];
		}
	}

	/// <summary>
	/// "x,y,z|..." in this order: cameraAngleS, cameraAngleE, lookAtS, lookAtE.
	/// </summary>
	public void ProcessPos(string str)
	{
		Vector3[] pos = Utils.ProcessPosList(str);
		if (pos == null)
		{
			return;
		}
		if (pos.Length > 0) cameraAngleS = pos[0];
		if (pos.Length > 1) cameraAngleE = pos[1];
		if (pos.Length > 2) lookAtS = pos[2];
		if (pos.Length > 3) lookAtE = pos[3];
	}

	/// <summary>
	/// Puts the main camera where the shot is at per (0 to 1) around target, as CameraCloseup does.
	/// </summary>
	public void FixedCamera(float per, Transform target)
	{
		Camera cam = Camera.main;
		if (cam == null || target == null)
		{
			return;
		}
		Vector3 pos = Vector3.forward * Mathf.Max(fCameraDisS + (fCameraDisE - fCameraDisS) * per, 0.001f);
		cam.transform.position = Quaternion.Euler(cameraAngleS + (cameraAngleE - cameraAngleS) * per + target.rotation.eulerAngles) * pos;
		cam.transform.rotation = Quaternion.LookRotation((lookAtE - lookAtS) * per + lookAtS - cam.transform.position);
		cam.transform.position += target.position;
	}
}
