/*
 * Runs a timed buff on a unit. start stamps the clock and plays the visual effect, and update
 * reports completion once the data's time has passed.
 */
using UnityEngine;

namespace ComponentEngine
{
	public sealed class BuffElemImplement : ElemImplement
	{
		public int iValue;
		private float time; 
		private float start_time;
		private uint iBeginFrameo;
		
		public BuffElemImplement(BuffElem hurtBuffElem, DomeUnitCore unit, uint begin_frameo)
		{
			elem_data = hurtBuffElem;
			this.unit = unit;
			iBeginFrameo = begin_frameo;
			this.time = hurtBuffElem.time;
		}
		
		public override float Duration 
		{ 
			get{return time;} 
		}
		
		public override int TexId 
		{
			get{return ((BuffElem)elem_data)._tex_id;}
		}
				
		public override void start()
		{
			start_time = Time.time;
			PlayVisualEffect();
		}
		
		public override bool update (float delta)
		{	
			// Elapsed time comes from Time.time, not from delta. With time 5 started at 10.0, a
			// call at exactly 15.0 still returns false.
			if(Time.time - start_time > time)
				return true;
			return false;
		}
	}
}
