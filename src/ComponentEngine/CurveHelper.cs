/*
 * Moves a point from start_pos to end_pos along a QuadBez curve over duration seconds, driven by
 * Time.time. Callers poll Velocity or DesirePosition until IsDone turns true.
 */
using UnityEngine;

namespace ComponentEngine
{
    public class CurveHelper
    {
        float start_time = 0;
        float duration = 0;
        QuadBez move_curve = null;
        Vector3 last_pos = Vector3.zero;

        public CurveHelper(float start_time, float duration, Vector3 start_pos, Vector3 end_pos,float high_offset)
        {
            this.start_time = start_time;
            this.duration = duration;
            // The control point lies horizontally halfway along the path, at start height plus 2 *
            // high_offset.
            Vector3 control_dir = (end_pos - start_pos) * 0.5f;
            control_dir.y = high_offset * 2;
            move_curve = new QuadBez(start_pos, end_pos, control_dir + start_pos);
            last_pos = start_pos;
        }

        /// <summary>
        /// Returns the displacement since the previous read and moves last_pos on, so it should be
        /// read once per step; a second read in the same frame returns zero. Once done it returns
        /// zero.
        /// </summary>
        public Vector3 Velocity
        {
            get
            {
                if (!IsDone)
                {
                    float normalize_time = Mathf.Clamp01((Time.time - start_time) / duration );
                    Vector3 result = move_curve.Interp(normalize_time);
                    Vector3 vel = result - last_pos;
                    last_pos = result;
                    return vel;
                }
                return Vector3.zero;

            }
        }

        /// <summary>
        /// Returns Vector3.zero, not end_pos, once the time is up, so callers must test IsDone
        /// first.
        /// </summary>
        public Vector3 DesirePosition
        {
            get
            {
                if (!IsDone)
                {
                    float normalize_time = Mathf.Clamp01((Time.time - start_time) / duration);
                    return move_curve.Interp(normalize_time);
                }
                return Vector3.zero;
            }
        }

        public bool IsDone
        {
            get
            {
                // With a duration of 0 this is true from start_time on.
                return (Time.time - start_time >= duration);
            }
        }

        public static implicit operator bool(CurveHelper exists)
        {
            return exists != null;
        }
    }
}
