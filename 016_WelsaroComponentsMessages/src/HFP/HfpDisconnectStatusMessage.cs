/*
 * Wraps one HfpDisconnectStatus value in an HFP_DISCONNECT_STATUS message. The text form is the
 * base string followed by the status member name, and the object form is the base list followed by
 * the enum value. Clone pairs a cloned header with the same status.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Welsaro.Components.Messages.HFP
{
    using System.Globalization;

    public class HfpDisconnectStatusMessage : Message
    {
        public HfpDisconnectStatusMessage(MessageHeader header, string status)
            : base(header, MessageTypes.HFP_DISCONNECT_STATUS)
        {
            this.Status = (HfpDisconnectStatus)Enum.Parse(typeof(HfpDisconnectStatus), status);
        }

        public HfpDisconnectStatusMessage(MessageHeader header, HfpDisconnectStatus status)
            : base(header, MessageTypes.HFP_DISCONNECT_STATUS)
        {
            this.Status = status;
        }

        public HfpDisconnectStatus Status { get; private set; }

        public override string GetString(bool includeHeader)
        {
            return string.Format(new CultureInfo("en-US"), "{0},{1}", base.GetString(includeHeader),
                Enum.GetName(typeof(HfpDisconnectStatus), this.Status));
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            // The base list goes in as a single nested element rather than being spread out, so
            // the status always sits at index 1.
            return new List<object> 
            { 
                base.GetObjectList(includeHeader),
                this.Status
            };
        }

        public override IMessage Clone()
        {
            return new HfpDisconnectStatusMessage(this.Header.Clone(), this.Status);
        }
    }
}
