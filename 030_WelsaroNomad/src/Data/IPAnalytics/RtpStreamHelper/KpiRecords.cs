using System;
using System.Collections.Generic;
using System.Globalization;
using Welsaro.Nomad.Data.IPAnalytics.Interfaces;

namespace Welsaro.Nomad.Data.IPAnalytics.RtpStreamHelper
{
    /// <summary>
    /// A row of rtpdump's KPI files: every column by its header name.
    /// </summary>
    public abstract class KpiRecord : ICsvRecord
    {
        protected KpiRecord()
        {
            Fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public Dictionary<string, string> Fields { get; private set; }

        public virtual void SetField(string columnName, string value)
        {
            Fields[columnName] = value;
        }
    }

    /// <summary>
    /// A row of KPIxPacket.&lt;stream&gt;.csv: one RTP packet.
    /// </summary>
    public class RtpKpiPacket : KpiRecord
    {
    }

    /// <summary>
    /// A row of KPIxSecond.&lt;stream&gt;.csv: one second of the stream, stamped by its
    /// "Datetime" column.
    /// </summary>
    public class RtpSecondRollup : KpiRecord
    {
        public DateTime? Datetime { get; set; }

        public override void SetField(string columnName, string value)
        {
            base.SetField(columnName, value);
            DateTime datetime;
            if (string.Equals(columnName, "Datetime", StringComparison.OrdinalIgnoreCase)
                && DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out datetime))
            {
                Datetime = datetime;
            }
        }
    }

    /// <summary>
    /// A row of KPIxStream.&lt;stream&gt;.csv: the whole stream.
    /// </summary>
    public class RtpStreamRollup : KpiRecord
    {
    }
}
