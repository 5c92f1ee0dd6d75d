/*
 * Tracks units with an active move action by iRealId and finishes those actions. Updated marks
 * units whose Position.MoveToGoal returns true. FixedUpdated also marks actions whose expected
 * frame has passed, then removes every marked unit, calls FinishAction on it and clears the list.
 * Removal and death events drop a unit without finishing its action.
 */
namespace ComponentEngine
{
    using UnityEngine;
    using System.Collections.Generic;

    public sealed class MoveManagerComponent : DomeComponent, DomeInterface, DomeSceneUnitRemovedEvent, DomeSceneUnitDiedEvent, DomeSceneUpdateEvent, DomeSceneFixedUpdateEvent, DomeUnitRemovedEvent, DomeUnitDiedEvent
    {
        public Dictionary<int, DomeUnitCore> moveUnits;
        public Dictionary<int, ActionBase> moveActions;
        
        public List<int> toRemoveUnits;
        
        public MoveManagerComponent() : base()
        {
            moveUnits = new Dictionary<int, DomeUnitCore>();
            moveActions = new Dictionary<int, ActionBase>();
            toRemoveUnits = new List<int>();
            DomeComponentMeta.RegistryObject(this);
        }

        /// <summary>
        /// change_line is not read; all three collections are emptied regardless.
        /// </summary>
        public void FreeData(bool change_line)
        {
            moveActions.Clear();

            moveUnits.Clear();

            toRemoveUnits.Clear();
        }

        public void RemoveUnit(int unit)
        {
            if (moveUnits.ContainsKey(unit))
            {
                moveUnits.Remove(unit);
            }

            if (moveActions.ContainsKey(unit))
            {
                moveActions.Remove(unit);
            }
        }
        
        public void AddUnit(DomeUnitCore unit, ActionBase move)
        {
            // Units without a Position are skipped, since Updated calls Position.MoveToGoal on
            // every stored unit.
            if (unit == null || unit.Position == null)
            {
                return;
            }

            if(!moveUnits.ContainsKey(unit.iRealId))
            {
                moveUnits.Add(unit.iRealId, unit);
            }

            // A unit holds one action at a time, and a new one replaces the old without finishing
            // it.
            if (moveActions.ContainsKey(unit.iRealId))
            {
                moveActions[unit.iRealId] = move;
            }

            else
            {
                moveActions.Add(unit.iRealId, move);
            }
        }

        public void FixedUpdated(DomeSceneCore scene)
        {
            foreach (var kv in moveActions)
            {
                if ((long)kv.Value.iExpectedFrameno <= scene.iCurrSelfFrameNumber && !toRemoveUnits.Contains(kv.Key))
                {
                    toRemoveUnits.Add(kv.Key);
                }
            }

            DomeUnitCore actor = null;
            ActionBase action = null;
            // Skips ids that were already removed after being marked, for example by a death
            // event.
            foreach (int unit in toRemoveUnits)
            {
                if (!moveActions.ContainsKey(unit))
                {
                    continue;
                }

                actor = moveUnits[unit];

                action = moveActions[unit];

                // Entries are removed before FinishAction, so any move that AddUnit registers for
                // the same unit during that call is kept.
                RemoveUnit(unit);

                actor.FinishAction(action);
            }

            toRemoveUnits.Clear();

        }

        public void Updated(DomeSceneCore scene)
        {
            foreach (var kv in moveUnits)
            {
                if (kv.Value != null && kv.Value.Position.MoveToGoal() && !toRemoveUnits.Contains(kv.Key))
                {
                    toRemoveUnits.Add(kv.Key);
                }
            }
        }

        public override void Deactivated()
        {
            base.Deactivated();

            moveUnits.Clear();
            DomeComponentMeta.UnRegistryObject(this);
        }

        public void UnitRemoved(DomeUnitCore unit, DomeSceneCore unitManager)
        {
            RemoveUnit(unit.iRealId);
        }

        public void UnitDied(DomeUnitCore unit, DomeSceneCore unitManager)
        {
            RemoveUnit(unit.iRealId);
        }
    }
}
