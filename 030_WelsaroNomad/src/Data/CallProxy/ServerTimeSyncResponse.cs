/*
 * Holds the timestamps from one time-sync round trip to a call server through a proxy. A caller
 * sets the request, response, proxy and server times and RequestTimeSpan, then calls
 * CalculateTimeDifferences. That call derives the reference time, both clock offsets and
 * IsTimeSynced. ToString called before that prints default values for the derived fields.
 */
using System;
using System.Text;
using MethodTimer;

namespace Welsaro.Nomad.Data.CallProxy
{
    public class ServerTimeSyncResponse
    {
        /// <summary>
        /// CalculateTimeDifferences overwrites any value assigned here.
        /// </summary>
        public bool IsTimeSynced { get; set; }

        public string CallServerAlias { get; private set; }

        public DateTime RequestTimeUTC { get; set; }

        public DateTime ResponseTimeUTC { get; set; }

        public DateTime CallProxyTimeUTC { get; set; }

        public DateTime CallServerTimeUTC { get; set; }

        public DateTime AdjustedCalculationTimeUTC { get; set; }

        /// <summary>
        /// Only this span is used in the calculation. The difference between RequestTimeUTC and
        /// ResponseTimeUTC is never computed.
        /// </summary>
        public TimeSpan RequestTimeSpan { get; set; }

        public TimeSpan CallProxyTimeDifference { get; private set; }

        public TimeSpan CallServerTimeDifference { get; private set; }
        [Time]
        public ServerTimeSyncResponse(string callServerAlias)
        {
            CallServerAlias = callServerAlias;
        }
        [Time]
        public void CalculateTimeDifferences()
        {
            // The reference time is the response time minus half the request span. Example:
            // response 12:00:00.400 with a 400 ms span gives 12:00:00.200.
            AdjustedCalculationTimeUTC = ResponseTimeUTC.AddMilliseconds(-RequestTimeSpan.TotalMilliseconds / 2);
            // A positive difference means the clock is ahead of the reference time. For example,
            // proxy time 12:00:00.700 against 12:00:00.200 gives +500 ms.
            CallProxyTimeDifference = CallProxyTimeUTC.Subtract(AdjustedCalculationTimeUTC);
            CallServerTimeDifference = CallServerTimeUTC.Subtract(AdjustedCalculationTimeUTC);
            // Only the call server offset decides sync. It must be strictly under 3 seconds in
            // either direction, so 2.9 s passes and exactly 3 s fails. The proxy offset is only
            // reported.
            IsTimeSynced = Math.Abs(CallServerTimeDifference.TotalSeconds) < 3;
        }
        [Time]
        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine();
            sb.AppendFormat("Call Server Time Sync Response - {0}", CallServerAlias);
            sb.AppendLine();
            // hh is a 12-hour clock with no AM/PM marker, so 13:05 prints as 01:05.
            sb.AppendFormat("             Request Time UTC: {0:hh:mm:ss:fff}", RequestTimeUTC);
            sb.AppendLine();
            sb.AppendFormat("          Call Proxy Time UTC: {0:hh:mm:ss:fff}", CallProxyTimeUTC);
            sb.AppendLine();
            sb.AppendFormat("              Call Server UTC: {0:hh:mm:ss:fff}", CallServerTimeUTC);
            sb.AppendLine();
            sb.AppendFormat("            Response Time UTC: {0:hh:mm:ss:fff}", ResponseTimeUTC);
            sb.AppendLine();
            sb.AppendFormat("            Request Time Span: {0}", RequestTimeSpan);
            sb.AppendLine();
            sb.AppendFormat("Adjusted Calculation Time UTC: {0:hh:mm:ss:fff}", AdjustedCalculationTimeUTC);
            sb.AppendLine();
            sb.AppendFormat("         Call Proxy Time Diff: {0}", CallProxyTimeDifference);
            sb.AppendLine();
            sb.AppendFormat("        Call Server Time Diff: {0}", CallServerTimeDifference);
            sb.AppendLine();
            sb.AppendFormat("                  Time Synced: {0}", IsTimeSynced);

            return sb.ToString();
        }
    }
}
