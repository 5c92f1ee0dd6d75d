/*
 * Generic start/end pair over any IComparable type; construction rejects a start greater than the
 * end, while equal bounds are allowed.
 */
using System;

namespace ComponentEngine
{
    public class Interval<T>
        where T : IComparable<T>
    {
        public T Start;
        public T End;

        public Interval(T start, T end)
        {
            if (start.CompareTo(end) > 0)
                throw new System.ArgumentException("the start value of the interval must be smaller than the end value. null interval are not allowed");
            Start = start;
            End = end;
        }

        /// <summary>
        /// The comparisons are strict, so intervals that only touch do not overlap: [1,3] and [3,5]
        /// give false.
        /// </summary>
        public bool OverlapsWith(Interval<T> other)
        {
            return this.Start.CompareTo(other.End) < 0
                && this.End.CompareTo(other.Start) > 0;
        }

        public override string ToString()
        {
            return String.Format("[{0}, {1}]", Start.ToString(), End.ToString());
        }
    }
}
