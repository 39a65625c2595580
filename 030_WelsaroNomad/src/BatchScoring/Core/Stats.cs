/*
 * Keeps every added value in a list and computes the count, minimum, maximum and mean from that
 * list each time one is read, so AddRange merges several instances exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welsaro.Nomad.BatchScoring.Core
{
    /// <summary>
    /// Count, mean, minimum and maximum of the values added.
    /// </summary>
    public class Stats<T> where T : struct, IComparable<T>, IConvertible
    {
        private readonly List<T> _values = new List<T>();

        public int Count
        {
            get { return _values.Count; }
        }

        public T Min
        {
            // With no values Min gives default(T), 0 for numeric types, where Enumerable.Min would
            // throw.
            get { return _values.Count > 0 ? _values.Min() : default(T); }
        }

        public T Max
        {
            get { return _values.Count > 0 ? _values.Max() : default(T); }
        }

        /// <summary>
        /// 0 when no value was added.
        /// </summary>
        public double Mean
        {
            // Each value becomes a double before averaging; 2, 3 and 7 give 4.
            get { return _values.Count > 0 ? _values.Average(value => value.ToDouble(null)) : 0; }
        }

        public void AddValue(T value)
        {
            _values.Add(value);
        }

        public void AddRange(Stats<T> other)
        {
            // Copies the values other holds now; values added to other later are not included.
            _values.AddRange(other._values);
        }
    }
}
