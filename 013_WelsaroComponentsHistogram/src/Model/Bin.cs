/*
 * Tracks one half-open interval of a histogram. Every value offered is counted toward a running
 * total, and values inside [Minimum, Maximum) are also kept. After each value the kept share of
 * the total is recomputed as a percentage. A change to that percentage raises
 * PercentageOfValuesChanged, which view models listen to, and Initialize resets both the list and
 * the total.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Linq;
using Welsaro.Components.MVVM;
using Welsaro.Components.MVVM.Classes;

namespace Welsaro.Components.Histogram.Model
{
    public class Bin : ViewModelBase
    {
        private float _percentOfValuesInRange;
        /// <summary>
        /// Counts every value offered to this bin, in range or not, so the percentage is relative
        /// to all values given to the histogram.
        /// </summary>
        private float _totalCountOfAllHistogramValues;
        public event EventHandler PercentageOfValuesChanged;

        [UsedImplicitly]
        internal Bin(float min, float max)
        {
            Minimum = min;
            Maximum = max;
            ValuesInRange = new List<float>();
        }

        public float Minimum { get; private set; }
        public float Maximum { get; private set; }
        public List<float> ValuesInRange { get; private set; }

        public float PercentOfValuesInRange
        {
            get
            {
                return _percentOfValuesInRange;
            }
            private set
            {
                // Equal values return early, so the event is raised only on an actual change.
                if (_percentOfValuesInRange == value)
                {
                    return;
                }
                _percentOfValuesInRange = value;

                if (PercentageOfValuesChanged != null)
                {
                    PercentageOfValuesChanged.Invoke(this, new EventArgs());
                }
            }
        }

       
        internal void Initialize()
        {
            ValuesInRange.Clear();
            // A zero total makes CalculateStats report 0 percent.
            _totalCountOfAllHistogramValues = 0.0f;
            CalculateStats();
        }

        internal void AddValuesInRange(IEnumerable<float> values)
        {
            // Each value updates the total and percentage on its own, so the event can fire once
            // per value.
            foreach (var v in values)
            {
                AddValueInRange(v);
            }
        }

        internal void AddValueInRange(float value)
        {
            // The total grows before the range test, so out-of-range values still lower this bin's
            // share.
            _totalCountOfAllHistogramValues++;
            // The lower edge is inclusive and the upper exclusive, so a value on a shared edge
            // lands in one bin only: 5 goes to [5,10), not [0,5).
            if ((value >= Minimum) && (value < Maximum))
            {
                ValuesInRange.Add(value);
            }
            CalculateStats();
        }

        private void CalculateStats()
        {
            if (_totalCountOfAllHistogramValues <= 0.0f)
            {
                PercentOfValuesInRange = 0.0f;
                return;
            }
            // The raw fraction is written to the field without the setter. The next line then
            // scales it through the setter, which compares against the fraction and raises the
            // event. For example, 1 of 4 values stores 0.25, then 25. A fraction of 0 scales to 0
            // and raises nothing.
            _percentOfValuesInRange = (float)ValuesInRange.Count / _totalCountOfAllHistogramValues;
            PercentOfValuesInRange *= 100.0f;
        }

        [UsedImplicitly]
        public override string ToString()
        {
            return string.Format("[{0} to {1}),{2}%,Count = {3}", Minimum, Maximum, PercentOfValuesInRange, ValuesInRange.Count);
        }       
    }
}
