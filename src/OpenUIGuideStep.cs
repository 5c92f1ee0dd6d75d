/*
 * Guide step that opens a UI screen by id when it starts. If Control.guiManager.OpenGUIById
 * returns false, Init finishes the step at once. Otherwise the step waits for CheckUiClose to be
 * called with the same id.
 */
using System;
using UnityEngine;

public class OpenUIGuideStep : BaseGuideStep
{
	int iGUI;
	string[] uiParms;
	public OpenUIGuideStep(string parm):base(parm)
	{
		type = MyGuideType.EOpenUI;

		if (parms == null || parms.Length < 1) {
			return;
		}

		// For "3#a,b", GUI 3 is opened with the arguments {"a","b"}. Without parms[1], uiParms
		// stays null.
		iGUI = int.Parse (parms [0]);
		if (parms.Length > 1) {
			uiParms = parms[1].Split(',');
		}
	}

	public override GuideEvent Init (GUIResource guiRes)
	{
		if (Control.guiManager.OpenGUIById(iGUI, uiParms, S._("引导"))) {
			return GuideEvent.ENone;
		}
		return Finish ();
	}

	public override GuideEvent Draw (GUIResource guiRes)
	{
		return GuideEvent.ENone;
	}

	public override GuideEvent Action (GUIResource guiRes)
	{
		return GuideEvent.ENone;
	}

	public override GuideEvent IsTouchRightArea (ref bool triger_ui_event)
	{
		triger_ui_event = canTrigerUIEvent; 
		return GuideEvent.ENone;
	}

	public GuideEvent CheckUiClose(int igui)
	{
		if (iGUI == igui) {
			return Finish ();
		}
		return GuideEvent.ENone;
	}

	public override void InitRects ()
	{
	}
}
