/*
 * Times a debuff on a unit. start stamps Time.time and plays the effect, and update reports
 * completion once more than the data's time has elapsed.
 */
using UnityEngine;


namespace ComponentEngine
{
	public sealed class DebuffElemImplement : ElemImplement
	{
		public int iValue;
		private float time; 
		private uint iBeginFrameo;
		private float start_time;
		
		public DebuffElemImplement(DebuffElem cureBuffElem, DomeUnitCore unit, uint begin_frameo)
		{
			elem_data = cureBuffElem;
			this.unit = unit;
			iBeginFrameo = begin_frameo;
			this.time = cureBuffElem.time;
		}
		
		public override float Duration 
		{ 
			get{return time;} 
		}
		
		public override int TexId 
		{
			get{return ((DebuffElem)elem_data)._tex_id;}
		}
				
		public override void start()
		{
			start_time = Time.time;
			PlayVisualEffect();
		}
		
		public override bool update (float delta)
		{			
			// Only wall-clock elapsed time decides the end; the delta argument plays no part.
			if(Time.time - start_time > time)
				return true;
			return false;
		}
	}
}
