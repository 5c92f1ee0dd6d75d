/*
 * Holds two uint-to-uint dictionaries keyed by id. MarkResync returns early when the id is already
 * in resyncUnits and otherwise changes neither dictionary, and the removal and update hooks have
 * empty bodies.
 */
namespace ComponentEngine
{
    using System.Collections.Generic;

    public sealed class ResyncManagerComponent : DomeComponent, DomeInterface, DomeSceneUnitRemovedEvent, DomeSceneUpdateEvent, DomeUnitRemovedEvent
    {
        Dictionary<uint, uint> faultCounter;
        Dictionary<uint, uint> resyncUnits;

        public ResyncManagerComponent() : base()
        {
            faultCounter = new Dictionary<uint, uint>();
            resyncUnits = new Dictionary<uint, uint>();
        }

        public void MarkResync(uint refid, int frameno = 0)
        {
            if(resyncUnits.ContainsKey(refid))
            {
                return;
            }
        }

        public void UnitRemoved(DomeUnitCore unit, DomeSceneCore unitManager)
        {
        }

        public void Updated(DomeSceneCore scene)
        {
        }
    }
}
