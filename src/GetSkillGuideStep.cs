/*
 * Guide step that grants skills as soon as it starts and then finishes.
 */
using System;
using UnityEngine;

public class GetSkillGuideStep : BaseGuideStep
{

	public GetSkillGuideStep(string parm):base(parm)
	{
		type = MyGuideType.EGetSkill;
	}

	/// <summary>
	/// Each '#' entry is "id" or "id,level" with level 1 by default. For "101,2#205",
	/// SkillGUI.HandleGetSkill receives (101,2) and then (205,1). An entry that fails to parse is
	/// skipped by the empty catch, and the remaining entries still run.
	/// </summary>
	public override GuideEvent Init (GUIResource guiRes)
	{
		if (parms != null) 
		{
			for(int i=0; i<parms.Length; i++)
			{
				try {
					string[] datas = parms[i].Split(',');
					if ( (datas != null) && (datas.Length >= 1) ) 
					{
						int id = int.Parse(datas[0]);
						int iLvl = 1;
						if (datas.Length > 1)
							iLvl = int.Parse(datas[1]);
						SkillGUI.HandleGetSkill(id, iLvl);
					}
				}
				catch(System.Exception) {
					
				}
			}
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
