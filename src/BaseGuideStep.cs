/*
 * Abstract base for one step of a guided tutorial. The constructor splits a '#'-separated
 * parameter string into parms, and GetRect turns comma-separated entries into screen rects. Start,
 * IsStart, Finish and IsFinish run the optional start and end delays. Both delays share the single
 * fDelay counter, which works because a step is either waiting to start or waiting to finish,
 * never both. Each transition reports an event keyed by strGuideName and strStepIndex to
 * Statistics.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

[System.Serializable]
public abstract class BaseGuideStep
{
	public string strSoundAsset = null;
	public float fStartDelay; //延迟开始一个引导步骤
	public float fEndDelay;//延迟结束一个引导步骤

	public bool isStart = false;
	public bool isStartDelay; //延迟开始的计时开始与否?
	public bool isEndDelay; //延迟结束的计时开始与否?
	public float fDelay = 0.0f; //当前延迟时间

	public bool isFinish = false;

	public string[] parms;

	/// <summary>
	/// Subclasses set this to 5 seconds in Init and count it down in Action. At zero the click and
	/// drag steps show an exit button, and the talk step finishes.
	/// </summary>
	public float fCurStepDuration; //每个step最多存在时间，如果超过这段时间则自动完成该step
	public string strGuideName;
	public string strStepIndex;
	
	/// <summary>
	/// InitMarskWindow builds the four mask rects around this rect, so it must be set before that
	/// call.
	/// </summary>
	public Rect canReciveInputRect; //只有在该区域触摸时间才会被接受
	protected Rect windowLeft;
	protected Rect windowRight;
	protected Rect windowTop;
	protected Rect windowButtom;

	public bool isMoveAllowed;
	protected Rect exitRect;
	protected Vector2 exitPivot;
	
	public MyGuideType type = MyGuideType.EClickUIArea;
	public bool isNormalScale = true;
	protected bool canTrigerUIEvent = true;
	/// <summary>
	/// A null or empty string leaves parms null, which is why subclasses check parms before
	/// indexing. For "1#0,0,100,50", parms is {"1", "0,0,100,50"}.
	/// </summary>
	public BaseGuideStep (string parm)
	{
		if (parm == null || parm == string.Empty)
		{
			return;
		}
		parms = parm.Split ('#');
	}

	/// <summary>
	/// True when any current touch, in scaled coordinates, lies inside canReciveInputRect.
	/// </summary>
	public bool IsCurrTouchRightArea
	{
		get
		{
			var cnt = Control.inputManager.GetTouchCount ();
			if (cnt > 0) 
			{
				for (var i = 0; i < cnt; i++) 
				{
					var pos = Control.inputManager.GetScaledTouchPos (i);
					if (canReciveInputRect.Contains (pos)) 
					{
						return true;
					}
				}
			}
			
			return false;
		}
	}

	/// <summary>
	/// Four invisible IMGUI buttons cover everything outside the input rect and take clicks there.
	/// Each area is then passed to FadeInOut.DrawAlpha.
	/// </summary>
	public void DrawMarskWindow()
	{
		GUI.Button (windowLeft, string.Empty, GUIStyle.none);
		GUI.Button (windowRight, string.Empty, GUIStyle.none);
		GUI.Button (windowTop, string.Empty, GUIStyle.none);
		GUI.Button (windowButtom, string.Empty, GUIStyle.none);
		FadeInOut.DrawAlpha (windowLeft, -1f);
		FadeInOut.DrawAlpha (windowRight, -1f);
		FadeInOut.DrawAlpha (windowTop, -1f);
		FadeInOut.DrawAlpha (windowButtom, -1f);
	}
	
	public abstract void InitRects();

	/// <summary>
	/// Parses "x,y,w,h" with the invariant culture, so the decimal separator is always '.'. Fewer
	/// than four fields gives a zero rect, extra fields are ignored, and a non-numeric field throws
	/// FormatException. With scaleUIX and scaleUIY both 0.8 on a 4:3 1024x768 screen,
	/// "100,100,200,50" scales to (80,80,160,40), then y gains (768-576)*0.5=96, giving
	/// (80,176,160,40).
	/// </summary>
	protected Rect GetRect(string parm)
	{
		if (parm == null) {
			return new Rect (0, 0, 0, 0);
		}

		var strs = parm.Split (',');
		if (strs == null || strs.Length < 4) {
			return new Rect (0, 0, 0, 0);
		}

		var r = new Rect (float.Parse (strs [0], CultureInfo.InvariantCulture), float.Parse (strs [1], CultureInfo.InvariantCulture), float.Parse (strs [2], CultureInfo.InvariantCulture), float.Parse (strs [3], CultureInfo.InvariantCulture));
		if (!isNormalScale) {
			r = Utils.GetFightRect (r);
		} else {
			float sx = GUIManager.scaleUIX;
			float sy = GUIManager.scaleUIY;
			r.x *= sx;
			r.y *= sy;
			r.width *= sx;
			r.height *= sy;
			if(GUIManager.is43Screen) {
				r.x += (Screen.width - 1280 * sx) * 0.5f;
				r.y += (Screen.height - 720 * sy) * 0.5f;
			}
		}

		return r;
	}
	
	/// <summary>
	/// With an input rect of (100,200,300,50) on a 1280x720 screen, the mask rects are left
	/// (0,0,100,720), right (400,0,880,720), top (100,0,300,200) and bottom (100,250,300,470).
	/// </summary>
	protected void InitMarskWindow()
	{
		windowLeft = new Rect (0, 0, canReciveInputRect.x, Screen.height);
		windowRight = new Rect (canReciveInputRect.x + canReciveInputRect.width, 0, Screen.width - canReciveInputRect.width - canReciveInputRect.x, Screen.height);
		windowTop = new Rect (canReciveInputRect.x, 0, canReciveInputRect.width, canReciveInputRect.y);
		windowButtom = new Rect (canReciveInputRect.x, canReciveInputRect.y + canReciveInputRect.height, canReciveInputRect.width, Screen.height - canReciveInputRect.y - canReciveInputRect.height);
	}

	/// <summary>
	/// Only advances once Start has armed a start delay. fDelay loses each frame's time, and the
	/// first frame it drops below zero marks the step started and returns Init's result. Every
	/// other frame returns ENone.
	/// </summary>
	public GuideEvent IsStart(GUIResource guiRes)
	{
		if (isStartDelay && fDelay > 0) {
			fDelay -= Time.deltaTime;
			if (fDelay < 0) {
				isStart = true;
				isStartDelay = false;
				SendStartEvent ();
				return Init (guiRes);
			}
		}
		return GuideEvent.ENone;
	}

	/// <summary>
	/// Counts down the end delay armed by Finish. It returns EFinish on exactly the frame the delay
	/// runs out, and ENone otherwise.
	/// </summary>
	public GuideEvent IsFinish()
	{
		if (isEndDelay && fDelay > 0) {
			fDelay -= Time.deltaTime;
			if (fDelay < 0) {
				isEndDelay = false;
				SendFinishEvent ();
				return GuideEvent.EFinish;
			}
		}
		return GuideEvent.ENone;
	}

	/// <summary>
	/// With a positive start delay this only arms the timer and returns ENone. Otherwise it plays
	/// the voice, reports the start and passes Init's result through, so a step whose Init calls
	/// Finish can complete on the same call.
	/// </summary>
	public GuideEvent Start(GUIResource guiRes)
	{
		if (fStartDelay > 0) {//startDelay
			fDelay = fStartDelay;
			isStartDelay = true;
			isStart = false;
			return GuideEvent.ENone;
		} else {
			isStart = true;
			Control.audioManager.PlayVoice (strSoundAsset);
			SendStartEvent ();
			return Init (guiRes);
		}
	}

	/// <summary>
	/// With an end delay this returns ENone and arms the timer, and the EFinish later comes from
	/// IsFinish. Without one, it reports the finish and returns EFinish immediately.
	/// </summary>
	protected GuideEvent Finish()
	{
		if (fEndDelay > 0) {
			fDelay = fEndDelay;
			isEndDelay = true;
		} else {
			SendFinishEvent ();
			return GuideEvent.EFinish;
		}
		return GuideEvent.ENone;
	}

	public abstract GuideEvent Init(GUIResource gui);
	public abstract GuideEvent Draw(GUIResource gui);
	public abstract GuideEvent Action(GUIResource gui);
	public abstract GuideEvent IsTouchRightArea(ref bool triger_ui_event);

	protected void SendStartEvent() {
		Dictionary<string,object> evt = new Dictionary<string,object>() { { strStepIndex, S._("开始") } };
		Statistics.OnEvent( strGuideName, evt );
	}

	protected void SendFinishEvent() {
		Dictionary<string,object> evt = new Dictionary<string,object>() { { strStepIndex, S._("完成") } };
		Statistics.OnEvent( strGuideName, evt );
	}
}
