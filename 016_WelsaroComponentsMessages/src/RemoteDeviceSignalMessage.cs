/*
 * Wraps the signal strength the remote device reports as a REMOTE_DEVICE_SIGNAL message. It is
 * built from a number or from the text GetString appends after the header, and the strength is
 * offered as a double through IMeanValueMessage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Signal strength reported by the remote device (phone).
    /// </summary>
    public class RemoteDeviceSignalMessage : Message, IMeanValueMessage
    {
        public RemoteDeviceSignalMessage(MessageHeader header, uint signalStrength)
            : base(header, MessageTypes.REMOTE_DEVICE_SIGNAL)
        {
            SignalStrength = signalStrength;
        }

        /// <summary>
        /// Expects the one value GetString writes; a missing or malformed value throws.
        /// </summary>
        public RemoteDeviceSignalMessage(MessageHeader header, string values)
            : base(header, MessageTypes.REMOTE_DEVICE_SIGNAL)
        {
            // UInt32.Parse throws on a negative or too large value, so only text that fits a uint
            // is accepted.
            SignalStrength = UInt32.Parse(values);
        }

        public uint SignalStrength { get; private set; }

        double IMeanValueMessage.Value => SignalStrength;

        public override string GetString(bool includeHeader)
        {
            return string.Format(new CultureInfo("en-US"), "{0},{1}", base.GetString(includeHeader), SignalStrength);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            // As in GetString, the strength follows the base part, and the base list stays one
            // nested element.
            return new List<object> { base.GetObjectList(includeHeader), SignalStrength };
        }

        public override IMessage Clone()
        {
            return new RemoteDeviceSignalMessage(Header.Clone(), SignalStrength);
        }
    }
}
