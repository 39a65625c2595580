/*
 * Wraps an HfpLibStatus value in an HFP_TERMINATE_CALL_STATUS message. It is parsed from a member
 * name, written back by name after the base text, listed as the raw enum, and cloned with a copied
 * header.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;


namespace Welsaro.Components.Messages.HFP
{
    public class HfpTerminateCallStatusMessage : Message
    {
        public HfpTerminateCallStatusMessage(MessageHeader header, string status)
            : base(header, MessageTypes.HFP_TERMINATE_CALL_STATUS)
        {
            // An unknown name makes Enum.Parse throw, so the message is not created. Matching is
            // case-sensitive, so "ok" does not match a member named "Ok".
            this.Status = (HfpLibStatus)Enum.Parse(typeof(HfpLibStatus), status);
        }

        public HfpTerminateCallStatusMessage(MessageHeader header, HfpLibStatus status)
            : base(header, MessageTypes.HFP_TERMINATE_CALL_STATUS)
        {
            this.Status = status;
        }

        public HfpLibStatus Status { get; private set; }

        public override string GetString(bool includeHeader)
        {
            return string.Format(new CultureInfo("en-US"), "{0},{1}", base.GetString(includeHeader), 
                Enum.GetName(typeof(HfpLibStatus), this.Status));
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
            return new HfpTerminateCallStatusMessage(this.Header.Clone(), this.Status);
        }
    }
}
