/*
 * Fires an event unit's Trigger when any watched unit comes within a horizontal radius of it while
 * the event is active. Init reads a "camp|type|subtype" filter and adds matching scene units; unit
 * add, remove and death events keep the watched set current. Activated must run before
 * FixedUpdated, because it stores the owner as an EventCore.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ComponentEngine
{
	/// <summary>
	/// 事件出发组件.
	/// </summary>
	public sealed class EventTriggerComponent : DomeComponent,
		DomeInterface,
					DomeSceneUnitAddedEvent,
					DomeSceneUnitRemovedEvent,
					DomeSceneUnitDiedEvent,
					DomeSceneFixedUpdateEvent,
					DomeUnitAddedEvent,
					DomeUnitRemovedEvent,
					DomeUnitDiedEvent
	{
		private EventCore unitCore;
		
		//触发单位
		private Dictionary<DomeUnitCore, GameObject> Trigger = new Dictionary<DomeUnitCore, GameObject>();
		private EUnitType triggerType;
		private byte triggerCamp;
		private float triggerRadius = 0.0f;
		/// <summary>
		/// -1 means any subtype.
		/// </summary>
		private int triggerSType = -1;
		
		public EventTriggerComponent()
		{
		}
		
		//初始化
		public void Init(string parm, float radius)
		{
			triggerRadius = radius;

			// An empty string or "-1" skips the filter and the initial scan, so the fields keep
			// their defaults; int.Parse and byte.Parse throw on text that is not numeric.
			if (parm == string.Empty || parm == "-1") return;

			string[] strs = parm.Split('|');
			if (strs == null || strs.Length < 1) return;

			triggerCamp = byte.Parse(strs[0]);

			if (strs.Length > 1)
				triggerType = (EUnitType)int.Parse(strs[1]);

			if (strs.Length > 2)
				triggerSType = int.Parse(strs[2]);

			Dictionary<int, DomeComponentManager>.ValueCollection values = DomeSceneCore.Instance.GetAllUnits();
			if (values == null || values.Count < 1) return;
			
			foreach (DomeComponentManager it in values)
			{
				// The event never watches itself.
				if (it == Entity)
					continue;
				
				if (!(it is DomeUnitCore))
					continue;
				
				AddUnit((DomeUnitCore)it);
			}
		}

		//组件刚被激活
		public override void Activated()
		{
			unitCore = (EventCore)Entity;
			DomeComponentMeta.RegistryObject(this);
		}

		public override void Deactivated()
		{
			DomeComponentMeta.UnRegistryObject(this);
		}

		//添加一个单位
		private void AddUnit(DomeUnitCore unit)
		{
			if (unit.bCamp != triggerCamp)
				return;

			if (triggerType != EUnitType.ENone && unit.uType != triggerType)
				return;

			if (triggerSType != -1 && unit.iSmallType != triggerSType)
				return;

			// Adding a unit again refreshes its stored GameObject.
			if (!Trigger.ContainsKey(unit))
			{
				Trigger.Add(unit, unit.BaseGameObject);
			}
			else
			{
				Trigger[unit] = unit.BaseGameObject;
			}
		}

		//移除一个单位
		private void RemoveUnit(DomeUnitCore unit)
		{
			if (Trigger.ContainsKey(unit))
			{
				Trigger.Remove(unit);
			}
		}
		
		/// <summary>
		/// Call when unit removed.
		/// </summary>
		/// <param name='unit'>
		/// Unit.
		/// </param>
		public void UnitRemoved(DomeUnitCore unit, DomeSceneCore unitManager)
		{
			if (unit == null) return;
			RemoveUnit(unit);
		}
		
		/// <summary>
		/// Call when unit added.
		/// </summary>
		/// <param name='unit'>
		/// Unit.
		/// </param>
		public void UnitAdded(DomeUnitCore unit, DomeSceneCore unitManager)
		{
			AddUnit(unit);
		}
		
		/// <summary>
		/// Call when a unit died.
		/// </summary>
		/// <param name='unit'>
		/// Unit.
		/// </param>
		public void UnitDied(DomeUnitCore unit, DomeSceneCore unitManager)
		{
			if (unit == null) return;
			RemoveUnit(unit);
		}

		public void FixedUpdated(DomeSceneCore scene)
		{
			if (unitCore.Transform == null || unitCore.iState != EEventStatus.EActive)
				return;
			
			Vector3 beginPos = unitCore.Transform.position;
			Vector3 dis;

			foreach (KeyValuePair<DomeUnitCore, GameObject> pair in Trigger)
			{
				if (pair.Value == null)
					continue;

				// Height is ignored and squared lengths are compared: a radius of 2 accepts
				// squared distances up to 4. The loop stops at the first hit, so Trigger runs at
				// most once per fixed update.
				dis = beginPos - pair.Value.transform.position;
				dis.y = 0;
				if (dis.sqrMagnitude <= triggerRadius * triggerRadius)
				{
					unitCore.Trigger();
					break;
				}
			}
		}
	}
}
