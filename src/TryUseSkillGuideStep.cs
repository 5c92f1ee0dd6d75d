/*
 * Guide step that calls Control.playerManager.HandleTryUseSkill for each listed skill when it
 * starts, then finishes.
 */
using System;
using UnityEngine;

public class TryUseSkillGuideStep : BaseGuideStep
{
	public TryUseSkillGuideStep(string parm):base(parm)
	{
		type = MyGuideType.ETryUseSkill;
	}
	
	/// <summary>
	/// Each '#' entry is "id" or "id,index" with index -1 by default. For "12,0#15", the calls are
	/// (12,0) and (15,-1). An entry that fails to parse is skipped, and the rest still run.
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
						int iIndex = -1;
						if (datas.Length > 1)
							iIndex = int.Parse(datas[1]);
						Control.playerManager.HandleTryUseSkill(id, iIndex);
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
