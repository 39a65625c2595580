/*
 * Wraps the remote device's roaming flag as a REMOTE_DEVICE_ROAM message, built from a bool or
 * from the text GetString appends after the header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Whether the remote device (phone) reports roaming.
    /// </summary>
    public class RemoteDeviceRoamMessage : Message
    {
        public RemoteDeviceRoamMessage(MessageHeader header, bool isRoaming)
            : base(header, MessageTypes.REMOTE_DEVICE_ROAM)
        {
            IsRoaming = isRoaming;
        }

        /// <summary>
        /// Expects the one value GetString writes; a missing or malformed value throws.
        /// </summary>
        public RemoteDeviceRoamMessage(MessageHeader header, string values)
            : base(header, MessageTypes.REMOTE_DEVICE_ROAM)
        {
            // Boolean.Parse accepts the "True" or "False" text that GetString writes, ignoring
            // case.
            IsRoaming = Boolean.Parse(values);
        }

        public bool IsRoaming { get; private set; }

        public override string GetString(bool includeHeader)
        {
            return string.Format(new CultureInfo("en-US"), "{0},{1}", base.GetString(includeHeader), IsRoaming);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            // The base list is added as one nested element rather than spread out, followed by the
            // flag.
            return new List<object> { base.GetObjectList(includeHeader), IsRoaming };
        }

        public override IMessage Clone()
        {
            // Rebuilds the message from a cloned header and the current flag.
            return new RemoteDeviceRoamMessage(Header.Clone(), IsRoaming);
        }
    }
}
