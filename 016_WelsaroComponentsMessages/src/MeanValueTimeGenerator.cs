using System;
using System.Collections.Generic;
using System.Linq;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// A message carrying one reading that MeanValueTimeGenerator can average over time.
    /// </summary>
    public interface IMeanValueMessage : IMessage
    {
        double Value { get; }
    }

    /// <summary>
    /// Time-weighted mean of readings: each reading counts for the time until the next reading,
    /// the last one until the end time given to the constructor.
    /// </summary>
    public class MeanValueTimeGenerator<T> where T : IMeanValueMessage
    {
        private readonly DateTime _endTime;
        private readonly List<T> _messages = new List<T>();

        public MeanValueTimeGenerator(DateTime endTime)
        {
            _endTime = endTime;
        }

        /// <summary>
        /// 0 until CalculateMeanValue has run, and with no readings.
        /// </summary>
        public double MeanValue { get; private set; }

        public void AddMessage(T message)
        {
            _messages.Add(message);
        }

        /// <summary>
        /// Readings are taken in header time order. When they span no time at all (one reading at
        /// the end time), the plain average is used.
        /// </summary>
        public void CalculateMeanValue()
        {
            var sorted = _messages.OrderBy(m => m.Header.DateTime).ToList();
            double weightedSum = 0;
            double totalSeconds = 0;
            for (int i = 0; i < sorted.Count; i++)
            {
                DateTime until = i + 1 < sorted.Count ? sorted[i + 1].Header.DateTime : _endTime;
                double seconds = Math.Max(0, (until - sorted[i].Header.DateTime).TotalSeconds);
                weightedSum += sorted[i].Value * seconds;
                totalSeconds += seconds;
            }

            if (totalSeconds > 0)
                MeanValue = weightedSum / totalSeconds;
            else
                MeanValue = sorted.Count > 0 ? sorted.Average(m => m.Value) : 0;
        }
    }
}
