/*
 * Applies a stun state for a fixed time. start attaches a StunAffair over a frame span derived
 * from the duration and plays the effect, while update ends the element by wall-clock time.
 */
using UnityEngine;

namespace ComponentEngine
{
	public sealed class StunElemImplement : ElemImplement
	{		
		private uint beginFrameo;
		private float start_time;
		
		private float time; 
		private int respect_group;
		private int squeeze_group;
		
		public StunElemImplement(uint begin_frameo, DomeUnitCore unit, StunElem elem)
		{
			this.unit = unit;
			beginFrameo = begin_frameo;
			elem_data = elem;
			time = elem.time;
			respect_group = elem.respect_group;
			squeeze_group = elem.squeeze_group;
		}
		
		
		public override float Duration 
		{ 
			get{return time;} 
		}
		
		public override int TexId 
		{
			get{return ((StunElem)elem_data)._tex_id;}
		}
			
		public override void start()
		{
			StunAffair affair = new StunAffair();
			affair.iBeginFrameno = beginFrameo;
			// The span is time × 10 rounded up, e.g. time 0.33 gives a little over 3.3, so the
			// affair ends 4 frames after beginFrameo.
			affair.iExpectedFrameno = beginFrameo + (uint)(Mathf.CeilToInt(time*10));
			// The respect and squeeze groups copied from the data travel with the frame span.
			unit.AttachAffair(affair, affair.iBeginFrameno, affair.iExpectedFrameno, respect_group, squeeze_group);
			start_time = Time.time;
			
			PlayVisualEffect();
		}
		
		public override bool update (float delta)
		{
			if(Time.time-start_time > time)//取差进行计算，效率会好些
			{
				return true;
			}
			return false;
		}
	}
}
