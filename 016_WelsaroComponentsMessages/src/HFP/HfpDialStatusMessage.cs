using System;
using System.Collections.Generic;
using System.Text;

namespace Welsaro.Components.Messages.HFP
{
    using System.Globalization;

    /// <summary>
    /// Contains the status of the Dial API call made by the HFP client.
    /// </summary>
    public class HfpDialStatusMessage : Message
    {
        /// <summary>
        /// Initializes a new instance of the HfpDialStatusMessage class.
        /// </summary>
        /// <param name="header">Message header.</param>
        /// <param name="status">Status of the Dial API call.</param>
        public HfpDialStatusMessage(MessageHeader header, string status)
            : base(header, MessageTypes.HFP_DIAL_STATUS)
        {
            // Enum.Parse is case-sensitive here and throws on an unknown name, so the text must
            // come from GetString or use matching names.
            this.Status = (HfpLibStatus)Enum.Parse(typeof(HfpLibStatus), status);
        }

        /// <summary>
        /// Initializes a new instance of the HfpDialStatusMessage class.
        /// </summary>
        /// <param name="header">Message header.</param>
        /// <param name="status">Status of the Dial API call.</param>
        public HfpDialStatusMessage(MessageHeader header, HfpLibStatus status)
            : base(header, MessageTypes.HFP_DIAL_STATUS)
        {
            this.Status = status;
        }

        /// <summary>
        /// Gets the status of the Dial API call.
        /// </summary>
        public HfpLibStatus Status { get; private set; }

        /// <summary>
        /// Writes the status by name so it round-trips through the string constructor. An undefined
        /// value writes nothing.
        /// </summary>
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

        /// <summary>
        /// Status is a value type, so only the header needs cloning.
        /// </summary>
        public override IMessage Clone()
        {
            return new HfpDialStatusMessage(this.Header.Clone(), this.Status);
        }
    }
}
