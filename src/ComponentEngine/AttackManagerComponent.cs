/*
 * Keeps a table of attacking units keyed by reference id and prunes it once per scene update. Ids
 * queued in toRemoveUnits are dropped in Updated, and Deactivated empties the whole table.
 */
using System.Collections.Generic;
using UnityEngine;



namespace ComponentEngine
{
	public sealed class AttackManagerComponent : DomeComponent, DomeInterface, DomeSceneUpdateEvent
	{
		public Dictionary<int, ActionComponent> attackUnits;
		
		public List<int> toRemoveUnits;
		
		public AttackManagerComponent()
		{
			this.attackUnits = new Dictionary<int, ActionComponent>();
			this.toRemoveUnits = new List<int>();
			// The constructor registers each instance with DomeComponentMeta, so it is listed as
			// soon as it is created.
			DomeComponentMeta.RegistryObject(this);
		}
		public void RemoveUnit(int refId)
		{
			if (this.attackUnits.ContainsKey(refId))
			{
				this.attackUnits.Remove(refId);
			}
		}
		public void AddUnit(DomeUnitCore unit, int target, Skill skill)
		{
			if (unit == null)
			{
				return;
			}
		}
		public void Updated(DomeSceneCore scene)
		{
			// Queued ids are removed here rather than during other passes over attackUnits; an id
			// that is already gone is simply ignored by Remove.
			foreach (int current in this.toRemoveUnits)
			{
				this.attackUnits.Remove(current);
			}
			this.toRemoveUnits.Clear();
		}
		public override void Deactivated()
		{
			base.Deactivated();
			this.attackUnits.Clear();
		}
	}
}
