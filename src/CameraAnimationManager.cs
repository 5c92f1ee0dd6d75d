/*
 * Queues camera animation steps and plays them one at a time, and separately shakes the main
 * camera. The public builders either pre-build a step with a CameraRoam, CameraCloseup or
 * CameraCut component or, for PlayAnimation, store only an asset name to load later; every builder
 * only enqueues. Update starts the next step only when none is current, disabling input and
 * raising Control.Pause, then loads asset steps, keeps attached steps at their target and calls
 * StopCurrent once the animation reports IsDone. Close-up presets live in a static table that
 * LoadCloseUpData fills and the id-based methods read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class CameraAnimationManager : MonoBehaviour
{
		/// <summary>
		/// Time.time when the current shake started; Shacking measures the whole shake from here.
		/// </summary>
		private float shackPlayTime;
		/// <summary>
		/// Total shake length in seconds; the shake ends once elapsed time divided by this exceeds
		/// 1.
		/// </summary>
		private float shackRemain;
		/// <summary>
		/// Number of swings in the shake; it is only used to derive singleTime.
		/// </summary>
		private float shackTimes;
		/// <summary>
		/// Time.time when the current swing began; Shacking resets it after each swing when it
		/// picks a new direction.
		/// </summary>
		private float changeTime;
		/// <summary>
		/// Seconds per swing, computed as remainTime divided by shackTimes.
		/// </summary>
		private float singleTime;
		private float shackAmplitude;
		/// <summary>
		/// Angle in degrees about the camera's forward axis that sets the direction of the current
		/// swing.
		/// </summary>
		private float shackAngle;
		private bool  isShocking = false;
		/// <summary>
		/// Set when the main camera has no CameraFollow; only then does LateUpdate in this class
		/// drive Shacking.
		/// </summary>
		private bool isForceShock = false;
		/// <summary>
		/// One queued entry. Steps with needPrepare carry only animationName and get
		/// animationObject and animation in Update; isAttachment keeps animationObject at
		/// targetPosition, which follows targetObject when one is set.
		/// </summary>
		private class CameraStep
		{
				public string animationName = string.Empty;
				public bool isAttachment = false;
				public bool needPrepare = false;
				public GameObject animationObject = null;
				public CameraAnimationBase animation = null;
				public GameObject targetObject = null;
				public Vector3 targetPosition = Vector3.zero;
		}
		/// <summary>
		/// Pending steps in call order; a step takes no Control.Pause count until Update dequeues
		/// it.
		/// </summary>
		private Queue<CameraStep> queue = new Queue<CameraStep> ();
		/// <summary>
		/// The step being played; null means Update may dequeue the next one.
		/// </summary>
		private CameraStep currCameraStep = null;
		/// <summary>
		/// Close-up presets by id, shared by all instances and filled by LoadCloseUpData; ids not
		/// in the table make the id-based methods do nothing.
		/// </summary>
		private static Dictionary<int, CloseUp> CloseUpDatas = new Dictionary<int, CloseUp> ();
		private bool			  isPlayingAnimaion = false;
		/// <summary>
		/// Static, so every instance and IsPauseAnimation see the same value; only Pause sets it.
		/// </summary>
		private static bool		  isPauseAnimaion = false;
		private void Start ()
		{
				isPlayingAnimaion = false;
		}
		
		private void Update ()
		{
				// This block runs before dequeuing, so a step that finishes this frame is released
				// and the next queued step can start in the same Update.
				if (currCameraStep != null && currCameraStep.animation != null) {
						if (currCameraStep.animation.IsDone) {
								StopCurrent ();
						} else if (currCameraStep.isAttachment) {
								// The targetPosition used here is the value refreshed further down
								// on the previous frame.
								currCameraStep.animationObject.transform.position = currCameraStep.targetPosition;
						}
				}
		
				// A new step starts only when none is current, so steps never overlap.
				if (currCameraStep == null && queue.Count > 0) {
						currCameraStep = queue.Dequeue ();
						isPlayingAnimaion = true;
						// Control.Pause is incremented here and decremented only in StopCurrent
						// or StopAll, so each dequeued step must be released exactly once or the
						// count stays raised.
						Control.inputManager.SetEnable (false);
						Control.Pause++;
						Debuger.Log ("camera step start : " + currCameraStep.animationName);
						// Pre-built steps already have their animation and play now; asset steps
						// play only after they are loaded below.
						if (!currCameraStep.needPrepare) {
								currCameraStep.animation.Play ();
						}
				}
		
				if (currCameraStep == null)
						return;
				
				// A step built with a Vector3 has isAttachment set but no targetObject, so its
				// targetPosition stays fixed.
				if (currCameraStep.isAttachment && currCameraStep.targetObject != null) {
						currCameraStep.targetPosition = currCameraStep.targetObject.transform.position;
				}
		
				if (currCameraStep.needPrepare) {
						// If the asset is not available, obj is null and the step stays current
						// with needPrepare set, retrying every frame while input stays disabled.
						UnityEngine.Object obj = Control.assetManager.GetObjectFromAssetBundle (currCameraStep.animationName);
						if (obj != null) {
								currCameraStep.animationObject = Instantiate (obj) as GameObject;
								if (currCameraStep.isAttachment) { 
										currCameraStep.animationObject.transform.position = currCameraStep.targetPosition;
								}
								currCameraStep.animation = currCameraStep.animationObject.GetComponent<CameraAnimationBase> ();
								currCameraStep.animation.Play ();	
								currCameraStep.needPrepare = false;
						}
				}
		}
		void LateUpdate ()
		{
				if (isForceShock && isShocking == true) {
						Shacking ();
				}
		}

		/// <summary>
		/// Applies one frame of shake offset on top of the camera's current position, and turns the
		/// shake off once its total time has passed.
		/// </summary>
		public void Shacking ()
		{
				if (isShocking == false) {
						return;
				}
				
				// shackdelta is the fraction of the whole shake that has elapsed; above 1 the
				// shake switches off.
				float shackdelta = (Time.time - shackPlayTime) / shackRemain;
				if (shackdelta <= 1.0f) {
						// t is the fraction of the current swing. Example: remainTime 1 and times
						// 4 give singleTime 0.25, so 0.0625 s into a swing t is 0.25 and the
						// offset is sin(pi/2) times amplitude, the full amplitude.
						float t = (Time.time - changeTime) / singleTime;

						//振一次
						if (t < 1.0f) {
								//改变位置
								Camera c = Camera.main;
								if (c != null) {
										float cosx = Mathf.Sin (t * Mathf.PI * 2) * shackAmplitude;
										// The swing direction is the right vector turned by
										// shackAngle about z and then carried into world space by
										// the camera's rotation, so it lies in the screen plane.
										Vector3 pos = Quaternion.Euler (new Vector3 (0, 0, shackAngle)) * Vector3.right;
										pos = c.transform.rotation * pos;
										c.transform.position += pos * cosx;
								}
						} else {
								// After each swing a new direction is picked: half the time within
								// 60 degrees of right, otherwise between 120 and 240 degrees,
								// around left.
								if (UnityEngine.Random.Range (0, 2) == 1) {
										shackAngle = UnityEngine.Random.Range (-60.0f, 60.0f);
								} else {
										shackAngle = UnityEngine.Random.Range (120.0f, 240.0f);
								}
								changeTime = Time.time;
						}
				} else {
						isShocking = false;
				}
		}
		
		/*********************api********************************/
		public void PlayAnimation (string name)
		{
				// Queues an asset step with no attachment; the asset named by name is loaded and
				// instantiated only when the step becomes current.
				CameraStep cameraStep = new CameraStep ();
				cameraStep.animationName = name;
				cameraStep.targetObject = null;
				cameraStep.isAttachment = false;
				cameraStep.needPrepare = true;
				queue.Enqueue (cameraStep);
		}
		
		/// <summary>
		/// Attaches only when go is non-null; with null the step behaves like the one-argument
		/// overload.
		/// </summary>
		public void PlayAnimation (string name, GameObject go)
		{
				CameraStep cameraStep = new CameraStep ();
				cameraStep.animationName = name;
				cameraStep.isAttachment = false;
				cameraStep.targetObject = go;
				if (null != cameraStep.targetObject) {
						cameraStep.isAttachment = true;
				}
				cameraStep.needPrepare = true;
				queue.Enqueue (cameraStep);
		}
		public void PlayAnimation (string name, Vector3 pos)
		{
				// Attaches at a fixed world position: targetObject stays null, so Update never
				// moves targetPosition.
				CameraStep cameraStep = new CameraStep ();
				cameraStep.animationName = name;
				cameraStep.isAttachment = false;
				cameraStep.targetObject = null;
				cameraStep.targetPosition = pos;
				cameraStep.isAttachment = true;
				cameraStep.needPrepare = true;
				queue.Enqueue (cameraStep);
		}
		
		//match the total time
		public void MoveCamera (float remainTime, Vector3 from, Vector3 to, bool bFadeInOut, OnCameraStepStart start = null, OnCameraStepEnd end = null)
		{
				// Builds a two-node CameraRoam path from from to to with autoRotation on, lasting
				// remainTime; fade in and fade out both follow bFadeInOut.
				CameraStep cameraStep = new CameraStep ();
				cameraStep.animationObject = new GameObject ();
				cameraStep.animationObject.AddComponent (typeof(CameraRoam));
				cameraStep.animation = cameraStep.animationObject.GetComponent (typeof(CameraRoam)) as CameraRoam;
				cameraStep.animation.cameraStepEnd = end;
				cameraStep.animation.cameraStepStart = start;
				(cameraStep.animation as CameraRoam).posNode [0] = from;
				(cameraStep.animation as CameraRoam).posNode [1] = to;
				(cameraStep.animation as CameraRoam).autoRotation = true;
				(cameraStep.animation as CameraRoam).bIsEndFade = (cameraStep.animation as CameraRoam).bIsStartFade = bFadeInOut;
				(cameraStep.animation as CameraRoam).duration = remainTime;
				cameraStep.animationName = "movecamera";
				queue.Enqueue (cameraStep);
		}
		
		//not match the camera's totoal time
		public void MoveCamera (float remainTime, Vector3 from, Vector3 to, Vector3 lookAt, bool isOpposite, bool bFadeInOut = false, OnCameraStepStart start = null, OnCameraStepEnd end = null)
		{
				// Same two-node path with autoRotation off: each node faces lookAt, so the camera
				// turns from looking along lookAt - from to looking along lookAt - to.
				CameraStep cameraStep = new CameraStep ();
				cameraStep.animationObject = new GameObject ();
				cameraStep.animationObject.AddComponent (typeof(CameraRoam));
				cameraStep.animation = cameraStep.animationObject.GetComponent (typeof(CameraRoam)) as CameraRoam;
				cameraStep.animation.cameraStepEnd = end;
				cameraStep.animation.cameraStepStart = start;
				(cameraStep.animation as CameraRoam).posNode [0] = from;
				(cameraStep.animation as CameraRoam).posNode [1] = to;
				(cameraStep.animation as CameraRoam).isOppositePath = isOpposite;
				(cameraStep.animation as CameraRoam).rotNode [0] = Quaternion.LookRotation (lookAt - from);
				(cameraStep.animation as CameraRoam).rotNode [1] = Quaternion.LookRotation (lookAt - to);
				(cameraStep.animation as CameraRoam).autoRotation = false;
				(cameraStep.animation as CameraRoam).bIsEndFade = (cameraStep.animation as CameraRoam).bIsStartFade = bFadeInOut;
				(cameraStep.animation as CameraRoam).duration = remainTime;
				cameraStep.animationName = "movecamera";
				queue.Enqueue (cameraStep);		
		}
		
		//match rotation
		public void MoveCamera (float remainTime, Vector3[] paths, Vector3[] lookat, bool isOpposite, bool bFadeInOut = false, OnCameraStepStart start = null, OnCameraStepEnd end = null)
		{
				// Multi-node path. Without lookat points autoRotation stays on; with one point
				// every node faces it; with several, each node faces a point on a CRSpline through
				// them.
				CameraStep cameraStep = new CameraStep ();
				cameraStep.animationObject = new GameObject ();
				cameraStep.animationObject.AddComponent (typeof(CameraRoam));
				cameraStep.animation = cameraStep.animationObject.GetComponent (typeof(CameraRoam)) as CameraRoam;
				cameraStep.animation.cameraStepEnd = end;
				cameraStep.animation.cameraStepStart = start;
				(cameraStep.animation as CameraRoam).posNode = new List<Vector3> (paths);
				(cameraStep.animation as CameraRoam).autoRotation = true;
				(cameraStep.animation as CameraRoam).isOppositePath = isOpposite;
				if (lookat != null && lookat.Length > 0) {
						if (lookat.Length > 1) {
								CRSpline spline = new CRSpline (lookat);
								
								(cameraStep.animation as CameraRoam).rotNode = new List<Quaternion> ();
								for (int i = 0; i < (cameraStep.animation as CameraRoam).posNode.Count; i++) {
										// Node i samples the spline at i divided by the node
										// count, so 4 nodes use 0, 0.25, 0.5 and 0.75 and the last
										// node stops short of 1.
										float arg = (float)i / (float)(cameraStep.animation as CameraRoam).posNode.Count;
										(cameraStep.animation as CameraRoam).rotNode.Add (Quaternion.LookRotation (spline.Interp (arg) - (cameraStep.animation as CameraRoam).posNode [i]));
								}
						} else {
								(cameraStep.animation as CameraRoam).rotNode = new List<Quaternion> ();
								for (int i = 0; i < (cameraStep.animation as CameraRoam).posNode.Count; i++) {
										(cameraStep.animation as CameraRoam).rotNode.Add (Quaternion.LookRotation (lookat [0] - (cameraStep.animation as CameraRoam).posNode [i]));
								}
						}
						(cameraStep.animation as CameraRoam).autoRotation = false;
				}
				(cameraStep.animation as CameraRoam).bIsEndFade = (cameraStep.animation as CameraRoam).bIsStartFade = bFadeInOut;
				(cameraStep.animation as CameraRoam).duration = remainTime;
				cameraStep.animationName = "movecamera";
				queue.Enqueue (cameraStep);	
		}
		
		//not match rotation
		public void MoveCamera (Vector3[] paths, Vector3[] eulers, float remainTime, bool isOpposite, bool bFadeInOut = false, OnCameraStepStart start = null, OnCameraStepEnd end = null)
		{
				// Multi-node path with explicit Euler angles per node; if eulers is null or empty
				// autoRotation stays on.
				CameraStep cameraStep = new CameraStep ();
				cameraStep.animationObject = new GameObject ();
				cameraStep.animationObject.AddComponent (typeof(CameraRoam));
				cameraStep.animation = cameraStep.animationObject.GetComponent (typeof(CameraRoam)) as CameraRoam;
				cameraStep.animation.cameraStepEnd = end;
				cameraStep.animation.cameraStepStart = start;
				(cameraStep.animation as CameraRoam).posNode = new List<Vector3> (paths);
				(cameraStep.animation as CameraRoam).autoRotation = true;
				(cameraStep.animation as CameraRoam).isOppositePath = isOpposite;
				if (eulers != null && eulers.Length > 0) {
						if (eulers.Length > 1) {
								(cameraStep.animation as CameraRoam).rotNode = new List<Quaternion> ();
								for (int i = 0; i < (cameraStep.animation as CameraRoam).posNode.Count; i++) {
										Quaternion rot = new Quaternion ();
										// Nodes past the end of eulers reuse its last entry: 5
										// nodes and 3 eulers give nodes 3 and 4 the angles of
										// eulers[2].
										if (i >= eulers.Length) {
												rot.eulerAngles = eulers [eulers.Length - 1];
										} else {
												rot.eulerAngles = eulers [i];
										}
										(cameraStep.animation as CameraRoam).rotNode.Add (rot);
								}
						} else {
								(cameraStep.animation as CameraRoam).rotNode = new List<Quaternion> ();
								for (int i = 0; i < (cameraStep.animation as CameraRoam).posNode.Count; i++) {
										(cameraStep.animation as CameraRoam).rotNode.Add (Quaternion.Euler (eulers [0]));
								}
						}
						(cameraStep.animation as CameraRoam).autoRotation = false;
				}
				(cameraStep.animation as CameraRoam).bIsEndFade = (cameraStep.animation as CameraRoam).bIsStartFade = bFadeInOut;
				(cameraStep.animation as CameraRoam).duration = remainTime;
				cameraStep.animationName = "movecamera";
				queue.Enqueue (cameraStep);	
		}
		
		//固定摄像机在某点
		public void FixedCameraPos (Transform gb, int closeup_id)
		{
				// Queues no step; it passes gb and 0.0f to the preset's FixedCamera, and does
				// nothing for an id not in the table.
				if (CloseUpDatas.ContainsKey (closeup_id)) {
						CloseUpDatas [closeup_id].FixedCamera (0.0f, gb);
				}
		}
		//特写镜头
		public void CloseUpCamera (Transform gb, int closeup_id, bool bFadeInOut = false, OnCameraStepStart start = null, OnCameraStepEnd end = null)
		{
				if (CloseUpDatas.ContainsKey (closeup_id)) {
						// Ids not in the table, which is every id until LoadCloseUpData has added
						// it, queue nothing.
						CloseUpCamera (gb, CloseUpDatas [closeup_id], bFadeInOut, start, end);
				}
		}
		
		//组合
		public void CloseUpCamera (Transform gb, CloseUp closeUp, bool bFadeInOut = false, OnCameraStepStart start = null, OnCameraStepEnd end = null)
		{
				if (closeUp == null) {
						return;
				}
				
				CameraStep cameraStep = new CameraStep ();
				cameraStep.animationObject = new GameObject ();
				// The animation object copies gb's position and rotation once; CameraCloseup
				// orbits the camera around this point and adds this rotation to its angles, so
				// later moves of gb are not followed.
				cameraStep.animationObject.transform.position = gb.position;
				cameraStep.animationObject.transform.rotation = gb.rotation;
				cameraStep.animationObject.AddComponent<CameraCloseup> ();
				cameraStep.animation = cameraStep.animationObject.GetComponent<CameraCloseup> () as CameraCloseup;
				// Fade flags, delays and colours come from the CloseUp record.
				cameraStep.animation.bIsStartFade = closeUp.bIsStartFade;
				cameraStep.animation.bIsEndFade = closeUp.bIsEndFade;
				cameraStep.animation.fStartDelay = closeUp.fStartDelay;
				cameraStep.animation.fEndDelay = closeUp.fEndDelay;
				cameraStep.animation.clrStart = closeUp.clrStart;
				cameraStep.animation.clrEnd = closeUp.clrEnd;
				cameraStep.animation.cameraStepEnd = end;
				cameraStep.animation.cameraStepStart = start;

				((CameraCloseup)cameraStep.animation).cameraDisS = closeUp.fCameraDisS;
				((CameraCloseup)cameraStep.animation).cameraDisE = closeUp.fCameraDisE;
				((CameraCloseup)cameraStep.animation).cameraAngleS = closeUp.cameraAngleS;
				((CameraCloseup)cameraStep.animation).cameraAngleE = closeUp.cameraAngleE;
				((CameraCloseup)cameraStep.animation).lookAtS = closeUp.lookAtS;
				((CameraCloseup)cameraStep.animation).lookAtE = closeUp.lookAtE;
				((CameraCloseup)cameraStep.animation).duration = closeUp.fDuration;
				cameraStep.animationName = "closeup";
				queue.Enqueue (cameraStep);		
		}
		
		public void CutCamera (float cutTime, Vector3 pos, Vector3 lookAt, bool bFadeInOut, OnCameraStepStart start = null, OnCameraStepEnd end = null)
		{
				// A single shot: CameraCut places the camera at pos facing lookAt, and its
				// duration becomes cutTime times the one shot.
				CameraStep cameraStep = new CameraStep ();
				cameraStep.animationObject = new GameObject ();
				cameraStep.animationObject.AddComponent (typeof(CameraCut));
				cameraStep.animation = cameraStep.animationObject.GetComponent (typeof(CameraCut)) as CameraCut;
				cameraStep.animation.cameraStepEnd = end;
				cameraStep.animation.cameraStepStart = start;
				(cameraStep.animation as CameraCut).posList.Add (pos);
				(cameraStep.animation as CameraCut).lookList.Add (Quaternion.LookRotation (lookAt - pos));
				(cameraStep.animation as CameraCut).cutTime = cutTime;
				(cameraStep.animation as CameraCut).bIsEndFade = (cameraStep.animation as CameraCut).bIsStartFade = bFadeInOut;
				cameraStep.animationName = "cutcamera";
				queue.Enqueue (cameraStep);
		}
		
		public void CutCamera (float cutTime, Vector3[] pos, Vector3[] lookAt, bool bFadeInOut, OnCameraStepStart start = null, OnCameraStepEnd end = null)
		{
				CameraStep cameraStep = new CameraStep ();
				cameraStep.animationObject = new GameObject ();
				cameraStep.animationObject.AddComponent (typeof(CameraCut));
				cameraStep.animation = cameraStep.animationObject.GetComponent (typeof(CameraCut)) as CameraCut;
				// pos and lookAt are paired by index and the loop runs over pos.Length, so lookAt
				// needs at least as many entries; each shot lasts cutTime.
				for (int i = 0; i < pos.Length; ++i) {
						(cameraStep.animation as CameraCut).posList.Add (pos [i]);
						(cameraStep.animation as CameraCut).lookList.Add (Quaternion.LookRotation (lookAt [i] - pos [i]));
				}
				cameraStep.animation.cameraStepEnd = end;
				cameraStep.animation.cameraStepStart = start;
				(cameraStep.animation as CameraCut).cutTime = cutTime;
				(cameraStep.animation as CameraCut).bIsEndFade = (cameraStep.animation as CameraCut).bIsStartFade = bFadeInOut;
				cameraStep.animationName = "cutcamera";
				queue.Enqueue (cameraStep);
		}
		
		public void CutCameraEuler (float cutTime, Vector3 pos, Vector3 euler, bool bFadeInOut, OnCameraStepStart start = null, OnCameraStepEnd end = null)
		{
				CameraStep cameraStep = new CameraStep ();
				cameraStep.animationObject = new GameObject ();
				cameraStep.animationObject.AddComponent (typeof(CameraCut));
				cameraStep.animation = cameraStep.animationObject.GetComponent (typeof(CameraCut)) as CameraCut;
				cameraStep.animation.cameraStepEnd = end;
				cameraStep.animation.cameraStepStart = start;
				(cameraStep.animation as CameraCut).posList.Add (pos);
				(cameraStep.animation as CameraCut).lookList.Add (Quaternion.Euler (euler));
				(cameraStep.animation as CameraCut).cutTime = cutTime;
				(cameraStep.animation as CameraCut).bIsEndFade = (cameraStep.animation as CameraCut).bIsStartFade = bFadeInOut;
				cameraStep.animationName = "cutcamera";
				queue.Enqueue (cameraStep);
		}
		
		public void CutCameraEuler (float cutTime, Vector3[] pos, Vector3[] euler, bool bFadeInOut, OnCameraStepStart start = null, OnCameraStepEnd end = null)
		{
				CameraStep cameraStep = new CameraStep ();
				cameraStep.animationObject = new GameObject ();
				cameraStep.animationObject.AddComponent (typeof(CameraCut));
				cameraStep.animation = cameraStep.animationObject.GetComponent (typeof(CameraCut)) as CameraCut;
				// pos and euler are paired by index and the loop runs over pos.Length, so euler
				// needs at least as many entries.
				for (int i = 0; i < pos.Length; ++i) {
						(cameraStep.animation as CameraCut).posList.Add (pos [i]);
						(cameraStep.animation as CameraCut).lookList.Add (Quaternion.Euler (euler [i]));
				}
				cameraStep.animation.cameraStepEnd = end;
				cameraStep.animation.cameraStepStart = start;
				(cameraStep.animation as CameraCut).cutTime = cutTime;
				(cameraStep.animation as CameraCut).bIsEndFade = (cameraStep.animation as CameraCut).bIsStartFade = bFadeInOut;
				cameraStep.animationName = "cutcamera";
				queue.Enqueue (cameraStep);
		}
	
		//摄像机振动
		public void playShake (float remainTime, int times, float amplitude)
		{
				// A zero duration or amplitude starts nothing and leaves any running shake as it
				// is.
				if (remainTime == 0.0f || amplitude == 0.0f) {
						return;
				}
				// With a CameraFollow on the main camera, LateUpdate here does not call Shacking.
				if (Camera.main && Camera.main.GetComponent <CameraFollow> ()) {
						isForceShock = false;
				} else {
						isForceShock = true;
				}
				shackPlayTime = Time.time;
				shackTimes = times;
				shackRemain = remainTime;
				shackAmplitude = amplitude;
				changeTime = Time.time;
				// Example: remainTime 2 and times 8 give 0.25 s per swing.
				singleTime = remainTime / shackTimes;
				if (UnityEngine.Random.Range (0, 2) == 1) {
						shackAngle = UnityEngine.Random.Range (-60.0f, 60.0f);
				} else {
						shackAngle = UnityEngine.Random.Range (120.0f, 240.0f);
				}
				isShocking = true;
		}
	
		public void playShake (float remainTime, float rate, float amplitude)
		{
				if (remainTime == 0.0f || amplitude == 0.0f) {
						return;
				}
				if (Camera.main && Camera.main.GetComponent <CameraFollow> ()) {
						isForceShock = false;
				} else {
						isForceShock = true;
				}
				shackPlayTime = Time.time;
				// rate is swings per second: remainTime 2 and rate 10 give 20 swings, so
				// singleTime is 0.1 s.
				shackTimes = rate * remainTime;
				shackRemain = remainTime;
				shackAmplitude = amplitude;
				changeTime = Time.time;
				singleTime = remainTime / shackTimes;
				if (UnityEngine.Random.Range (0, 2) == 1) {
						shackAngle = UnityEngine.Random.Range (-60.0f, 60.0f);
				} else {
						shackAngle = UnityEngine.Random.Range (120.0f, 240.0f);
				}
				isShocking = true;
		}
	
	
		/// <summary>
		/// True from the moment a step is dequeued until StopCurrent or StopAll, including while an
		/// asset step is still loading.
		/// </summary>
		public bool IsPlayingAnimaion {
				get { return isPlayingAnimaion; }
		}
		/// <summary>
		/// Only the static flag and input change; Control.Pause and the current step are left
		/// alone. Input is re-enabled while paused and disabled again on resume only if a step is
		/// playing.
		/// </summary>
		public void Pause (bool ok)
		{
				isPauseAnimaion = ok;
				if (ok) {
						Control.inputManager.SetEnable (true);
				} else if (isPlayingAnimaion) {
						Control.inputManager.SetEnable (false);
				}
		}
		
		public static bool IsPauseAnimation {
				get { return isPauseAnimaion; }
		}

		/// <summary>
		/// Returns null, not an empty string, when no step is current.
		/// </summary>
		public string CurrentAnimation {
				get {
						if (currCameraStep != null) {
								return currCameraStep.animationName;
						}
						return null;
				}
		}
		public void StopCurrent ()
		{
				// A step whose asset has not loaded has no animation, so this returns without
				// releasing it; StopAll handles that case.
				if (currCameraStep == null || currCameraStep.animation == null) {
						return;
				}
				currCameraStep.animation.Stop ();
				Debuger.Log ("camera step end : " + currCameraStep.animationName);
				// DestroyImmediate removes the object at once, before the next step can be
				// dequeued in the same Update.
				DestroyImmediate (currCameraStep.animationObject);
				currCameraStep.animationObject = null;
				currCameraStep.animation = null;
				currCameraStep.animationName = string.Empty;
				isPlayingAnimaion = false;
				Control.inputManager.SetEnable (true);
				currCameraStep = null;
				// Balances the increment made when this step was dequeued.
				Control.Pause--;
				Control.sceneManager.mainCameraScript.ModifyCurrentPos ();
		}
		
		public void StopAll ()
		{
				StopCurrent ();
				// After StopCurrent a step can still be current only if its animation never
				// loaded; it is dropped here and its Control.Pause count released.
				if (currCameraStep != null) {
						currCameraStep = null;
						Control.Pause--;
				}
				// Queued steps never raised Control.Pause, so clearing them needs no decrement.
				queue.Clear ();
				isPlayingAnimaion = false;
				Control.inputManager.SetEnable (true);
		}
		
		//从表格加载数据
		public static void LoadCloseUpData ()
		{
				FileIO fileIO = new FileIO ("ti_jingtou_texie.dat", true);
				if (fileIO.CheckFile ()) {
						try {
								// Record layout: a short count, then per record an int id, two
								// bytes for the fades where 1 means on, five floats, a fade colour
								// string, a position string and one more string that is read and
								// ignored.
								int iDateCount = fileIO.GetShort ();//记录条数
								int id = -1;
								Debuger.Log ("ti_jingtou_texie count = " + iDateCount);
								for (int iDate=0; iDate<iDateCount; iDate++) {
										CloseUp closeUp = new CloseUp ();
										id = fileIO.GetInt ();//ID
										closeUp.bIsStartFade = fileIO.GetByte () == 1 ? true : false; //淡入
										closeUp.bIsEndFade = fileIO.GetByte () == 1 ? true : false;	//淡出
										closeUp.fStartDelay = fileIO.GetFloat ();
										closeUp.fDuration = fileIO.GetFloat ();
										closeUp.fEndDelay = fileIO.GetFloat ();
										closeUp.fCameraDisS = fileIO.GetFloat ();
										closeUp.fCameraDisE = fileIO.GetFloat ();
										closeUp.ProcessFadeColor (fileIO.GetString ());
										closeUp.ProcessPos (fileIO.GetString ());
										fileIO.GetString ();
										// Add throws on a repeated id, including ids loaded by an
										// earlier call; the catch then ends loading and keeps the
										// records already added.
										CloseUpDatas.Add (id, closeUp);
								}
						} catch (Exception e) {
								Debuger.Log (e.ToString ());
						}
				}
		}
}
