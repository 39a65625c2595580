/*
 * Holds the outcome of one work-order call and converts between it and a comma-separated record.
 * The parsing constructor reads fields by fixed position under the en-US culture. Fields 16 to 20
 * are optional, so shorter records still parse and leave the missing properties empty or at their
 * defaults. GetString writes the same fields in the same order after the base string. Clone
 * rebuilds an instance with a cloned header and the same field values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Welsaro.Components.Messages.DatumBase
{
    public class WorkOrderResultMessage : Message
    {
        /// <summary>
        /// The parameter order differs from the record order: callServerAlias and datumCallServerId
        /// come before uploadedSuccessfully here, while the record puts UploadedSuccessfully at
        /// index 15, before the alias at 16.
        /// </summary>
        public WorkOrderResultMessage(MessageHeader header, string workOrderID, string sessionID, DateTime timeStampUTC, string deviceCode, string workOrderType, CallResult resultCode, string numberToDial, string numberDialingFrom, double expectedCallDuration, double measuredCallDuration, double callSetupTime, DateTime deviceCallStartTime, DateTime deviceCallEndTime, DateTime? cdrCallStartTime, DateTime? cdrCallEndTime, string callServerAlias, string datumCallServerId, bool uploadedSuccessfully, double serviceTimeOffset, DateTime deviceCallConnectTime, int referenceDigits)
            : base(header, MessageTypes.WORK_ORDER_RESULT)
        {
            WorkOrderID = workOrderID;
            SessionID = sessionID;
            TimeStampUTC = timeStampUTC;
            DeviceCode = deviceCode;
            WorkOrderType = workOrderType;
            ResultCode = resultCode;
            NumberToDial = numberToDial;
            NumberDialingFrom = numberDialingFrom;
            ExpectedCallDuration = expectedCallDuration;
            MeasuredCallDuration = measuredCallDuration;
            CallSetupTime = callSetupTime;
            DeviceCallStartTime = deviceCallStartTime;
            DeviceCallEndTime = deviceCallEndTime;
            CDRCallStartTime = cdrCallStartTime;
            CDRCallEndTime = cdrCallEndTime;
            UploadedSuccessfully = uploadedSuccessfully;
            CallServerAlias = callServerAlias;
            DatumBaseCallServerId = datumCallServerId;
            TimeOffset = serviceTimeOffset;
            DeviceCallConnectTime = deviceCallConnectTime;
            ReferenceDigits = referenceDigits;
        }

        public WorkOrderResultMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.WORK_ORDER_RESULT)
        {
            // Empty fields are kept so that every value stays at its fixed index; an empty CDR
            // time still occupies its slot. Indices 0 to 15 must exist, so a record with fewer
            // than 16 fields throws on indexing.
            var parsedMessage = unparsedMessage.Split(',');
            // A fixed culture makes dates and decimals parse the same way on any machine and
            // matches the culture GetString formats with.
            var culture = new CultureInfo("en-US");
            WorkOrderID = parsedMessage[0];
            SessionID = parsedMessage[1];
            TimeStampUTC = DateTime.Parse(parsedMessage[2], culture);
            DeviceCode = parsedMessage[3];
            WorkOrderType = parsedMessage[4];
            //Handle legacy DEVICE_ERROR use case
            if (parsedMessage[5] == "DEVICE_ERROR")
                ResultCode = CallResult.DEVICE_ERROR_DEPRECATED;
            else
                ResultCode = (CallResult)Enum.Parse(typeof(CallResult), parsedMessage[5]);
            NumberToDial = parsedMessage[6];
            NumberDialingFrom = parsedMessage[7];
            ExpectedCallDuration = double.Parse(parsedMessage[8], culture);
            MeasuredCallDuration = double.Parse(parsedMessage[9], culture);
            CallSetupTime = double.Parse(parsedMessage[10], culture);
            DeviceCallStartTime = DateTime.Parse(parsedMessage[11], culture);
            DeviceCallEndTime = DateTime.Parse(parsedMessage[12], culture);
            // An empty CDR field leaves the nullable time null. GetString writes null back as an
            // empty field, so a missing CDR time round-trips.
            if (!string.IsNullOrEmpty(parsedMessage[13]))
                CDRCallStartTime = DateTime.Parse(parsedMessage[13], culture);
            if (!string.IsNullOrEmpty(parsedMessage[14]))
                CDRCallEndTime = DateTime.Parse(parsedMessage[14], culture);
            UploadedSuccessfully = bool.Parse(parsedMessage[15]);
            // A 16-field record leaves both CallServerAlias and DatumBaseCallServerId empty; a
            // 17-field record sets only the alias.
            if (parsedMessage.Length >= 17)
                CallServerAlias = parsedMessage[16];
            else
                CallServerAlias = string.Empty;

            if (parsedMessage.Length >= 18)
                DatumBaseCallServerId = parsedMessage[17];
            else
                DatumBaseCallServerId = string.Empty;

            // Without field 18, TimeOffset stays at 0.
            if (parsedMessage.Length >= 19)
                TimeOffset = double.Parse(parsedMessage[18], culture);

            // A missing or empty connect time leaves DateTime.MinValue, and GetString still writes
            // that value out as a date.
            if (parsedMessage.Length >= 20 && !string.IsNullOrEmpty(parsedMessage[19]))
                DeviceCallConnectTime = DateTime.Parse(parsedMessage[19], culture);

            // Without a non-empty field 20, ReferenceDigits stays 0.
            if (parsedMessage.Length >= 21 && !string.IsNullOrEmpty(parsedMessage[20]))
                ReferenceDigits = int.Parse(parsedMessage[20], culture);
        }

        public string WorkOrderID { get; set; }

        public string SessionID { get; set; }

        public DateTime TimeStampUTC { get; set; }

        public string DeviceCode { get; set; }

        public string WorkOrderType { get; set; }

        public CallResult ResultCode { get; set; }

        public double ExpectedCallDuration { get; set; }

        public double MeasuredCallDuration { get; set; }

        public double CallSetupTime { get; set; }

        public DateTime DeviceCallStartTime { get; set; }

        public DateTime DeviceCallEndTime { get; set; }

        public DateTime? CDRCallStartTime { get; set; }

        public DateTime? CDRCallEndTime { get; set; }

        public bool UploadedSuccessfully { get; set; }

        public string CallServerAlias { get; set; }

        public string DatumBaseCallServerId { get; set; }

        public string NumberToDial { get; set; }

        public string NumberDialingFrom { get; set; }

        public double TimeOffset { get; set; }

        public DateTime DeviceCallConnectTime { get; set; }

        public int ReferenceDigits { get; set; }


        /// <summary>
        /// There are twenty-two placeholders: the base string, then the 21 fields in the order the
        /// parsing constructor reads them. The three durations use F2, so 12.5 becomes "12.50".
        /// ResultCode is written by name, so DEVICE_ERROR_DEPRECATED is parsed back directly. The
        /// culture argument applies to every date and number, matching the parser.
        /// </summary>
        public override string GetString(bool includeHeader)
        {
            var culture = new CultureInfo("en-US");
            return string.Format(culture,
                "{0},{1},{2},{3},{4},{5},{6},{7},{8},{9:F2},{10:F2},{11:F2},{12},{13},{14},{15},{16},{17},{18},{19},{20},{21}",
                base.GetString(includeHeader),
                WorkOrderID,
                SessionID,
                TimeStampUTC,
                DeviceCode,
                WorkOrderType,
                Enum.GetName(ResultCode.GetType(), ResultCode),
                NumberToDial,
                NumberDialingFrom,
                ExpectedCallDuration,
                MeasuredCallDuration,
                CallSetupTime,
                DeviceCallStartTime,
                DeviceCallEndTime,
                CDRCallStartTime.HasValue ? CDRCallStartTime.Value.ToString(culture) : String.Empty,
                CDRCallEndTime.HasValue ? CDRCallEndTime.Value.ToString(culture) : String.Empty,
                UploadedSuccessfully,
                CallServerAlias,
                DatumBaseCallServerId,
                TimeOffset,
                DeviceCallConnectTime,
                ReferenceDigits
                );
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            var objectList = new List<object>();
            return objectList;
        }

        public override IMessage Clone()
        {
            // The arguments follow the constructor's parameter order, with the alias and server id
            // before UploadedSuccessfully, not the record order.
            return new WorkOrderResultMessage(Header.Clone(), WorkOrderID, SessionID, TimeStampUTC, DeviceCode, WorkOrderType, ResultCode, NumberToDial, NumberDialingFrom, ExpectedCallDuration, MeasuredCallDuration, CallSetupTime, DeviceCallStartTime, DeviceCallEndTime, CDRCallStartTime, CDRCallEndTime, CallServerAlias, DatumBaseCallServerId, UploadedSuccessfully, TimeOffset, DeviceCallConnectTime, ReferenceDigits);
        }
    }
}
