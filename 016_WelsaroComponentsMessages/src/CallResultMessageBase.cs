using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Class used to encapsulate Connect time data obtained from a call test
    /// </summary>
    public abstract class CallResultMessageBase :
        Message
    {
        /// <summary>
        /// The call id of the call this result represents
        /// </summary>
        public UInt32 CallID { get; protected set; }


        /// <summary>
        /// The expected connectiontime of the call
        /// </summary>
        public UInt32 AccessTimeout { get; protected set; }

        /// <summary>
        /// The expected connection time of the call
        /// </summary>
        public float AccessTime { get; protected set; }

        /// <summary>
        /// The expected length in time of the call
        /// </summary>
        public UInt32 ExpectedDuration { get; protected set; } //IET-1081

        /// <summary>
        /// The actual length in time of the call
        /// </summary>
        public float ActualDuration { get; set; } //IET-1081

        /// <summary>
        /// The Result reported by the Messaging Client for this call
        /// </summary>
        public CallResult Result { get; protected set; }

        /// <summary>
        /// The DateTime that the client started (Call Set UP Only)
        /// </summary>
        public DateTime ClientStartTimeUTC 
        {
            get
            {
                // Derived as the header time minus call and access durations, for example a header
                // time of 12:00:30 with ActualDuration 20 and AccessTime 5 gives 12:00:05.
                return Header.DateTime.Subtract(TimeSpan.FromSeconds(this.ActualDuration + this.AccessTime));
            }
        }

        /// <summary>
        /// The DateTime that the client Ended     
        /// </summary>
        public DateTime ClientEndTimeUTC 
        {
            get
            {
                // The end time is the header time itself, so both times follow any change to the
                // header.
                return Header.DateTime;
            }
        }

        /// <summary>
        /// Creates a new instance of the CallResultMessageBase with the specified parameters.
        /// Can be called from inherited types to set the message type.
        /// </summary>
        /// <param name="header"></param>
        /// <param name="callID"></param>
        /// <param name="accessTimeout"></param>
        /// <param name="accessTime"></param>
        /// <param name="expectedDuration"></param>
        /// <param name="actualDuration"></param>
        /// <param name="result"></param>
        /// <param name="messageType"></param>
        protected CallResultMessageBase(
            MessageHeader header,
            UInt32 callID, UInt32 accessTimeout,
            float accessTime,
            UInt32 expectedDuration,
            float actualDuration,
            CallResult result,
            MessageTypes messageType)
            : base(header, messageType)
        {
            CallID = callID;
            AccessTimeout = accessTimeout;
            AccessTime = accessTime;
            ExpectedDuration = expectedDuration;
            ActualDuration = actualDuration;
            Result = result;
        }

        /// <summary>
        /// Creates a new instance of this class by parsing the unparsed message body
        /// </summary>
        /// <param name="header"></param>
        /// <param name="unparsedMessage"></param>
        /// <param name="messageType"></param>
        protected CallResultMessageBase(
            MessageHeader header,
            string unparsedMessage,
            MessageTypes messageType)
            : base(header, messageType)
        {
            //<call ID>, <Access Timeout>, <Call Access Time>,
            //<Call Duration>, <Actual Call Duration>, <Call Result>
            
            string[] split = unparsedMessage.Split(',');

            // Six fields are required; fewer throws IndexOutOfRangeException, and the floats parse
            // with the invariant culture.
            CallID = UInt32.Parse(split[0]);
            AccessTimeout = UInt32.Parse(split[1]);
            AccessTime = float.Parse(split[2], CultureInfo.InvariantCulture);
            ExpectedDuration = UInt32.Parse(split[3]);
            ActualDuration = float.Parse(split[4], CultureInfo.InvariantCulture);
            // The old DEVICE_ERROR text is mapped to DEVICE_ERROR_DEPRECATED before the normal
            // enum parse.
            if (split[5] == "DEVICE_ERROR")
            {
                Result = CallResult.DEVICE_ERROR_DEPRECATED;
            }
            else
            {
                Result = (CallResult)Enum.Parse(typeof(CallResult), split[5]);
            }
        }

        public override string GetString(bool includeHeader)
        {
            // The two durations are written with two decimals, for example 4.567 becomes 4.57, so
            // a round trip loses precision.
            return String.Format(CultureInfo.CreateSpecificCulture("en-US"),
                "{0},{1},{2},{3:F2},{4},{5:F2},{6}",
                    base.GetString(includeHeader),
                CallID,
                AccessTimeout,
                AccessTime,
                ExpectedDuration,
                ActualDuration,
                Enum.GetName(Result.GetType(), Result));
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            List<object> list = new List<object>();
            // Unlike most messages here, the header values are spread into this list, not nested.
            list.AddRange(base.GetObjectList(includeHeader));
            list.Add(CallID);
            list.Add(AccessTimeout);
            list.Add(AccessTime);
            list.Add(ExpectedDuration);
            list.Add(ActualDuration);
            list.Add(Result);
            return list;
        }
    }
}
