using System.Collections.Generic;

namespace ComponentEngine
{
	/// <summary>
	/// A unit's two timelines. An affair (stun, freeze, a hit's shock...) squeezes the running affairs
	/// of its squeeze groups and, when its meta says so, the running actions; it is refused while an
	/// affair of a group it respects runs. A new action squeezes the running ones. Squeezed entries go
	/// to the lists the Fabric reports, then come back as history ending at now.
	/// </summary>
	public class YarnFabric
	{
		public YarnIntervals affairs_ = new YarnIntervals();
		public YarnIntervals actions_ = new YarnIntervals();

		public uint GetAffairStateBits(uint frameno)
		{
			return affairs_.StateBits(frameno);
		}

		public uint GetActionStateBits(uint frameno)
		{
			return actions_.StateBits(frameno);
		}

		public bool SqueezeAffair(uint low, uint now, AffairBase affair)
		{
			return affairs_.Close(low, affair, now);
		}

		public bool SqueezeAction(uint low, uint now, ActionBase action)
		{
			return actions_.Close(low, action, now);
		}

		public bool FinishAffair(uint low, AffairBase affair)
		{
			return affairs_.Remove(low, affair);
		}

		public bool FinishAction(uint low, ActionBase action)
		{
			return actions_.Remove(low, action);
		}

		public uint AttachAffair(ref List<KeyValuePair<Interval<uint>, YarnData>> sqaffairs, ref List<KeyValuePair<Interval<uint>, YarnData>> sqactions,
			uint now_actual, Interval<uint> interval, YarnMeta meta, int respect_group, int squeeze_group, AffairBase affair)
		{
			if (affairs_.Running(now_actual, (uint)respect_group))
				return 0;
			affairs_.Take(now_actual, (uint)squeeze_group, sqaffairs);
			if (meta != null && meta.bSqueezeActions)
				actions_.Take(now_actual, uint.MaxValue, sqactions);
			affairs_.Add(interval, new YarnData(affair, meta));
			return (uint)PlaceResult.RESULT_FLAG_PLACED;
		}

		/// <summary>
		/// An action that arrives late, after a later action already began, is placed already
		/// squeezed at that begin. None is placed while an affair that stops actions runs.
		/// </summary>
		public uint AttachAction(ref List<KeyValuePair<Interval<uint>, YarnData>> sqactions, uint now_actual, Interval<uint> interval, YarnMeta meta, ActionBase action)
		{
			if (affairs_.Stopping(now_actual))
				return 0;
			uint cut = actions_.NextStart(interval.Start, interval.End);
			actions_.Take(now_actual, uint.MaxValue, sqactions);
			YarnData data = new YarnData(action, meta);
			if (cut < interval.End)
			{
				data.bClosed = true;
				actions_.Add(new Interval<uint>(interval.Start, cut), data);
				return (uint)(PlaceResult.RESULT_FLAG_PLACED | PlaceResult.RESULT_FLAG_SQUEEZED);
			}
			actions_.Add(interval, data);
			return (uint)PlaceResult.RESULT_FLAG_PLACED;
		}

		public void AttachSqueezedAffairs(List<KeyValuePair<Interval<uint>, YarnData>> sqaffairs, uint now)
		{
			affairs_.PutBackClosed(sqaffairs, now);
		}

		public void AttachSqueezedActions(List<KeyValuePair<Interval<uint>, YarnData>> sqactions, uint now)
		{
			actions_.PutBackClosed(sqactions, now);
		}
	}
}
