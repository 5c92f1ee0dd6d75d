/*
 * Guide step that shows a line of dialogue with a pulsing tap target. The text comes from
 * parms[0], and the tap and marker rects come from parms[1] and parms[2]. The dialogue box and
 * text positions come from guiRes. The step finishes after five seconds, on a press in the tap
 * rect or dialogue box, or on a touch in the input area, whichever comes first.
 */
using System;
using System.Linq;
using UnityEngine;

public class TalkGuideStep : BaseGuideStep
{
	string strTalk;
	Rect redQueRect;
	Rect clickRect;

	Vector2 clickBgPivot;
	float fClickBgScale = 1;

	float fFlagScale;
	Vector2 clickFlagPivot;
	Rect clickFlagRect;

	float fFlagScaleStartTime;
	float fBgScaleStartTime;

	float fFlagScaleDuration = 0.5f;
	float fClickScaleDuration = 0.25f;

	public TalkGuideStep (string parm):base (parm)
	{
		type = MyGuideType.ETalk;
		if (parms == null || parms.Length < 1) {
			return;
		}

		strTalk = parms [0];
	}

	public override GuideEvent Init (GUIResource guiRes)
	{
		// The pointer's top-left corner sits at clickRect's centre, so InitRects must run first.
		clickFlagRect = guiRes.rects [2];
		clickFlagRect.x = clickRect.x + clickRect.width * 0.5f;
		clickFlagRect.y = clickRect.y + clickRect.height * 0.5f;

		fFlagScaleStartTime = Time.time;
		clickBgPivot = new Vector2 (clickRect.x + clickRect.width * 0.5f, clickRect.y + clickRect.height * 0.5f);
		clickFlagPivot = new Vector2 (clickFlagRect.x + clickFlagRect.width * 0.5f, clickFlagRect.y + clickFlagRect.height * 0.5f);
		fFlagScale = 1.5f;

		fCurStepDuration = 5.0f;

		exitRect = guiRes.rects[87];
		return GuideEvent.ENone;
	}

	public override GuideEvent Draw (GUIResource guiRes)
	{
		GUI.DrawTexture (guiRes.rects [12], guiRes.images [12]);
		GUI.Label (guiRes.rects [7], strTalk, CommonText.str24leftStyles [0]);

		GUI.DrawTexture (redQueRect, guiRes.images [6]);

		// The pointer's scale is applied on top of the background's before the matrix is restored,
		// so it is drawn at their product, for example 1.1*1.05.
		Matrix4x4 orgMatrix = GUI.matrix;
		GUIUtility.ScaleAroundPivot (new Vector2 (fClickBgScale, fClickBgScale), clickBgPivot);
		GUI.DrawTexture (clickRect, guiRes.images [3]);

		GUIUtility.ScaleAroundPivot (new Vector2 (fFlagScale, fFlagScale), clickFlagPivot);
		GUI.DrawTexture (clickFlagRect, guiRes.images [2]);
		GUI.matrix = orgMatrix;
		
		return GuideEvent.ENone;
	}

	public override GuideEvent Action (GUIResource guiRes)
	{
		//引导持续时间
		if (fCurStepDuration > 0) {
			fCurStepDuration -= Time.deltaTime;
			if(fCurStepDuration <= 0) {
				fCurStepDuration = 0;
				return Finish ();
			}
		}

		//回弹时间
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

		//晃动时间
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

		//点击退出
		if (Input.GetMouseButtonDown (0)) {
			var mpos = Control.inputManager.ScaledScreenMousePosition;
			if(clickRect.Contains(mpos)||guiRes.rects[12].Contains(mpos)) {
				return Finish();
			}
		}
		
		return GuideEvent.ENone;
	}

	public override GuideEvent IsTouchRightArea (ref bool triger_ui_event)
	{
		if (IsCurrTouchRightArea) {
			triger_ui_event = canTrigerUIEvent;
			return Finish ();
		}
		
		triger_ui_event = false;		
		return GuideEvent.ENone;
	}

	/// <summary>
	/// The mask is built around canReciveInputRect, which this method does not set.
	/// </summary>
	public override void InitRects ()
	{
		if (parms.Length > 1) {
			clickRect = GetRect (parms [1]);
		}

		if (parms.Length > 2) {
			redQueRect = GetRect (parms [2]);
		}

		InitMarskWindow ();		
	}
}
