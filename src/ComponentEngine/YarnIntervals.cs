using System;
using System.Collections.Generic;

namespace ComponentEngine
{
	/// <summary>
	/// The entries of one timeline (a unit's affairs, or its actions) in start order. A unit holds
	/// only a few at a time, because the fabric purges old ones, so a list does an interval tree's
	/// work here.
	/// </summary>
	public class YarnIntervals
	{
		private List<KeyValuePair<Interval<uint>, YarnData>> items = new List<KeyValuePair<Interval<uint>, YarnData>>();

		public int Size
		{
			get { return items.Count; }
		}

		public void Clear()
		{
			items.Clear();
		}

		/// <summary>
		/// Purges the history: every entry that ended before the range starts.
		/// </summary>
		public void Delete(Interval<uint> range)
		{
			items.RemoveAll(it => it.Key.End < range.Start);
		}

		public void Add(Interval<uint> interval, YarnData data)
		{
			int i = items.Count;
			while (i > 0 && items[i - 1].Key.Start > interval.Start)
				i--;
			items.Insert(i, new KeyValuePair<Interval<uint>, YarnData>(interval, data));
		}

		/// <summary>
		/// The state bits of the entries covering the frame, ORed.
		/// </summary>
		public uint StateBits(uint frameno)
		{
			uint bits = 0;
			foreach (var it in items)
			{
				if (it.Key.Start <= frameno && frameno < it.Key.End)
					bits |= Bit(it.Value);
			}
			return bits;
		}

		/// <summary>
		/// Whether an open entry of a group in mask runs at the frame.
		/// </summary>
		public bool Running(uint now, uint mask)
		{
			return items.Exists(it => IsRunning(it, now, mask));
		}

		/// <summary>
		/// Whether an open entry whose meta stops actions (stun, freeze...) runs at the frame.
		/// </summary>
		public bool Stopping(uint now)
		{
			return items.Exists(it => IsRunning(it, now, uint.MaxValue) && it.Value.meta != null && it.Value.meta.bSqueezeActions);
		}

		/// <summary>
		/// Moves the open entries of the groups in mask (all for uint.MaxValue) that run at the frame
		/// into taken; PutBackClosed stores them again as history.
		/// </summary>
		public void Take(uint now, uint mask, List<KeyValuePair<Interval<uint>, YarnData>> taken)
		{
			taken.AddRange(items.FindAll(it => IsRunning(it, now, mask)));
			items.RemoveAll(it => IsRunning(it, now, mask));
		}

		public void PutBackClosed(List<KeyValuePair<Interval<uint>, YarnData>> taken, uint now)
		{
			foreach (var it in taken)
			{
				it.Value.bClosed = true;
				Add(new Interval<uint>(it.Key.Start, Math.Max(it.Key.Start, now)), it.Value);
			}
		}

		/// <summary>
		/// Cuts the open entry of obj that starts at low short at the frame; false when there is none.
		/// </summary>
		public bool Close(uint low, object obj, uint now)
		{
			int i = Find(low, obj);
			if (i < 0)
				return false;
			YarnData data = items[i].Value;
			items.RemoveAt(i);
			data.bClosed = true;
			Add(new Interval<uint>(low, Math.Max(low, now)), data);
			return true;
		}

		/// <summary>
		/// Takes the open entry of obj that starts at low off the timeline; false when there is none.
		/// </summary>
		public bool Remove(uint low, object obj)
		{
			int i = Find(low, obj);
			if (i < 0)
				return false;
			items.RemoveAt(i);
			return true;
		}

		/// <summary>
		/// The first start of an open entry inside (low, high), or high when there is none.
		/// </summary>
		public uint NextStart(uint low, uint high)
		{
			foreach (var it in items)
			{
				if (!it.Value.bClosed && it.Key.Start > low && it.Key.Start < high)
					return it.Key.Start;
			}
			return high;
		}

		private int Find(uint low, object obj)
		{
			return items.FindIndex(it => it.Key.Start == low && it.Value.userdata == obj && !it.Value.bClosed);
		}

		private static uint Bit(YarnData data)
		{
			return data.meta == null ? 0 : data.meta.iStateBit;
		}

		private static bool IsRunning(KeyValuePair<Interval<uint>, YarnData> it, uint now, uint mask)
		{
			return !it.Value.bClosed && it.Key.Start <= now && now < it.Key.End
				&& (mask == uint.MaxValue || (Bit(it.Value) & mask) != 0);
		}
	}
}
