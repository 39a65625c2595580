using System;
using System.Collections.Generic;
using System.Linq;

namespace Welsaro.Nomad.AutoLevelAssist.Util
{
    /// <summary>
    /// A class containing useful math algorithms used throughout auto-level assist logic.
    /// </summary>
    public static class MathUtil
    {
        /// <summary>
        /// Find the standard deviation of the given values.
        /// </summary>
        public static double StdDev(IEnumerable<float> values)
        {
            // An empty sequence gives 0 instead of NaN.
            double result = 0;

            // The sequence is enumerated several times, so a lazy source is recomputed on each
            // pass.
            if (values.Count() > 0)
            {
                //  Compute the Average      
                float avg = values.Average();

                //  Perform the Sum of (value-avg)_2_2      
                double sum = 0;
                foreach (float value in values)
                {
                    float diff = value - avg;
                    sum += Math.Pow(diff, 2);
                }

                //  Put it all together      
                double quotient = sum / values.Count();
                // Population deviation (divides by n); for 1, 2, 3 the mean is 2, the sum of
                // squares 2, and the result is sqrt(2/3), about 0.816.
                double sqrt = Math.Sqrt(quotient);
                result = sqrt;
            }

            return result;
        }
    }
}
