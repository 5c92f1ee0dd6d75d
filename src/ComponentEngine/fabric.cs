/*
 * Wraps a YarnFabric store of affairs and actions, which are placed over UInt32 intervals, and
 * reports changes to the store through six callbacks supplied at construction. AttachAffair and
 * AttachAction check the interval, purge old entries now and then, and place the item. They then
 * fire squeezed callbacks for any entries the placement displaced, hand those entries back to the
 * store, and finally fire one callback for the new item based on its placement result.
 * SqueezeAffair, SqueezeAction, FinishAffair and FinishAction forward to the store and fire their
 * callback only when it reports success. Each callback invocation is wrapped so that an exception
 * is logged with Debuger.Log instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace ComponentEngine
{
    public class Fabric
    {
        /// <summary>
        /// Backing store; every size query, state query and mutation in this class goes through it.
        /// </summary>
        public YarnFabric yanrFabric;

        public AffairStartedCallback affairStartedCallback;
        public AffairSqueezedCallback affairSqueezedCallback;
        public AffairFinishedCallback affairFinishedCallback;

        public ActionStartedCallback actionStartedCallback;
        public ActionSqueezedCallback actionSqueezedCallback;
        public ActionFinishedCallback actionFinishedCallback;

        /// <summary>
        /// Purge settings: iBacklog is how far behind now the purge point is placed, iThreshold is
        /// iBacklog plus the constructor's threshold, and iLastPurge is the most recent purge
        /// point, starting at 0.
        /// </summary>
        public uint iBacklog;
        public uint iThreshold;
        public uint iLastPurge;

        public Fabric(AffairStartedCallback _affairStarted,
            AffairSqueezedCallback _affairSqueezed,
            AffairFinishedCallback _affairFinished,
            ActionStartedCallback _actionStarted,
            ActionSqueezedCallback _actionSqueezed,
            ActionFinishedCallback _actionFinished,
            UInt32 backlog = 0,
            UInt32 threshold = 0)
        {
            this.yanrFabric = new YarnFabric();

            // Using += on the still-null delegate fields just stores each supplied callback; a
            // null argument leaves the field null, and invoking it later throws inside the try
            // blocks, where the exception is only logged.
            this.affairStartedCallback += _affairStarted;
            this.affairSqueezedCallback += _affairSqueezed;
            this.affairFinishedCallback += _affairFinished;

            this.actionStartedCallback += _actionStarted;
            this.actionSqueezedCallback += _actionSqueezed;
            this.actionFinishedCallback += _actionFinished;

            iBacklog = backlog;
            // Example: backlog 100 and threshold 50 give iThreshold 150, so the first purge
            // happens once now exceeds 150.
            iThreshold = backlog + threshold;
            iLastPurge = 0;
        }
        public void Delself()
        {
        }
        public int AffairSize
        {
            get { return yanrFabric.affairs_.Size; }
        }

        public int ActionSize
        {
            get { return yanrFabric.actions_.Size; }
        }

        /// <summary>
        /// Empties both collections of the store; iLastPurge is not reset, so purge timing
        /// continues from its last value.
        /// </summary>
        public void Clear()
        {
            yanrFabric.actions_.Clear();
            yanrFabric.affairs_.Clear();
        }

        public void DropLt(UInt32 when)
        {
        }

        public UInt32 GetAffairState(UInt32 frameno)
        {
            return yanrFabric.GetAffairStateBits(frameno);
        }

        public UInt32 GetActionState(UInt32 frameno)
        {
            return yanrFabric.GetActionStateBits(frameno);
        }

        public bool SqueezeAffair(UInt32 now, UInt32 low, AffairBase affair)
        {
            // The store receives low before now, the reverse of this method's parameter order; the
            // callback gets now as both the current and the end time.
            if (yanrFabric.SqueezeAffair(low, now, affair))
            {
                try
                {
                    affairSqueezedCallback(affair, now, low, now, false);
                }
                catch (System.Exception e)
                {
                    Debuger.Log(e.ToString());
                }
                return true;
            }
            return false;
        }

        public bool SqueezeAction(UInt32 now, UInt32 low, ActionBase action)
        {
            if (yanrFabric.SqueezeAction(low, now, action))
            {
                try
                {
                    actionSqueezedCallback(action, now, low, now, false);
                }
                catch (System.Exception e)
                {
                    Debuger.Log(e.ToString());
                }
                return true;
            }
            return false;
        }

        public bool FinishAffair(UInt32 now, UInt32 low, AffairBase affair)
        {
            // Only low and the affair reach the store; now is used solely for the callback
            // arguments.
            if (yanrFabric.FinishAffair(low, affair))
            {
                try
                {
                    affairFinishedCallback(affair, now, low, now, false);
                }
                catch (System.Exception e)
                {
                    Debuger.Log(e.ToString());
                }

                return true;
            }
            return false;
        }

        public bool FinishAction(UInt32 now, UInt32 low, ActionBase action)
        {
            if (yanrFabric.FinishAction(low, action))
            {
                try
                {
                    // Passes true as the final callback argument, while FinishAffair passes false.
                    actionFinishedCallback(action, now, low, now, true);
                }
                catch (System.Exception e)
                {
                    Debuger.Log(e.ToString());
                }
                return true;
            }
            return false;
        }

        public bool AttachAffair(UInt32 now, UInt32 low, UInt32 high, YarnMeta meta, int respect_group, int squeeze_group, AffairBase affair)
        {
            UInt32 now_actual = now;
            Interval<UInt32> interval = new Interval<UInt32>(low, high);
            List<KeyValuePair<Interval<UInt32>, YarnData>> sqaffairs = new List<KeyValuePair<Interval<UInt32>, YarnData>>();
            List<KeyValuePair<Interval<UInt32>, YarnData>> sqactions = new List<KeyValuePair<Interval<UInt32>, YarnData>>();

            // The Interval constructor above already throws when low exceeds high, so the added
            // rule here is that the interval may not start after now; low equal to now is
            // accepted.
            if (interval.Start > interval.End || interval.Start > now_actual)
                throw new System.ArgumentException("the start value of the interval must be smaller than the end value. null interval are not allowed");

            // Purge runs only when a backlog is configured and now has moved more than iThreshold
            // past the last purge point. Example: backlog 100, threshold 50, iLastPurge 0 and now
            // 151 set iLastPurge to 51 and pass a zero-width range at 51 to Delete on both
            // collections; the next purge needs now above 201.
            if (iBacklog > 0 && (now_actual > iLastPurge + iThreshold))
            {
                iLastPurge = now_actual - iBacklog;
                Interval<UInt32> trunc_range = new Interval<UInt32>(iLastPurge, iLastPurge);
                yanrFabric.affairs_.Delete(trunc_range);
                yanrFabric.actions_.Delete(trunc_range);
            }

            // The store fills sqaffairs and sqactions with existing entries displaced by this
            // placement and returns a result in which 0 means the affair was not placed.
            uint oAttachRet = yanrFabric.AttachAffair(ref sqaffairs, ref sqactions, now_actual, interval, meta, respect_group, squeeze_group, affair);
            if (sqaffairs.Count > 0)
            {
                // Squeezed callbacks for displaced entries fire before AttachSqueezedAffairs hands
                // the list back to the store; each receives the new affair's low and uses now as
                // the end time.
                foreach (KeyValuePair<Interval<UInt32>, YarnData> it in sqaffairs)
                {
                    try
                    {
                        affairSqueezedCallback((AffairBase)it.Value.userdata, now, low, now, false);
                    }
                    catch (System.Exception e)
                    {
                        Debuger.Log(e.ToString());
                    }
                }
                yanrFabric.AttachSqueezedAffairs(sqaffairs, now);
            }

            if (sqactions.Count > 0)
            {
                foreach (KeyValuePair<Interval<UInt32>, YarnData> it in sqactions)
                {
                    try
                    {
                        actionSqueezedCallback((ActionBase)it.Value.userdata, now, low, now, false);
                    }
                    catch (System.Exception e)
                    {
                        Debuger.Log(e.ToString());
                    }
                }
                yanrFabric.AttachSqueezedActions(sqactions, now);
            }

            // One callback for the new affair: squeezed if the result carries
            // RESULT_FLAG_SQUEEZED, finished if its interval ended before now, otherwise started.
            // Example: low 10 and high 20 with now 25 give finished, with now 15 give started, and
            // high equal to now also gives started.
            if( oAttachRet != 0)
            {
                try
                {
                    if ((oAttachRet & (uint)PlaceResult.RESULT_FLAG_SQUEEZED) != 0)
                        affairSqueezedCallback(affair, now, low, interval.End, true);
                    else if (interval.End < now_actual)
                        affairFinishedCallback(affair, now, low, interval.End, true);
                    else
                        affairStartedCallback(affair, now, low, interval.End);
                }
                catch (System.Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            // True exactly when the store placed the affair, whether or not its callback threw.
            return (oAttachRet != 0);
        }

        /// <summary>
        /// Follows the same sequence as AttachAffair, but without group arguments and collecting
        /// only displaced actions.
        /// </summary>
        public bool AttachAction(UInt32 now, UInt32 low, UInt32 high, YarnMeta meta, ActionBase action)
        {
            UInt32 now_actual = now;
            Interval<UInt32> interval = new Interval<UInt32>(low, high);
            List<KeyValuePair<Interval<UInt32>, YarnData>> sqactions = new List<KeyValuePair<Interval<UInt32>, YarnData>>();

            if (interval.Start > interval.End || interval.Start > now_actual)
                throw new System.ArgumentException("the start value of the interval must be smaller than the end value. null interval are not allowed");

            if (iBacklog > 0 && (now_actual > iLastPurge + iThreshold))
            {
                iLastPurge = now_actual - iBacklog;
                Interval<UInt32> trunc_range = new Interval<UInt32>(iLastPurge, iLastPurge);
                yanrFabric.affairs_.Delete(trunc_range);
                yanrFabric.actions_.Delete(trunc_range);
            }

            // Only actions can be displaced here, so this method never fires affair squeezed
            // callbacks.
            uint oAttachRet = yanrFabric.AttachAction(ref sqactions, now_actual, interval, meta, action);
            if (sqactions.Count > 0)
            {
                foreach (KeyValuePair<Interval<UInt32>, YarnData> it in sqactions)
                {
                    try
                    {
                        actionSqueezedCallback((ActionBase)it.Value.userdata, now, low, now, false);
                    }
                    catch (System.Exception e)
                    {
                        Debuger.Log(e.ToString());
                    }
                }
                yanrFabric.AttachSqueezedActions(sqactions, now);
            }

            if (oAttachRet != 0)
            {
                try
                {
                    if ((oAttachRet & (uint)PlaceResult.RESULT_FLAG_SQUEEZED) != 0)
                        actionSqueezedCallback(action, now, low, interval.End, true);
                    else if (interval.End < now_actual)
                        actionFinishedCallback(action, now, low, interval.End, true);
                    else
                        actionStartedCallback(action, now, low, interval.End);
                }
                catch (System.Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            return (oAttachRet != 0);
        }
    }
}
