/*
 * Wraps one HfpLibStatus value in an HFP_ANSWER_STATUS message. The string constructor reads an
 * enum name, GetString writes that name after the base text, GetObjectList adds the raw value, and
 * Clone rebuilds the message from a cloned header and the same status.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace Welsaro.Components.Messages.HFP
{
    using System.Globalization;

    public class HfpAnswerStatusMessage : Message
    {
        public HfpAnswerStatusMessage(MessageHeader header, string status)
            : base(header, MessageTypes.HFP_ANSWER_STATUS)
        {
            // Enum.Parse is case-sensitive and throws on a name that does not match. A numeric
            // string is accepted even when no member has that value.
            this.Status = (HfpLibStatus)Enum.Parse(typeof(HfpLibStatus), status);
        }

        public HfpAnswerStatusMessage(MessageHeader header, HfpLibStatus status)
            : base(header, MessageTypes.HFP_ANSWER_STATUS)
        {
            this.Status = status;
        }

        public HfpLibStatus Status { get; private set; }

        public override string GetString(bool includeHeader)
        {
            return string.Format(new CultureInfo("en-US"), "{0},{1}", base.GetString(includeHeader), 
                Enum.GetName(typeof(HfpLibStatus), this.Status) );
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
            return new HfpAnswerStatusMessage(this.Header.Clone(), this.Status);
        }
    }
}
