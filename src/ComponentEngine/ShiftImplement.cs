/*
 * Base for unit displacement. Subclasses hold the shift data and unit, expose a target and done
 * flag, and call onFinish on completion. calcTargetPosition clips a proposed target against static
 * geometry and drops it onto the ground.
 */
using System;


using UnityEngine;

namespace ComponentEngine
{	
	public abstract class ShiftImplement
	{
		protected BaseShift shift_data;
		
		protected DomeUnitCore unit;
		
		public virtual BaseShift shift
		{
			get
			{
				return shift_data;
			}
		}		
		
		public abstract Vector3 target
		{
			get;
		}
		
		public abstract bool isDone
		{
			get;
		}
		
		public  virtual void onFinish()
		{
			// Each listener is called only when set, and the unit's own handler runs before the
			// global one.
			if(unit.Action && unit.Action.OnShiftEnd != null){unit.Action.OnShiftEnd(unit);}
			if(FightManager.Instance.OnShiftEnd != null){FightManager.Instance.OnShiftEnd(unit);}
		}
		
		public abstract void start();
		
		public abstract void stop();
		
		public abstract bool doUpdate(float delta);
		
		protected virtual Vector3 calcTargetPosition(Vector3 start_pos, Vector3 target_pos)
		{
			// Both probe points sit at start.y + 1, so the wall check is a horizontal ray from
			// above the start position.
			Vector3 t_pos = new Vector3(target_pos.x, start_pos.y + 1, target_pos.z);
			
			Vector3 p_pos = new Vector3(start_pos.x, t_pos.y, start_pos.z);
			
			Vector3 c_dir = (t_pos - p_pos).normalized;
		
			RaycastHit hit_info;
						
			float pd = new Vector3(target_pos.x - start_pos.x, 0, target_pos.z - start_pos.z).sqrMagnitude;
			
			if(pd > 0)
			{
				pd = Mathf.Sqrt(pd);
				// The inverted dynamic mask makes the ray skip units and other dynamic layers.
				// E.g. start (0,0,0), target (4,0,0), a wall at x=3 and radius 0.5 give (2.5,1,0)
				// before the ground ray.
				if(Physics.Raycast(p_pos, c_dir, out hit_info, pd, ~Layers.LAYER_MASK_DYNAMIC))
				{
					target_pos = hit_info.point - c_dir*unit.Controller.radius;
				}
				
				// The ground ray reaches 100 units down; with no hit, the point keeps its current
				// height.
				if(Physics.Raycast(target_pos, Vector3.down, out hit_info, 100, ~Layers.LAYER_MASK_DYNAMIC))
				{
					target_pos = hit_info.point;
				}
			}
			else
			{
				// With no horizontal distance there is no wall check, only the drop to the ground.
				if(Physics.Raycast(target_pos, Vector3.down, out hit_info, 100, ~Layers.LAYER_MASK_DYNAMIC))
				{
					target_pos = hit_info.point;
				}
			}
			
			return target_pos;
		}
	}
}
