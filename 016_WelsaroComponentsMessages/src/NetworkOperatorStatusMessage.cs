/*
 * Reports an HFP library status as a message whose whole payload is the status name. GetString
 * writes the name with Enum.GetName, and the string constructor parses it back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using Welsaro.Components.Messages.HFP;

namespace Welsaro.Components.Messages
{
    public class NetworkOperatorStatusMessage : Message
    {
        public NetworkOperatorStatusMessage(MessageHeader header, HfpLibStatus status)
            : base(header, MessageTypes.NETWORK_OPERATOR_STATUS)
        {
            Status = status;
        }

        public NetworkOperatorStatusMessage(MessageHeader header, string status)
            : base(header, MessageTypes.NETWORK_OPERATOR_STATUS)
        {
            // The whole payload must be a status name or number. There is no UNKNOWN fallback
            // here, so an unrecognized value throws ArgumentException.
            Status = (HfpLibStatus)Enum.Parse(typeof(HfpLibStatus), status);
        }

        public HfpLibStatus Status { get; private set; }

        public override string GetString(bool includeHeader)
        {
            return string.Format(new CultureInfo("en-US"), "{0},{1}",
                base.GetString(includeHeader), Enum.GetName(typeof(HfpLibStatus), Status));
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            // Holds two items: the base list as one nested element, then the status.
            return new List<object> { base.GetObjectList(includeHeader), Status };
        }

        public override IMessage Clone()
        {
            return new NetworkOperatorStatusMessage(Header.Clone(), Status);
        }
    }
}
