/*
 * Pushes a unit along the attacker's current action offset, timed to that action's offset window.
 * The constructor measures how far into the window the action is, and start arms the shift. Each
 * doUpdate moves the unit in proportion to elapsed time until the window ends, then snaps to the
 * target and fires the finish callbacks.
 */
using UnityEngine;

namespace ComponentEngine
{
	public class ShoveShiftImplement : ShiftImplement
	{
		protected DomeUnitCore attacker;
		
		protected Vector3 target_pos;
		
		protected Vector3 move_distance;
		
		protected float time_line;
		
		protected float total_time;
		
		protected bool running = false;
		
		protected bool is_done = false;
		
		public ShoveShiftImplement(ShoveShift shift_data, DomeUnitCore unit, DomeUnitCore attacker)
		{
			if(!attacker || !unit)
			{
				is_done = true;
				return;
			}
			this.shift_data = shift_data;
			this.unit = unit;
			this.attacker = attacker;
			// total_time is the window length offset_e − offset_s. time_line is negative while the
			// window has not yet opened.
			total_time = attacker.Action.current_action.action.offset_e - attacker.Action.current_action.action.offset_s;
			time_line = Time.time - attacker.Action.current_action.start_time - attacker.Action.current_action.action.offset_s;
			move_distance = attacker.Transform.TransformDirection(attacker.Action.current_action.action.offset);
			// Only the unused part of the offset remains. E.g. a 0.2–0.7 window, an action started
			// 0.3 s ago and an offset of 2 forward give time_line 0.1 and a target 1.6 ahead.
			target_pos = unit.Transform.position + move_distance * (1 - Mathf.Max(time_line, 0f) / total_time);
		}
		
		public ShoveShiftImplement(ShoveShift shift_data, DomeUnitCore unit, DomeUnitCore attacker, Vector3 target_pos)
		{
			if(!attacker || !unit)
			{
				is_done = true;
				return;
			}
			this.shift_data = shift_data;
			this.unit = unit;
			this.attacker = attacker;
			// Here total_time is what is left of the window from now and time_line starts at 0, so
			// the whole gap to the given target is covered in that remainder.
			total_time = attacker.Action.current_action.action.offset_e - attacker.Action.current_action.action.offset_s - (Time.time - attacker.Action.current_action.start_time);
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
			
			// The final step is cut to the time left in the window, and the shift is marked done.
			if(time_line + delta > total_time)
			{
				delta = total_time - time_line;
				is_done = true;
			}
			else
			{
				time_line += delta;
			}
			
			// While time_line is still at or below zero, the unit waits without moving.
			if(time_line > 0 && unit.BaseGameObject && unit.BaseGameObject.activeSelf)
			{
				// The rate is the full offset over the full window, so in the example the
				// remaining 0.4 s move 1.6.
				unit.Controller.Move(move_distance / total_time * delta);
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
