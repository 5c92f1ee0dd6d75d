/*
 * Pulls a unit in a straight line over the shift's time. The constructor fixes the target and
 * total offset, and start arms the shift. Each doUpdate moves a time-proportional slice of the
 * offset until the time is used up, then snaps to the target and fires the finish callbacks.
 */
using UnityEngine;

namespace ComponentEngine
{
	public class GrabShiftImplement : ShiftImplement
	{
		protected DomeUnitCore attacker;
		
		protected Vector3 target_pos;
		
		protected Vector3 move_distance;
		
		protected float time_line;
		
		protected bool running = false;
		
		protected bool is_done = false;
		
		public GrabShiftImplement(GrabShift shift_data, DomeUnitCore unit, DomeUnitCore attacker)
		{
			// Unity's bool check treats missing or destroyed units as false; the shift is then
			// marked done immediately and no other fields are set.
			if(!attacker || !unit)
			{
				is_done = true;
				return;
			}
			this.shift_data = shift_data;
			this.unit = unit;
			this.attacker = attacker;
			// The target lies on the attacker-to-unit line at the sum of both radii from the
			// attacker. For example, attacker at origin, unit at (5,0,0), radii 0.5 and 0.5 give
			// (1,0,0) and an offset of (-4,0,0).
			target_pos = attacker.Transform.position + (unit.Transform.position - attacker.Transform.position).normalized *((attacker.Controller.radius)+(unit.Controller.radius));
			move_distance = target_pos - unit.Transform.position;
		}
		
		/// <summary>
		/// The given point is used as is, without the wall and ground checks of calcTargetPosition.
		/// </summary>
		public GrabShiftImplement(GrabShift shift_data, DomeUnitCore unit, Vector3 target_pos)
		{
			this.shift_data = shift_data;
			this.unit = unit;
			this.target_pos = target_pos;
			move_distance = target_pos - unit.Transform.position;
		}
		
		public override Vector3 target
		{
			get
			{
				return target_pos;
			}
		}
		
		public override bool isDone
		{
			get
			{
				return is_done;
			}
		}
				
		/// <summary>
		/// Start this instance.
		/// </summary>
		public override void start()
		{
			running = true;
			if(unit.iRealId == DomeSceneCore.Instance.LocalPlayerId)
				DomeSceneCore.Instance.CheckCondition(EConditionType.EShiftTimeLessThan);
		}
		
		public override void stop()
		{
			running = false;
		}
		
		public override bool doUpdate(float delta)
		{
			if(!running)
			{
				return is_done;
			}
			
			// The last step is cut to the remaining time. E.g. time 0.5, time_line 0.45 and delta
			// 0.1 move only 0.05 seconds' worth and mark the shift done.
			if(time_line + delta > shift_data.time)
			{
				delta = shift_data.time - time_line;
				is_done = true;
			}
			else
			{
				time_line += delta;
			}
			
			if(unit.BaseGameObject && unit.BaseGameObject.activeSelf)
			{
				// The offset is spread evenly over shift_data.time, so the steps sum to
				// move_distance.
				unit.Controller.Move(move_distance / shift_data.time * delta);
			}
			
			if(is_done)
			{
				if(unit.BaseGameObject && unit.BaseGameObject.activeSelf)
				{
					unit.Controller.Move(target_pos - unit.Transform.position);
				}
				onFinish();
				stop();
			}
			return is_done;
		}
	}
}
