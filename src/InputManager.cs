/*
 * Turns raw touch and mouse input into shared flags and helpers for the fight screen. Start lays
 * out four static screen regions. Update records where touches start, marks touches that begin on
 * the joystick or skill regions, decides whether camera rotation is allowed, and drives pinch zoom
 * on the main camera script. The query methods wrap Unity's Input and report nothing while the
 * manager is disabled.
 */
using System.CodeDom;
using UnityEngine;
using System;

public class InputManager : MonoBehaviour
{
	public static GameObject joySticks;
	public static Joystick moveJoystick;
	
	private bool isEnable = true;
	
	public static Rect rectJoyStick;
	public static Rect rectSkillShow;
	public static Rect rectZoomCamera;
	public static Rect rectRotateCamera;
	
	public static bool isOneFingerCanRotate = true;
	
	public static bool isTwoFingerCanRotate = false;
	public static int iRotateFingerID = -1;
	
	Vector2 firstTouchPosition = Vector2.zero;
	Vector2 secondTouchPosition = Vector2.zero;
	
	float distance = 0f;
	float storeDistance = 0f;
	
	float timeMouseDown = 0f;
	float timeTouchDown = 0f;
	float timeTouchCount = 0f;
	
	public static Vector2 firstStartPosition = Vector2.zero;
	public static Vector2 secondStartPosition = Vector2.zero;
	public static bool isInLimitArea = false;
	
	void Awake ()
	{
	}
	
	void Start ()
	{
		// Joystick and skill regions are the bottom-left 350x280 and bottom-right 320x280 blocks
		// scaled by fightGUIScale. For example, with scale 1 on a 720-pixel screen both start at y
		// = 440. The zoom and rotate regions are centred boxes.
		rectJoyStick = new Rect(0f, Screen.height - 280f*Utils.fightGUIScale, 350f*Utils.fightGUIScale, 280f*Utils.fightGUIScale);
		rectSkillShow = new Rect(Screen.width - 320f*Utils.fightGUIScale, Screen.height - 280f*Utils.fightGUIScale, 320f*Utils.fightGUIScale, 280f*Utils.fightGUIScale);
		rectZoomCamera = new Rect((Screen.width - 900f*Utils.scaleX)/2, (Screen.height - 450f*Utils.scaleY)/2, 900f*Utils.scaleX, 450f*Utils.scaleY);
		rectRotateCamera = new Rect((Screen.width - 600f*Utils.scaleX)/2, (Screen.height - 450f*Utils.scaleY)/2, 600f*Utils.scaleX, 450f*Utils.scaleY);
	}
	
	void Update ()
	{
		if (!isEnable || Control.gameStatus == Control.STATUS_INSTALL) {
			return;
		}
		
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; i++) {
				
				if (Input.GetTouch(i).phase == TouchPhase.Began) {
					
					if (Input.touchCount == 1) {
						timeTouchDown = Time.time;
					}
					
					Vector2 startPos = GetScaledTouchPos(i);
					
					// Set only on a began touch and cleared only when the last touch ends, so one
					// finger on the joystick blocks pinch zoom for the whole gesture.
					if (IsStartPosInLimitArea(startPos)) {
						isInLimitArea = true;
					}
					
					if (i == 0) {
						firstStartPosition = startPos;
					} else if (i == 1) {
						secondStartPosition = startPos;
					}
					
					// Once any touch begins outside the rotate region, one-finger rotation stays
					// off until the fingers are lifted.
					if (!rectRotateCamera.Contains(startPos)) {
						isOneFingerCanRotate = false;
					}
					
					// Two-finger rotation follows the most recent touch to begin, storing its
					// finger id only if it began inside the rotate region.
					if (rectRotateCamera.Contains(startPos))
					{
						isTwoFingerCanRotate = true;
						iRotateFingerID = GetTouch(i).fingerId;
					} else {
						isTwoFingerCanRotate = false;
						iRotateFingerID = -1;
					}
					
				}
				
				if (Input.GetTouch(i).phase == TouchPhase.Ended) {
					
					if (Input.touchCount <= 1) {
						isInLimitArea = false;
						isOneFingerCanRotate = true;
					}
					
					if (Input.touchCount == 1) {
						// The tap length is measured from the single-finger press, and
						// GetMouseButtonUpToMove measures it from the same press against 0.3 s.
						timeTouchCount = Time.time - timeTouchDown;
					}
					
					// Any ending touch cancels two-finger rotation, even while another finger
					// stays down.
					isTwoFingerCanRotate = false;
					iRotateFingerID = -1;
				}
				
				// Getting the Last Finger Movement Positions
				if (Input.GetTouch(i).phase == TouchPhase.Moved) {
					if (i == 0) {
						firstTouchPosition = GetScaledTouchPos(i);
					} else if (i == 1) {
						secondTouchPosition = GetScaledTouchPos(i);
					}
				}
				
				// Both start positions must lie in the zoom region; only touches at index 0 and 1
				// record them.
				if (Input.touchCount > 1
					&& PlayerManager.playerPos != null 
					&& Control.sceneManager.mainCameraScript != null 
					&& !Control.sceneManager.mainCameraScript.LockCamera 
					&& !isInLimitArea
					&& rectZoomCamera.Contains(firstStartPosition) 
					&& rectZoomCamera.Contains(secondStartPosition))
				{
					
					isTwoFingerCanRotate = false;
					iRotateFingerID = -1;
					
					// This runs inside the per-touch loop, so with two fingers it can zoom twice
					// in a frame, each pass comparing against the distance the previous pass
					// stored. A growing distance zooms by -0.5 and a shrinking one by +0.5.
					// storeDistance is never reset, so a new pinch first compares against the last
					// gesture's distance.
					distance = Vector2.Distance(firstTouchPosition, secondTouchPosition);
					if (distance - storeDistance > 0) {
						Control.sceneManager.mainCameraScript.ZoomDistance(-0.5f);
					}
					if (distance - storeDistance < 0) {
						Control.sceneManager.mainCameraScript.ZoomDistance(0.5f);
					}
					storeDistance = distance;
				}
				
			}
		} else {
			
			if (Input.GetMouseButtonDown(0)) {
				
				timeMouseDown = Time.time;
				
				if (IsStartPosInLimitArea(ScaledScreenMousePosition)) {
					isInLimitArea = true;
				} else {
					isInLimitArea = false;
				}
				
			}
			
			// The right button sets one-finger rotation from whether it was pressed inside the
			// rotate region.
			if (Input.GetMouseButtonDown(1))
			{
				if (rectRotateCamera.Contains(ScaledScreenMousePosition)) {
					isOneFingerCanRotate = true;
				} else {
					isOneFingerCanRotate = false;
				}
			}
			
		}
	}
	
	/// <summary>
	/// Requires moveJoystick to have been found by SetJoystickObject first.
	/// </summary>
	public void SetEnable ( bool ok )
	{
		isEnable = ok;
		moveJoystick.IsEnable = ok;
	}
	
	private bool IsStartPosInLimitArea ( Vector2 start )
	{
		if (rectJoyStick.Contains(start) || rectSkillShow.Contains(start)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// joySticks is static, so the prefab is loaded at most once across all instances while it
	/// exists.
	/// </summary>
	public void SetJoystickObject ( bool load)
	{
		if ( !load )
			return;
		
		if ( joySticks != null )
			return;
		
		joySticks = Instantiate( Resource.GetPrefab("DualJoysticks"), Vector3.zero, Quaternion.identity ) as GameObject;

		if (joySticks != null) {
			Transform tmpMovejoy = joySticks.transform.Find("Left/LeftJoystick");
			if (tmpMovejoy) {
				moveJoystick = tmpMovejoy.GetComponent<Joystick>();
			}
		}
	}
	
	public bool GetState ()
	{
		return isEnable;
	}
	
	public int GetTouchCount ()
	{
		if (isEnable) {
			return Input.touchCount;
		}
		return 0;
	}

	public Touch GetTouch ( int index )
	{
		return Input.GetTouch ( index );
	}

	public Vector2 GetScaledTouchPos ( int index )
	{
		Vector2 pos = Input.GetTouch ( index ).position;
		
		// Flips y to a top-left origin and divides by the GUI scale. For example, with
		// Screen.height 720 and scale (2, 2), a touch at (100, 620) becomes (50, 50).
		return new Vector2 ( pos.x / GUIManager.gui_scale.x, (Screen.height - pos.y) / GUIManager.gui_scale.y );
	}
	
	public Vector2 GetScaledTouchPos ( Touch touch )
	{
		Vector2 pos = touch.position;
		return new Vector2 ( pos.x / GUIManager.gui_scale.x, (Screen.height - pos.y) / GUIManager.gui_scale.y );
	}
	
	public TouchPhase GetTouchStatus ( int index )
	{
		if ( Input.touchCount > 0 )
			return Input.GetTouch ( index ).phase;

		return TouchPhase.Canceled;
	}
	
	/// <summary>
	/// Same conversion as ScaledScreenMousePosition, but it also subtracts the current UI offset so
	/// the point is relative to the shown UI.
	/// </summary>
	public Vector2 ScaledUIMousePosition {
		get {
			return new Vector2 ((Input.mousePosition.x - GUIManager.currShowUIox) / GUIManager.gui_scale.x,
				(Screen.height - Input.mousePosition.y - GUIManager.currShowUIoy) / GUIManager.gui_scale.y);
		}
	}
	public Vector2 ScaledScreenMousePosition {
		get {
			return new Vector2 ((Input.mousePosition.x) / GUIManager.gui_scale.x,
				(Screen.height - Input.mousePosition.y) / GUIManager.gui_scale.y);
		}
	}
	
	public Vector2 GetDeltaPos ( int index )
	{
		return Input.GetTouch ( index ).deltaPosition;
	}
	
	public bool GetMouseButtonDown ( int type )
	{
		if (isEnable) {
			if (Input.GetMouseButtonDown(type)) {
				return true;
			}
		}
		return false;
	}
	
	public bool GetMouseButton ( int type )
	{
		if (isEnable) {
			if (Input.GetMouseButton(type)) {
				return true;
			}
		}
		return false;
	}
	
	public bool GetMouseButtonUp ( int type )
	{
		if (isEnable) {
			bool ret = Input.GetMouseButtonUp(type);
			return ret;
		}
		return false;
	}
	
	/// <summary>
	/// Reports a short tap: a left-button release, or the first touch ending, less than 0.3 s after
	/// the press time that Update recorded.
	/// </summary>
	public bool GetMouseButtonUpToMove ()
	{
		if (!isEnable) {
			return false;
		}
		
		if (Input.touchCount == 0) {
			bool ret = Input.GetMouseButtonUp(0);
			if (ret && Time.time-timeMouseDown < 0.3) {
				return true;
			}
		} else if (Input.touchCount == 1) {
			if (Input.GetTouch(0).phase == TouchPhase.Ended && Time.time - timeTouchDown < 0.3) {
				return true;
			}
		}
		
		return false;
	}
	
	public void PrintScreen ( int width, int height, int x = 0, int y = 0, bool hideUIAndJoystick = false, bool isShareToOther = false )
	{
	}
	
	public void HideJoystickTex ( bool isHide )
	{
		if (moveJoystick != null) {
			moveJoystick.enabled = !isHide;
		}
	}
	
}
