/*
 * Stores elements in a list alongside a parallel list of timestamps; Add without a time uses
 * Time.time. Queries scan backward from the newest element and stop at the first timestamp not
 * later than the cutoff, so they rely on timestamps having been added in nondecreasing order.
 * Results come back oldest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Utils
{
    internal sealed class TimedSequence<T>
    {
        private List<T> points = new List<T>();
        private List<float> timestamps = new List<float>();

        public TimedSequence()
        {
        }

        public void Add(T element)
        {
            Add(element, Time.time);
        }

        public void Add(T element, float time)
        {
            points.Add(element);
            timestamps.Add(time);
        }

        public void Clear()
        {
            points.Clear();
            timestamps.Clear();
        }

        public IList<T> FindElementsLaterThan(float time)
        {
            var result = new List<T>();

            for (var i = points.Count - 1; i >= 0; i--)
            {
                if (timestamps[i] > time) result.Add(points[i]);
                else break;
            }

            result.Reverse();

            return result;
        }
        
        /// <summary>
        /// lastTime is the timestamp of the oldest element returned, or the cutoff itself when
        /// nothing matches. Example: with timestamps 1, 2, 3 and a cutoff of 1.5, the scan stops at
        /// i = 0, returns the elements at 2 and 3, and sets lastTime to 2.
        /// </summary>
        public IList<T> FindElementsLaterThan(float time, out float lastTime)
        {
            var result = new List<T>();
            
            var i = points.Count - 1;
            for (; i >= 0; i--)
            {
                if (timestamps[i] > time) result.Add(points[i]);
                else break;
            }
            
            result.Reverse();

            if (i < points.Count - 1) lastTime = timestamps[i + 1];
            else lastTime = time;

            return result;
        }

        public IList<T> FindElementsLaterThan(float time, Predicate<T> predicate)
        {
            var result = new List<T>();

            for (var i = points.Count - 1; i >= 0; i--)
            {
                if (timestamps[i] > time)
                {
                    // The predicate only filters results; the scan ends only on the timestamp
                    // check.
                    if (predicate(points[i])) result.Add(points[i]);
                }
                else break;
            }

            result.Reverse();

            return result;
        }
    }
}
