/*
 * A DateTime list that removes a batch of times; each listed time removes one matching entry, so
 * listing a time twice removes two copies.
 */
using System;
using System.Collections.Generic;

namespace Welsaro.Components.OLSClient
{
    public class DateTimeCollection : List<DateTime>
    {
        public void RemoveTimes(List<DateTime> timesToRemove)
        {
            foreach (var time in timesToRemove)
            {
                if (this.Contains(time))
                {
                    this.Remove(time);
                }
            }
        }
    }
}
