using UnityEngine;

/// <summary>
/// Keeps the main camera behind its target: fDist back and fCameraHeight up, turned fAngle degrees
/// around it, looking at it, and eased there over SmoothTime seconds. It stands still while the
/// game is paused (a window, a guide or a camera animation), and runs the animation manager's
/// shake after placing the camera.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	public float SmoothTime = 0.2f;
	/// <summary>
	/// A locked camera keeps its distance: the two-finger zoom is off.
	/// </summary>
	public bool LockCamera;

	private Transform target;
	private bool isFollow = true;
	private float fAngle;
	private float fDist = 10;
	private float fCameraHeight = 10;
	private float fZoom;

	public void SetTarget(Transform target)
	{
		this.target = target;
		ModifyCurrentPos();
	}

	public void SetTargetFlag(bool ok)
	{
		isFollow = ok;
	}

	public void SetAngle(float angle)
	{
		fAngle = angle;
	}

	public void SetDist(float dist)
	{
		fDist = dist;
	}

	public void SetCameraHeight(float height)
	{
		fCameraHeight = height;
	}

	/// <summary>
	/// Turns the camera to look the way dir points (only its heading counts).
	/// </summary>
	public void SetDir(Vector3 dir)
	{
		fAngle = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z)).eulerAngles.y;
	}

	/// <summary>
	/// Moves the camera closer (negative) or farther, by at most half the set distance either way.
	/// </summary>
	public void ZoomDistance(float delta)
	{
		fZoom = Mathf.Clamp(fZoom + delta, -fDist * 0.5f, fDist * 0.5f);
	}

	/// <summary>
	/// Jumps to the follow position at once, e.g. after a camera animation has moved the camera.
	/// </summary>
	public void ModifyCurrentPos()
	{
		if (target != null)
		{
			transform.position = DesiredPos();
			transform.rotation = Quaternion.LookRotation(target.position - transform.position);
		}
	}

	private Vector3 DesiredPos()
	{
		return target.position + Quaternion.Euler(0, fAngle, 0) * new Vector3(0, fCameraHeight, -(fDist + fZoom));
	}

	void LateUpdate()
	{
		if (target == null || !isFollow || Control.IsPause)
		{
			return;
		}
		Vector3 pos = DesiredPos();
		transform.position = SmoothTime > 0 ? Vector3.Lerp(transform.position, pos, Mathf.Clamp01(Time.deltaTime / SmoothTime)) : pos;
		transform.rotation = Quaternion.LookRotation(target.position - pos);
		if (Control.cameraAnimationManager != null)
		{
			Control.cameraAnimationManager.Shacking();
		}
	}
}
