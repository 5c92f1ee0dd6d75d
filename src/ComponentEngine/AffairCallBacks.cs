/*
 * Connects the start, squeeze and finish of a unit's affairs and actions to the scene's fork
 * scheduler. On start, each item records its expected end frame and forks a timeout bacon to fire
 * after end - now. On squeeze or finish, any pending expected or updating fork is removed and its
 * id reset to -1 before the item's own Squeeze or Finish runs. The timeout bacons keep the unit's
 * real id rather than the unit itself, look the unit up through the scene when they fire, and ask
 * it to finish the item.
 */
using UnityEngine;
namespace ComponentEngine
{
    /// <summary>
    /// Holds the unit and scene that every callback uses: the unit supplies the real id put into
    /// the timeouts, and the scene owns the forks.
    /// </summary>
    public class DomeActionCallBack
    {
        public DomeUnitCore unitCore;
        public DomeSceneCore sceneCore;
        public DomeActionCallBack(DomeUnitCore unit, DomeSceneCore scene)
        {
            unitCore = unit;
            sceneCore = scene;
        }

        public void AffairStarted(AffairBase affair, uint now, uint begin, uint end)
        {
            // The expected frame and fork id are stored before Start runs, so Start already sees
            // them; with now 100 and end 130, the timeout is forked with a delay of 30.
            affair.iExpectedFrameno = end;
            affair.expectedForkid = sceneCore.ForkAfter(end - now, new DomeAffairTimeoutBacon(unitCore.iRealId, affair));
            affair.Start(sceneCore, now);
        }
        public void AffairSqueezed(AffairBase affair, uint now, uint begin, uint end, bool delayed)
        {
            // A positive id marks a pending fork, and resetting it to -1 after removal stops a
            // later squeeze or finish from removing it a second time.
            if (affair.expectedForkid > 0)
            {
                sceneCore.RemoveFork(affair.expectedForkid);
                affair.expectedForkid = -1;
            }
            if (affair.updatingForkid>0)
            {
                sceneCore.RemoveFork(affair.updatingForkid);
                affair.updatingForkid = -1;
            }
            // Unlike AffairFinished, this leaves the expected frame as it was set at start and
            // records only the real end.
            affair.iEndFrameno = end;
            affair.Squeeze(sceneCore, now, delayed);
        }
        public void AffairFinished(AffairBase affair, uint now, uint begin, uint end, bool delayed)
        {
            if (affair.expectedForkid > 0)
            {
                sceneCore.RemoveFork(affair.expectedForkid);
                affair.expectedForkid = -1;
            }
            if (affair.updatingForkid > 0)
            {
                sceneCore.RemoveFork(affair.updatingForkid);
                affair.updatingForkid = -1;
            }
            // Only a delayed finish overwrites the expected frame with the real end, so after it
            // both frames hold the same value.
            if (delayed)
            {
                affair.iExpectedFrameno = end;
            }
            affair.iEndFrameno = end;
            affair.Finish(sceneCore, now, delayed);
        }

        public void ActionStarted(ActionBase action, uint now, uint begin, uint end)
        {
            action.iExpectedFrameno = end;
            action.expectedForkid = sceneCore.ForkAfter(end - now, new DomeActionTimeoutBacon(unitCore.iRealId, action));
            action.Start(sceneCore, now);
        }

        public void ActionSqueezed(ActionBase action, uint now, uint begin, uint end, bool delayed)
        {
            if (action.expectedForkid > 0)
            {
                sceneCore.RemoveFork(action.expectedForkid);
                action.expectedForkid = -1;
            }
            if (action.updatingForkid > 0)
            {
                sceneCore.RemoveFork(action.updatingForkid);
                action.updatingForkid = -1;
            }
            action.iEndFrameno = end;
            action.Squeeze(sceneCore, now, delayed);
        }

        public void ActionFinished(ActionBase action, uint now, uint begin, uint end, bool delayed)
        {
            if (action.expectedForkid > 0)
             {
                 sceneCore.RemoveFork(action.expectedForkid);
                 action.expectedForkid = -1;
             }
             if (action.updatingForkid > 0)
             {
                 sceneCore.RemoveFork(action.updatingForkid);
                 action.updatingForkid = -1;
             }
             if (delayed)
             {
                 action.iExpectedFrameno = end;
             }
             action.iEndFrameno = end;
             action.Finish(sceneCore, now, delayed);
        }

    }

    public class DomeAffairTimeoutBacon : DomeTinyBacon
    {
        public int iRefId;
        public AffairBase affair;
        public DomeAffairTimeoutBacon(int refid, AffairBase _action)
        {
            iRefId = refid;
            affair = _action;
        }
        /// <summary>
        /// Runs when the fork set up in AffairStarted comes due; if no unit with that real id is
        /// found in the scene any more, the timeout does nothing.
        /// </summary>
        public override void Baked(DomeSceneCore scene, int depth)
        {
            var player = scene.GetUnitByRefid(iRefId);
            if (player != null)
                player.FinishAffair(this.affair);
        }
    }

    public class DomeActionTimeoutBacon : DomeTinyBacon
    {
        public int iRefId;
        public ActionBase action;
        public DomeActionTimeoutBacon(int refid,ActionBase _action)
        {
            iRefId = refid;
            action = _action;
        }
        public override void Baked(DomeSceneCore scene, int depth)
        {
            var player = scene.GetUnitByRefid(iRefId);
            if (player != null)
                player.FinishAction(this.action);
        }
    }

}
