/*
 * Guide step that passes the integer in parms[0] to Control.fightGUI.GuideUseSkill when it starts
 * and then finishes. With no parameters it only finishes, and a non-integer value throws out of
 * Init.
 */
using System;
using UnityEngine;

public class UseSkillGuideStep : BaseGuideStep
{
	public UseSkillGuideStep(string parm):base(parm)
	{
		type = MyGuideType.EUseSkill;
	}

	public override GuideEvent Init (GUIResource guiRes)
	{
		if (parms != null && parms.Length > 0)
		{
			Control.fightGUI.GuideUseSkill(int.Parse (parms [0]));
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
		return Finish ();
	}

	public override void InitRects ()
	{
	}
}
