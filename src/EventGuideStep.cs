/*
 * Guide step that draws nothing and finishes on its first IsTouchRightArea check. The constructor
 * parses parms[0] into iEventId, and a non-integer value throws.
 */
using System;
using UnityEngine;

public class EventGuideStep : BaseGuideStep
{
	int iEventId;
	public EventGuideStep(string parm):base(parm)
	{
		type = MyGuideType.EEvent;

		if (parms == null || parms.Length < 1) {
			return;
		}

		iEventId = int.Parse (parms [0]);
	}

	public override GuideEvent Init (GUIResource guiRes)
	{
		return GuideEvent.ENone;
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
		return Finish ();
	}

	public override void InitRects ()
	{
	}
}
