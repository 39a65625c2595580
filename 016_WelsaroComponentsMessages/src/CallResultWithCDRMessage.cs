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
    public class CallResultWithCDRMessage :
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
        public float ClientDuration { get; set; }

        /// <summary>
        /// The actual length in time of the call
        /// </summary>
        public float ActualDuration { get { return this.ClientDuration; } } //IET-1081

        /// <summary>
        /// The Result reported by the Messaging Client for this call
        /// </summary>
        public CallResult Result { get; protected set; }

        /// <summary>
        /// The DateTime that the client started (Call Set UP Only)
        /// </summary>
        public DateTime ClientStartTimeUTC { get; set; }

        /// <summary>
        /// The DateTime that the client ended
        /// </summary>
        public DateTime ClientEndTimeUTC { get; set; }

        /// <summary>
        /// Null when the payload's server start is empty or cannot be parsed.
        /// </summary>
        public DateTime? ServerStartTimeUTC { get; set; }

        public DateTime? ServerEndTimeUTC { get; set; }

        /// <summary>
        /// Null when the server times are missing and no duration field is present.
        /// </summary>
        public float? ServerDuration { get; set; }

        /// <summary>
        /// The DateTime that the client's device successfully connected (completed all necessary signaling)
        /// </summary>
        public DateTime ClientConnectTimeUTC { get; set; }

        /// <summary>
        /// Creates a new instance of the CallResultWithCDRMessage with the specified parameters.
        /// </summary>
        /// <param name="header"></param>
        /// <param name="callID"></param>
        /// <param name="accessTimeout"></param>
        /// <param name="accessTime"></param>
        /// <param name="expectedDuration"></param>
        /// <param name="clientDuration"></param>
        /// <param name="result"></param>
        /// <param name="clientStartTimeUTC"></param>
        /// <param name="clientConnectTimeUTC"></param>
        /// <param name="clientEndTimeUTC"></param>
        /// <param name="serverStartTimeUTC"></param>
        /// <param name="serverEndTimeUTC"></param>
        /// <param name="serverDuration"></param>
        public CallResultWithCDRMessage(
            MessageHeader header,
            UInt32 callID, UInt32 accessTimeout,
            float accessTime,
            UInt32 expectedDuration,
            float clientDuration,  
            CallResult result,
            DateTime clientStartTimeUTC,
            DateTime clientConnectTimeUTC,
            DateTime clientEndTimeUTC,
            DateTime? serverStartTimeUTC,
            DateTime? serverEndTimeUTC,
            float? serverDuration)
            : base(header, MessageTypes.CALL_RESULT_WITH_CDR)
        {
            CallID = callID;
            AccessTimeout = accessTimeout;
            AccessTime = accessTime;
            ExpectedDuration = expectedDuration;
            ClientDuration = clientDuration;
            Result = result;
            ClientStartTimeUTC = clientStartTimeUTC;
            this.ClientConnectTimeUTC = clientConnectTimeUTC;
            ClientEndTimeUTC = clientEndTimeUTC;
            ServerStartTimeUTC = serverStartTimeUTC;
            ServerEndTimeUTC = serverEndTimeUTC;
            this.ServerDuration = serverDuration;
        }       

        /// <summary>
        /// Parses an unparsed message body to create a new instance of this message
        /// </summary>
        /// <param name="header"></param>
        /// <param name="unparsedMessage"></param>
        public CallResultWithCDRMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.CALL_RESULT_WITH_CDR)
        {
            //<call ID>, <Access Timeout>, <Call Access Time>,
            //<Call Duration>, <Actual Call Duration>, <Call Result>

            string[] split = unparsedMessage.Split(',');
            // Dates and the numeric fields parse with en-US.
            CultureInfo cul = MessageFactory.EnglishUnitedStates;

            CallID = UInt32.Parse(split[0]);
            AccessTimeout = UInt32.Parse(split[1]);
            AccessTime = float.Parse(split[2], cul);
            ExpectedDuration = UInt32.Parse(split[3]);
            ClientDuration = float.Parse(split[4], cul);
            // The old DEVICE_ERROR text maps to DEVICE_ERROR_DEPRECATED.
            if (split[5] == "DEVICE_ERROR")
            {
                Result = CallResult.DEVICE_ERROR_DEPRECATED;
            }
            else
            {
                Result = (CallResult)Enum.Parse(typeof(CallResult), split[5]);
            }
            // The client start, connect and end times are required; a bad value throws
            // FormatException.
            ClientStartTimeUTC = DateTime.Parse(split[6], cul);
            this.ClientConnectTimeUTC = DateTime.Parse(split[7], cul);
            this.ClientEndTimeUTC = DateTime.Parse(split[8], cul);
            
            // The server times are optional; a missing field or an unparseable value leaves them
            // null instead of failing the message.
            try
            {
                if (string.IsNullOrEmpty(split[9]) == false)
                {
                    this.ServerStartTimeUTC = DateTime.Parse(split[9], cul);
                }
            }
            catch
            {
                this.ServerStartTimeUTC = null;
            }

            try
            {
                if (string.IsNullOrEmpty(split[10]) == false)
                {
                    this.ServerEndTimeUTC = DateTime.Parse(split[10], cul);
                }
            }
            catch
            {
                this.ServerEndTimeUTC = null;
            }

            // An explicit duration field wins; otherwise it is derived from the server times, for
            // example end minus start of 12.5 s gives 12.5.
            if (split.Length > 11)
            {
                // A present but empty or invalid duration field throws FormatException here.
                this.ServerDuration = float.Parse(split[11], cul);
            }
            else if (this.ServerStartTimeUTC != null &&
                this.ServerEndTimeUTC != null)
            {
                this.ServerDuration = (float)(this.ServerEndTimeUTC.Value - this.ServerStartTimeUTC.Value).TotalSeconds;
            }
            else
            {
                this.ServerDuration = null;
            }
        }

        public override string GetString(bool includeHeader)
        {
            // The client times and durations are written in en-US, matching the date parsing in
            // the string constructor.
            CultureInfo cul = new CultureInfo("en-US");          

            //<01> call ID, <02> Access Timeout, <03> Call Access Time,
            //<04> Expected Call Duration, <05> Client Call Duration, <06> Call Result,
            //<07> client.start_time, <08> client.connect_time, <09> client.end_time,
            //<10> server.start_time, <11> server.end_time, <12> server duration

            return String.Format(cul,
                "{0},{1},{2},{3:F2},{4},{5:F2},{6},{7},{8},{9},{10},{11},{12}",
                base.GetString(includeHeader),
                CallID, //01
                AccessTimeout, //02
                AccessTime, //03
                ExpectedDuration, //04
                ClientDuration, //05
                Enum.GetName(Result.GetType(), Result), //06
                ClientStartTimeUTC, //07
                this.ClientConnectTimeUTC, //08
                this.ClientEndTimeUTC, //09
                this.ServerStartTimeUTC == null ? this.ServerStartTimeUTC.ToString() : this.ServerStartTimeUTC.Value.ToString(cul), //10
                this.ServerEndTimeUTC == null ? this.ServerEndTimeUTC.ToString() : this.ServerEndTimeUTC.Value.ToString(cul), //11
                this.ServerDuration.HasValue ? this.ServerDuration.Value.ToString("F2", cul) : "0"); //12
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            List<object> list = new List<object>();
            // Header values are spread into the list, not nested.
            list.AddRange(base.GetObjectList(includeHeader));
            list.Add(CallID);
            list.Add(AccessTimeout);
            list.Add(AccessTime);
            list.Add(ExpectedDuration);
            list.Add(ClientDuration);
            list.Add(Result);
            list.Add(ClientStartTimeUTC);   
            list.Add(ClientConnectTimeUTC);   
            list.Add(ClientEndTimeUTC);


            // Server values are added as strings, with an empty string for null and 0 for a
            // missing duration, unlike the typed client fields.
            list.Add(this.ServerStartTimeUTC == null ? this.ServerStartTimeUTC.ToString() : this.ServerStartTimeUTC.Value.ToString());
            list.Add(this.ServerEndTimeUTC == null ? this.ServerEndTimeUTC.ToString() : this.ServerEndTimeUTC.Value.ToString());
            list.Add(this.ServerDuration.HasValue ? this.ServerDuration.Value.ToString("F2") : "0");

            return list;
        }

        public override IMessage Clone()
        {
            return new CallResultWithCDRMessage(
                Header.Clone(),
                CallID,
                AccessTimeout,
                AccessTime,
                ExpectedDuration,
                ClientDuration,
                Result,
                ClientStartTimeUTC,
                this.ClientConnectTimeUTC,
                this.ClientEndTimeUTC,
                this.ServerStartTimeUTC,
                this.ServerEndTimeUTC,
                this.ServerDuration);
        }
    }
}
