using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Class used to encapsulate Score data obtained from an audio evaluation
    /// </summary>
    public class CorrelationResultMessage :
        Message
    {
        /// <summary>
        /// The low mos value 
        /// </summary>
        public double Low { get; private set; }

        /// <summary>
        /// The time the low mos value is reported
        /// </summary>
        public double Time { get; private set; }

        /// <summary>
        /// The average mos value
        /// </summary>
        public double Average { get; private set; }

        /// <summary>
        /// The low mos ratio
        /// </summary>
        public double Ratio { get; private set; }

        /// <summary>
        /// Payload order is low, time, average, ratio; fields that cannot be parsed become 0.0, but
        /// fewer than four fields throws IndexOutOfRangeException.
        /// </summary>
        public CorrelationResultMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.CORRELATION_RESULT)
        {
            string[] split = unparsedMessage.Split(',');

            // TryParse uses the invariant culture, while GetString also writes in the invariant
            // culture.
            this.Low = double.TryParse(split[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double low) ? low : 0.0;
            this.Time = double.TryParse(split[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double time) ? time : 0.0;
            this.Average = double.TryParse(split[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double average) ? average : 0.0;
            this.Ratio = double.TryParse(split[3], NumberStyles.Float, CultureInfo.InvariantCulture, out double ratio) ? ratio : 0.0;
        }

        public CorrelationResultMessage(MessageHeader header, double low, double time, double average)
            : base(header, MessageTypes.CORRELATION_RESULT)
        {
            this.Low = low;
            this.Time = time;
            this.Average = average;

            // With an average of zero or less the ratio stays 0.0 instead of dividing, for example
            // low 2.0 over average 4.0 gives 0.5.
            if (this.Average > 0.0)
            {
                this.Ratio = low / average;
            }
        }        

        public override string GetString(bool includeHeader)
        {
            // Written with five decimals in the invariant culture.
            return String.Format(
                CultureInfo.InvariantCulture,
                "{0},{1:F5},{2:F5},{3:F5},{4:F5}",
                base.GetString(includeHeader), this.Low, this.Time, this.Average, this.Ratio);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            List<object> list = new List<object>();
            list.Add(base.GetObjectList(includeHeader));
            list.Add(this.Low);
            list.Add(this.Time);
            list.Add(this.Average);
            list.Add(this.Ratio);
            
            return list;
        }

        public override IMessage Clone()
        {
            // The ratio is worked out again from low and average rather than copied, so a parsed
            // ratio differs in the clone.
            return new CorrelationResultMessage(Header.Clone(), Low, Time, Average);
        }
    }
}
