/*
 * Wraps one HfpConnectStatus value in an HFP_CONNECT_STATUS message, built either from a typed
 * value or from a member name. It writes the status back as that name in GetString, as the enum
 * value in GetObjectList, and copies itself in Clone with a cloned header.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace Welsaro.Components.Messages.HFP
{
    using System.Globalization;

    public class HfpConnectStatusMessage : Message
    {
        public HfpConnectStatusMessage(MessageHeader header, string status)
            : base(header, MessageTypes.HFP_CONNECT_STATUS)
        {
            this.Status = (HfpConnectStatus)Enum.Parse(typeof(HfpConnectStatus), status);
        }

        public HfpConnectStatusMessage(MessageHeader header, HfpConnectStatus status)
            : base(header, MessageTypes.HFP_CONNECT_STATUS)
        {
            this.Status = status;
        }

        public HfpConnectStatus Status { get; private set; }

        public override string GetString(bool includeHeader)
        {
            // For a value with no named member, Enum.GetName returns null, so the second field
            // comes out empty.
            return string.Format(new CultureInfo("en-US"), "{0},{1}", base.GetString(includeHeader), 
                Enum.GetName(typeof(HfpConnectStatus), this.Status));
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            return new List<object> 
            { 
                base.GetObjectList(includeHeader),
                this.Status
            };
        }

        public override IMessage Clone()
        {
            return new HfpConnectStatusMessage(this.Header.Clone(), this.Status);
        }
    }
}
