/*
 * Guide step that asks the player to tap, or double-tap, one highlighted rect. InitRects reads the
 * rect, an optional label and a flag from parms, and masks the rest of the screen. Init then
 * places the pointer image and starts a five-second countdown. Action drives the pulse animations
 * and the countdown; once the countdown ends, Draw shows an exit button that Action turns into
 * EExit. IsTouchRightArea finishes the step on a touch inside the rect.
 */
using System;
using System.Linq;
using UnityEngine;

public class ClickUIGuideStep : BaseGuideStep
{
	Rect clickRect;
	Rect tagRect;
	Rect tagBgRect;

	string strTag;
	bool isDoubleClick;
	float lastClickTime;

	Vector2 clickBgPivot;
	float fClickBgScale = 1;

	float fFlagScale;
	Vector2 clickFlagPivot;
	Rect clickFlagRect;

	float fFlagScaleStartTime;
	float fBgScaleStartTime;

	float fFlagScaleDuration = 0.5f;
	float fClickScaleDuration = 0.25f;
	
	/// <summary>
	/// parms[0] equal to 1 keeps the normal UI scaling in GetRect, and any other integer uses
	/// Utils.GetFightRect. A non-integer value throws.
	/// </summary>
	public ClickUIGuideStep (string parm):base (parm)
	{
		type = MyGuideType.EClickUIArea;
		if (parms == null || parms.Length < 1) {
			return;
		}

		isNormalScale = int.Parse (parms [0]) == 1;
	}

	public override GuideEvent Init (GUIResource guiRes)
	{
		// The pointer takes its size from guiRes.rects[2]. Its top-left corner sits at clickRect's
		// centre, so InitRects must run first.
		clickFlagRect = guiRes.rects [2];
		clickFlagRect.x = clickRect.x + clickRect.width * 0.5f;
		clickFlagRect.y = clickRect.y + clickRect.height * 0.5f;

		fFlagScaleStartTime = Time.time;
		clickBgPivot = new Vector2 (clickRect.x + clickRect.width * 0.5f, clickRect.y + clickRect.height * 0.5f);
		clickFlagPivot = new Vector2 (clickFlagRect.x + clickFlagRect.width * 0.5f, clickFlagRect.y + clickFlagRect.height * 0.5f);
		fFlagScale = 1.5f;

		// The label background extends 5 px past the label on the left and right and 2 px above
		// and below.
		tagBgRect = tagRect;
		tagBgRect.x -= 5;
		tagBgRect.y -= 2;
		tagBgRect.width += 10;
		tagBgRect.height += 4;

		fCurStepDuration = 5.0f;

		exitRect = guiRes.rects[87];
		exitPivot = new Vector2 (exitRect.x + exitRect.width * 0.5f, exitRect.y + exitRect.height * 0.5f);
		return GuideEvent.ENone;
	}

	/// <summary>
	/// Each ScaleAroundPivot is undone by restoring orgMatrix, so the background, exit button and
	/// pointer scales never compound.
	/// </summary>
	public override GuideEvent Draw (GUIResource guiRes)
	{
		Matrix4x4 orgMatrix = GUI.matrix;

		GUIUtility.ScaleAroundPivot (new Vector2 (fClickBgScale, fClickBgScale), clickBgPivot);
		GUI.DrawTexture (clickRect, guiRes.images [3]);
		GUI.matrix = orgMatrix;
		
		GUIUtility.ScaleAroundPivot (new Vector2 (fFlagScale, fFlagScale), exitPivot);
		if (fCurStepDuration <= 0) 
		{
			MyGUI.Button(exitRect, S._("退出引导"), CommonStyle.orangeSquareBtnStyle);
		}
		GUI.matrix = orgMatrix;

		GUIUtility.ScaleAroundPivot (new Vector2 (fFlagScale, fFlagScale), clickFlagPivot);
		GUI.DrawTexture (clickFlagRect, guiRes.images [2]);

		GUI.matrix = orgMatrix;
		if (strTag != string.Empty) {
			GUI.DrawTexture (tagBgRect, guiRes.images [4]);

			GUI.Label (tagRect, strTag, CommonText.str26middleStyles[10]);
		}
		return GuideEvent.ENone;
	}

	public override GuideEvent Action (GUIResource guiRes)
	{
		// The pointer pulses on a 0.5 s cycle. During the first 0.25 s it shrinks from 1.1 to 1.0,
		// then it grows back. At f=0.375 the lerp factor is 0.375/0.25-1=0.5, giving 1.05. The
		// second half also starts the background bounce once per cycle.
		float f = Time.time - fFlagScaleStartTime;
		if (f <= fFlagScaleDuration) {
			if (f < fFlagScaleDuration * 0.5f) {
				fFlagScale = Mathf.Lerp (1.1f, 1.0f, f / 0.25f);
			} else {
				if (fBgScaleStartTime == -1) {
					fBgScaleStartTime = Time.time;
				}

				fFlagScale = Mathf.Lerp (1.0f, 1.1f, f / 0.25f - 1);
			}
		} else {
			fFlagScale = 1.1f;
			fFlagScaleStartTime = Time.time;
		}

		// The background bounce lasts 0.25 s, going from 1.1 to 1.0 over 0.125 s and back. Setting
		// the start time to -1 then stops it until the next pointer cycle.
		if (fBgScaleStartTime != -1) {
			var f1 = Time.time - fBgScaleStartTime;
			if (f1 <= fClickScaleDuration) {
				if (f1 < fClickScaleDuration * 0.5f) {
					fClickBgScale = Mathf.Lerp (1.1f, 1.0f, f1 / 0.125f);
				} else {
					fClickBgScale = Mathf.Lerp (1.0f, 1.1f, f1 / 0.125f - 1);
				}
			} else {
				fBgScaleStartTime = -1;
			}
		}
		

		// The countdown clamps at zero. From then on, a mouse release inside exitRect returns
		// EExit.
		if (fCurStepDuration > 0) {
			fCurStepDuration -= Time.deltaTime;
			if(fCurStepDuration <= 0) {
				fCurStepDuration = 0;
			}
		} else if(Control.inputManager.GetMouseButtonUp(0) && exitRect.Contains(Control.inputManager.ScaledScreenMousePosition)) {
			return GuideEvent.EExit;
		}
		return GuideEvent.ENone;
	}

	/// <summary>
	/// In double-click mode, a touch more than 0.3 s after the last recorded one only records the
	/// time. A touch within 0.3 s finishes the step.
	/// </summary>
	public override GuideEvent IsTouchRightArea (ref bool triger_ui_event)
	{
		if (IsCurrTouchRightArea) {
			if (isDoubleClick) {
				if (Time.realtimeSinceStartup - lastClickTime <= 0.3) {
					triger_ui_event = canTrigerUIEvent;
					return Finish ();
				} else {
					lastClickTime = Time.realtimeSinceStartup;
				}
			} else {
				triger_ui_event = canTrigerUIEvent;
				return Finish ();
			}
		}
		
		triger_ui_event = false;		
		return GuideEvent.ENone;
	}


	/// <summary>
	/// Layout of parms: [1] tap rect, [2] label rect, [3] label text, [4] 1 to set
	/// canTrigerUIEvent. Double-click mode is chosen when the label contains the text returned by
	/// S._ for its key. Input is then accepted only inside the tap rect.
	/// </summary>
	public override void InitRects ()
	{
		if (parms.Length > 1) {
			clickRect = GetRect (parms [1]);
		}

		if (parms.Length > 2) {
			tagRect = GetRect (parms [2]);
		}
		
		if (parms.Length > 3) {
			strTag = parms [3];
		}

		if (strTag != null && strTag.Contains (S._("双击"))) {
			isDoubleClick = true;
		}

		if (parms.Length > 4) {
			canTrigerUIEvent = int.Parse (parms [4]) == 1;
		}
		
		canReciveInputRect = clickRect;
		InitMarskWindow ();		
	}
}
