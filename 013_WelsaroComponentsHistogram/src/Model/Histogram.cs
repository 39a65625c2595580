/*
 * Splits a float range into consecutive equal-width bins and feeds every added value to all of
 * them. Each bin decides whether the value falls in its interval while counting it toward its own
 * total. Bins are built once in the constructor and never replaced. After each add UpdateRequired
 * is raised once, while Clear and Initialize reset every bin without raising it.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;

namespace Welsaro.Components.Histogram.Model
{
    public class Histogram
    {
        public Histogram(float min, float max, float binSize, string name)
        {
            Minimum = min;
            Maximum = max;
            BinSize = binSize;
            Name = name;

            CreateBins();
        }

        public string Name { get; private set; }
        public float Minimum { get; private set; }
        public float Maximum { get; private set; }
        public float BinSize { get; private set; }
        public List<Bin> Bins { get; private set; }

        public event EventHandler UpdateRequired;

        public void Clear()
        {
            foreach (var bin in Bins)
            {
                bin.Initialize();
            }
        }

        public void AddValue(float valueToAdd)
        {
            foreach (var bin in Bins)
            {
                bin.AddValueInRange(valueToAdd);
            }          
            OnUpdateRequired();
        }

        public void AddValues(IEnumerable<float> valuesToAdd)
        {
            // The same enumerable is iterated once per bin, so it is enumerated as many times as
            // there are bins.
            foreach (var bin in Bins)
            {
                bin.AddValuesInRange(valuesToAdd);
            }
            OnUpdateRequired();
        }

        public void Initialize()
        {
            foreach (var bin in Bins)
            {
                bin.Initialize();                
            }
        }

        [UsedImplicitly]
        public override string ToString()
        {
            return string.Format("----- {0} -----", Name);

        }      

        private void OnUpdateRequired()
        {
            // Copying to a local keeps the handler from becoming null if the last subscriber
            // leaves between the check and the call.
            EventHandler handler = UpdateRequired;
            if (handler != null)
            {
                handler.Invoke(this, EventArgs.Empty);
            }
        }

        private void CreateBins()
        {
            Bins = new List<Bin>();
            float leftVal = Minimum;
            float rightVal = Minimum + BinSize;
            // Bins continue while the left edge is at most Maximum, so the last bin can extend
            // past it. With 0, 10 and size 5 the bins are [0,5), [5,10) and [10,15), so a value
            // equal to Maximum is still counted. BinSize must be positive, otherwise leftVal never
            // passes Maximum and the loop does not end.
            while (leftVal <= Maximum)
            {           
                Bins.Add(new Bin(leftVal, rightVal));
                leftVal = rightVal;
                rightVal += BinSize;
            }
        }        
    }
}
