/*
 * Heals a unit in ticks. start stamps the clock. Each update checks whether one interval has
 * passed; if so, it shows the amount, adds iValue to current HP and counts the tick, until
 * work_times ticks have run.
 */
using UnityEngine;


namespace ComponentEngine
{
	public sealed class CureBuffElemImplement : ElemImplement
	{
		public int iValue;
		private float fInterval;
		private float start_time;
		private int iTime;
		private int iCurrTime = 0;
		private uint iBeginFrameo;
		
		public CureBuffElemImplement(CureBuffElem cureBuffElem, DomeUnitCore unit, uint begin_frameo)
		{
			elem_data = cureBuffElem;
			this.unit = unit;
			fInterval = cureBuffElem.work_interval;
			iTime = cureBuffElem.work_times;
			iBeginFrameo = begin_frameo;
		}
		
		public override float Duration 
		{ 
			// Total length is interval times tick count, e.g. 0.5 × 4 gives 2 seconds.
			get{return fInterval*iTime;} 
		}
		
		public override int TexId 
		{
			get{return ((CureBuffElem)elem_data)._tex_id;}
		}
		
		public override void start()
		{
			start_time = Time.time;
			PlayVisualEffect();
		}
		
		public override bool update (float delta)
		{		
			if(iCurrTime >= iTime)
				return true;
			
			// start_time is reset to now after each tick. So for a non-negative interval the loop
			// body runs at most once per call, and each interval is measured from the previous
			// tick.
			while(Time.time - start_time > fInterval)//取差进行计算，效率会好些
			{				
				unit.Draw.AddPromptMsg(new CombatPromptMsg(unit, Mathf.Abs(iValue), false, false, false, false)); 
				unit.CombatPart.ChangeAttribute(EnumAttrType.iCurrHp, iValue, false);
				
				// The cast truncates the frame step, e.g. an interval of 0.55 advances the frame
				// number by 5.
				iBeginFrameo = iBeginFrameo + (uint)(fInterval*10);
				
				iCurrTime += 1;			
				start_time = Time.time;
				
				if(iCurrTime >= iTime)
					return true;
			}
			return false;
		}
	}
}
