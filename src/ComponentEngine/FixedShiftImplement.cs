/*
 * Moves a unit to a fixed point along a curve. A constructor resolves the target against walls and
 * ground, and start builds the curve from the unit's position at that moment. Each doUpdate then
 * moves the unit by the curve's velocity until the curve reports done, snaps it onto the target
 * and fires the finish callbacks.
 */
using UnityEngine;

namespace ComponentEngine
{
	/// <summary>
	/// 定位移动
	/// </summary>
	public class FixedShiftImplement : ShiftImplement
	{
		protected CurveHelper curve;
		
		protected Vector3 target_pos;
		
		protected bool running = false;
		
		protected bool is_done = false;
		
		/// <summary>
		/// distance.x and distance.z are turned into world space by the unit's rotation, e.g. (0,
		/// y, 3) means three units ahead; distance.y goes to the curve in start instead.
		/// </summary>
		public FixedShiftImplement(FixedShift shift_data, DomeUnitCore unit)
		{			
			this.shift_data = shift_data;
			this.unit = unit;
			target_pos= calcTargetPosition(unit.Transform.position, 
				unit.Transform.TransformDirection(new Vector3(shift_data.distance.x, 0, shift_data.distance.z))+unit.Transform.position);
		}
		
		public FixedShiftImplement(FixedShift shift_data, DomeUnitCore unit, Vector3 target_pos)
		{
			this.shift_data = shift_data;
			this.unit = unit;
			this.target_pos = calcTargetPosition(unit.Transform.position, target_pos);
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
			// The curve begins at the unit's current position, which may differ from where it
			// stood when the target was chosen.
			curve = new CurveHelper(Time.time, shift_data.time, unit.Transform.position, target_pos, ((FixedShift)shift_data).distance.y);
			running = true;
			
			
			if(unit.iRealId == DomeSceneCore.Instance.LocalPlayerId)
				DomeSceneCore.Instance.CheckCondition(EConditionType.EShiftTimeLessThan);
		}
		
		public override void stop()
		{
			running = false;
		}
		
		/// <summary>
		/// Returns false before start, and true on every call after completion, because stop clears
		/// running while is_done stays set.
		/// </summary>
		public override bool doUpdate(float delta)
		{			
			if(!running)
			{
				return is_done;
			}
			
			// With a missing or inactive game object no movement is applied, but the curve still
			// runs to completion and the callbacks still fire.
			if(unit.BaseGameObject && unit.BaseGameObject.activeSelf)
			{
				unit.Controller.Move(curve.Velocity);
			}
						
			if(curve.IsDone)
			{
				if(unit.BaseGameObject && unit.BaseGameObject.activeSelf)
				{
					// This final move covers whatever gap is left between the curve's path and
					// target_pos.
					unit.Controller.Move(target_pos - unit.Transform.position);
				}
				onFinish();
				stop();
				is_done = true;
			}
			return is_done;
		}
	}
}
