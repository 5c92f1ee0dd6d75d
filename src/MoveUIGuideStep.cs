/*
 * Guide step that teaches a drag from a start rect to an end rect. InitRects reads speed, rects, a
 * label and a flag from parms. Init derives centre points, a pointer velocity and an input area
 * spanning both rects. Action loops the pointer image from start toward end until the player
 * presses in the start rect, then makes it follow the cursor, and resumes the loop if the player
 * releases outside the end rect. IsTouchRightArea tracks press-in-start and release-in-end
 * separately to finish the step.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Globalization;

public class MoveUIGuideStep : BaseGuideStep
{
	Rect startRect;
	Rect startShowRect;
	Rect endRect;
	Rect endShowRect;

	Rect tagRect;
	Rect tagBgRect;

	string strTag;
	float fSpeed;

	bool isClickStartPos;
	bool isTouchMove;

	Rect currRect;
	float fFlagScaleStartTime;
	float fFlagScaleDuration = 0.5f;
	Vector2 start_move;
	Vector2 end_move;
	bool autoMove;
	Vector2 uiSpeed;
	float fExitRectScale;

	public MoveUIGuideStep (string parm):base (parm)
	{
		type = MyGuideType.EMoveUIArea;
		if (parms == null || parms.Length < 1) {
			return;
		}

		isNormalScale = int.Parse (parms [0]) == 1;
	}

	/// <summary>
	/// Set from parms[8] equal to "1". When true, holding the button inside the input area returns
	/// EFinish directly, without Finish, so no end delay or finish event happens.
	/// </summary>
	bool canTouchMoveFinish;
	public override GuideEvent Init (GUIResource guiRes)
	{
		tagBgRect = tagRect;
		tagBgRect.x -= 5;
		tagBgRect.y -= 2;
		tagBgRect.width += 10;
		tagBgRect.height += 4;

		// An empty label collapses both label rects to zero height.
		if (strTag == null || strTag == string.Empty) {
			tagRect.height = 0;
			tagBgRect.height = 0;
		}
		start_move = new Vector2 (startRect.x + startRect.width * 0.5f, startRect.y + startRect.height * 0.5f);
		end_move = new Vector2 (endRect.x + endRect.width * 0.5f, endRect.y + endRect.height * 0.5f);

		// The pointer's top-left corner starts at the start rect's centre.
		currRect.x = start_move.x;
		currRect.y = start_move.y;

		currRect.width = guiRes.rects[2].width;
		currRect.height = guiRes.rects[2].height;

		autoMove = true;

		// The input area runs from the start's top-left corner to the end's bottom-right corner.
		// Start (100,100,50,50) and end (400,300,50,50) give (100,100,350,250).
		canReciveInputRect = new Rect (startRect.x, startRect.y, endRect.x + endRect.width - startRect.x, endRect.height + endRect.y - startRect.y);
		fCurStepDuration = 5.0f;

		// fSpeed is the travel time in seconds. Centres 300 px apart in x and 200 px in y, with
		// fSpeed 2, give 150 and 100 px per second. Zero or a negative value keeps the pointer
		// still.
		if (fSpeed > 0) {
			var d = end_move - start_move;
			uiSpeed = new Vector2 (d.x / fSpeed, d.y / fSpeed);
		} else {
			uiSpeed = Vector2.zero;
		}

		// The exit button starts at 1.5 scale, and Action then pulses it between 1.3 and 1.0 on a
		// 0.5 s cycle.
		fExitRectScale = 1.5f;
		exitRect = guiRes.rects[87];
		exitPivot = new Vector2 (exitRect.x + exitRect.width * 0.5f, exitRect.y + exitRect.height * 0.5f);
		InitMarskWindow ();
		return GuideEvent.ENone;
	}

	/// <summary>
	/// The start and end markers use the display rects from parms[6] and parms[7], not the hit
	/// rects, so the visible and hit areas can differ.
	/// </summary>
	public override GuideEvent Draw (GUIResource guiRes)
	{
		GUI.DrawTexture (startShowRect, guiRes.images [3]);
		GUI.DrawTexture (endShowRect, guiRes.images [3]);
		
		if (strTag != string.Empty) {
			GUI.DrawTexture (tagBgRect, guiRes.images [4]);
			GUI.Label (tagRect, strTag, CommonText.str26middleStyles[10]);
		}

		if(fCurStepDuration <= 0) {
			Matrix4x4 orgMatrix = GUI.matrix;
			GUIUtility.ScaleAroundPivot (new Vector2 (fExitRectScale, fExitRectScale), exitPivot);
			MyGUI.Button(exitRect, S._("退出引导"), CommonStyle.orangeSquareBtnStyle);
			GUI.matrix = orgMatrix;
		}

		GUI.DrawTexture (currRect, guiRes.images [2]);
		return GuideEvent.ENone;
	}

	public override GuideEvent Action (GUIResource guiRes)
	{
		//回弹时间
		float f = Time.time - fFlagScaleStartTime;
		if (f <= fFlagScaleDuration) {
			if (f < fFlagScaleDuration * 0.5f) {
				fExitRectScale = Mathf.Lerp (1.3f, 1.0f, f / 0.25f);
			} else {
				fExitRectScale = Mathf.Lerp (1.0f, 1.3f, f / 0.25f - 1);
			}
		} else {
			fExitRectScale = 1.3f;
			fFlagScaleStartTime = Time.time;
		}

		if (fCurStepDuration > 0) {
			fCurStepDuration -= Time.deltaTime;
			if(fCurStepDuration <= 0) {
				fCurStepDuration = 0;
			}
		} else if(Control.inputManager.GetMouseButtonUp(0) && exitRect.Contains(Control.inputManager.ScaledScreenMousePosition)) {
			return GuideEvent.EExit;
		}

		var mpos = Control.inputManager.ScaledScreenMousePosition;

		// A press inside the start rect stops the loop and snaps the pointer back to the start
		// centre.
		if (Control.inputManager.GetMouseButtonDown (0)) {
			if (startRect.Contains (mpos)) {
				isClickStartPos = true;
				
				currRect.x = start_move.x;
				currRect.y = start_move.y;
				autoMove = false;
			}
		} else if (Control.inputManager.GetMouseButton (0)) {
			if (isClickStartPos) {
				isTouchMove = true;
				currRect.x = mpos.x;
				currRect.y = mpos.y;
			}
		} else if (Control.inputManager.GetMouseButtonUp (0)) {
			if (isTouchMove && !endRect.Contains(mpos)) {
				currRect.x = start_move.x;
				currRect.y = start_move.y;
				autoMove = true;
			}
		}
		
		// Once the pointer passes the end on one axis, that axis clamps to the end. When both axes
		// have passed, it jumps back to the start to repeat. With the speeds above, the loop
		// restarts after about 2 s.
		if (autoMove) {
			currRect.x += Time.deltaTime * uiSpeed.x;
			currRect.y += Time.deltaTime * uiSpeed.y;

			if (Mathf.Abs (currRect.x - start_move.x) >= Mathf.Abs (end_move.x - start_move.x)) {
				if (Mathf.Abs (currRect.y - start_move.y) >= Mathf.Abs (end_move.y - start_move.y)) {
					currRect.x = start_move.x;
					currRect.y = start_move.y;
				} else {
					currRect.x = end_move.x;
				}
			} else if (Mathf.Abs (currRect.y - start_move.y) >= Mathf.Abs (end_move.y - start_move.y)) {
				currRect.y = end_move.y;
			}
		}
		return GuideEvent.ENone;
	}

	bool hadTouchRightStartArea;

	/// <summary>
	/// Inside the input area, a press or drag over the start rect arms the step. A release in the
	/// end rect while armed finishes the step, and any other release disarms it. Outside the area,
	/// a release also disarms it, and triger_ui_event is false.
	/// </summary>
	public override GuideEvent IsTouchRightArea (ref bool triger_ui_event)
	{
		var mpos = Control.inputManager.ScaledScreenMousePosition;
		
		if (canReciveInputRect.Contains (mpos) ) {
			triger_ui_event = canTrigerUIEvent; 
			
			if (Control.inputManager.GetMouseButtonDown (0)) {
				if (startRect.Contains (mpos)) {
					hadTouchRightStartArea = true;
				}
			} else if (Control.inputManager.GetMouseButtonUp (0)) {
				if (hadTouchRightStartArea && endRect.Contains (mpos)) {
					return Finish ();
				}
				hadTouchRightStartArea = false;
			} else if (Control.inputManager.GetMouseButton(0)) {
				if (startRect.Contains (mpos) && !hadTouchRightStartArea) {
					hadTouchRightStartArea = true;
				}

				if (canTouchMoveFinish)
				{
					return GuideEvent.EFinish;
				}

			}
			return GuideEvent.ENone;
		} else if (Control.inputManager.GetMouseButtonUp (0)) {
			hadTouchRightStartArea = false;
		}

		triger_ui_event = false;
		return GuideEvent.ENone;
	}

	/// <summary>
	/// Layout of parms: [1] travel seconds, [2] start rect, [3] end rect, [4] label rect, [5] label
	/// text, [6] and [7] marker rects, [8] "1" for finishing by holding. Missing entries keep their
	/// defaults.
	/// </summary>
	public override void InitRects ()
	{
		if (parms.Length > 1) {
			fSpeed = float.Parse (parms [1], CultureInfo.InvariantCulture);
		}

		if (parms.Length > 2) {
			startRect = GetRect (parms [2]);
		}

		if (parms.Length > 3) {
			endRect = GetRect (parms [3]);
		}

		if (parms.Length > 4) {
			tagRect = GetRect (parms [4]);
		}

		if (parms.Length > 5) {
			strTag = parms [5];
		}

		if (parms.Length > 6) {
			startShowRect = GetRect (parms [6]);
		}

		if (parms.Length > 7) {
			endShowRect = GetRect (parms [7]);
		}

		if (parms.Length > 8) {
			canTouchMoveFinish = parms[8] == "1";
		}
	}
}
