/*
 * Damages a unit in ticks. start stamps the clock. Each update checks whether one interval has
 * passed; if so, it shows the amount, subtracts iValue from current HP and counts the tick, until
 * work_times ticks have run.
 */
using UnityEngine;


namespace ComponentEngine
{
	public sealed class HurtBuffElemImplement : ElemImplement
	{		
		public int iValue;
		private float fInterval;
		private int iTime;
		private float start_time;
		private int iCurrTime = 0;
		private uint iBeginFrameo; 
		
		public HurtBuffElemImplement(HurtBuffElem hurtBuffElem, DomeUnitCore unit, uint begin_frameo)
		{
			elem_data = hurtBuffElem;
			this.unit = unit;
			fInterval = hurtBuffElem.work_interval;
			iTime = hurtBuffElem.work_times;
			iBeginFrameo = begin_frameo;
		}
		
		public override float Duration 
		{ 
			// Total length is interval times tick count, e.g. 1.0 × 5 gives 5 seconds.
			get{return fInterval*iTime;} 
		}
		
		public override int TexId 
		{
			get{return ((HurtBuffElem)elem_data)._tex_id;}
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
			
			// start_time is reset to now after each tick. So for a non-negative interval at most
			// one tick lands per call, each measured from the previous tick.
			while(Time.time - start_time > fInterval)//取差进行计算，效率会好些
			{
				// The prompt shows Mathf.Abs(iValue) flagged as damage, while HP changes by
				// -iValue itself.
				unit.Draw.AddPromptMsg(new CombatPromptMsg(unit, Mathf.Abs(iValue), true, false, false, false));
				unit.CombatPart.ChangeAttribute(EnumAttrType.iCurrHp,-iValue, false);
				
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
