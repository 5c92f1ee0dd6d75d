/*
 * Changes a unit's move speed for a time. Active multipliers are kept per unit id in a static list
 * shared by all instances. start adds this instance's multiplier and recomputes speed from the
 * product, and finish removes it and recomputes, so overlapping slows and speed-ups stack and
 * unwind independently.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ComponentEngine
{
	public sealed class SpeedElemImplement : ElemImplement
	{
		private float start_time;
		private float time;
		private List<float> speed_elems;
		/// <summary>
		/// Keyed by iRealId and shared by every instance, so effects on the same unit id see one
		/// list.
		/// </summary>
		private static Dictionary<int, List<float>> all_speed_elems = new Dictionary<int, List<float>>();
		private float rate_value = 0.2f;
		public SpeedElemImplement(SlowDownElem elem_data, DomeUnitCore unit)
		{
			this.elem_data = elem_data;
			this.time = elem_data.time;
			this.unit = unit;
			// rate_value is per mille: 300 turns into a factor of 0.7.
			this.rate_value = 1 - elem_data.rate_value/1000f;
		}
		
		
		public SpeedElemImplement(SpeedUpElem elem_data, DomeUnitCore unit)
		{
			this.elem_data = elem_data;
			this.time = elem_data.time;
			this.unit = unit;
			// 200 turns into a factor of 1.2.
			this.rate_value = 1+elem_data.rate_value/1000f;
		}
		
		public override float Duration 
		{ 
			get{return time;} 
		}
		
		public override int TexId 
		{
			get{return elem_data._tex_id;}
		}
		
		public override void start()
		{
			if(!all_speed_elems.ContainsKey(unit.iRealId))
			{
				speed_elems = new List<float>();
				all_speed_elems.Add(unit.iRealId, speed_elems);
			}
			else
			{
				speed_elems = all_speed_elems[unit.iRealId];
			}
			
			speed_elems.Add(rate_value);
			
			float value = 1;
			for(int i = 0;i < speed_elems.Count;++i)
			{
				value *= speed_elems[i];
			}
			
			if(unit.CombatPart)
			{
				// Speed is base times the product, truncated to int and floored at 1000. E.g. base
				// 5000 with 0.7 and 1.2 gives 4200, while base 1200 with 0.5 gives 1000.
				unit.CombatPart.fMoveSpeed = Mathf.Max((int)(unit.CombatPart.fBaseMoveSpeed*value), 1000);		
			}
			
			if(unit.Position)
			{
				// The position component receives the value just written to CombatPart.
				unit.Position.SetMoveSpeed(unit.CombatPart.fMoveSpeed);
			}
						
			start_time = Time.time;
			PlayVisualEffect();
		}

		public override void finish()
		{
			// List.Remove drops the first equal value, so equal multipliers from different
			// instances are interchangeable. speed_elems is only set in start, which must run
			// first.
			speed_elems.Remove(rate_value);
			
			float value = 1;
			for(int i = 0;i < speed_elems.Count;++i)
			{
				value *= speed_elems[i];
			}
			
			
			if(unit.CombatPart)
			{
				unit.CombatPart.fMoveSpeed = Mathf.Max((int)(unit.CombatPart.fBaseMoveSpeed*value), 1000);
			}
			
			if(unit.Position)
			{
				unit.Position.SetMoveSpeed(unit.CombatPart.fMoveSpeed);
			}
						
			base.finish();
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
