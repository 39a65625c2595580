/*
 * Wraps the remote device's battery level as a REMOTE_DEVICE_BATTERY message. It is built either
 * from a number or from the text GetString appends after the header, and its level is offered as a
 * double through IMeanValueMessage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Battery level reported by the remote device (phone).
    /// </summary>
    public class RemoteDeviceBatteryMessage : Message, IMeanValueMessage
    {
        public RemoteDeviceBatteryMessage(MessageHeader header, uint batteryLevel)
            : base(header, MessageTypes.REMOTE_DEVICE_BATTERY)
        {
            // The unsigned input is stored as an int, and Clone casts it back to uint.
            BatteryLevel = (int)batteryLevel;
        }

        /// <summary>
        /// Expects the one value GetString writes; a missing or malformed value throws.
        /// </summary>
        public RemoteDeviceBatteryMessage(MessageHeader header, string values)
            : base(header, MessageTypes.REMOTE_DEVICE_BATTERY)
        {
            BatteryLevel = Int32.Parse(values);
        }

        public int BatteryLevel { get; private set; }

        double IMeanValueMessage.Value => BatteryLevel;

        public override string GetString(bool includeHeader)
        {
            // The en-US culture fixes how the number is written, e.g. level 85 appends ",85" to
            // the base string, which the string constructor parses back.
            return string.Format(new CultureInfo("en-US"), "{0},{1}", base.GetString(includeHeader), BatteryLevel);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            return new List<object> { base.GetObjectList(includeHeader), BatteryLevel };
        }

        public override IMessage Clone()
        {
            return new RemoteDeviceBatteryMessage(Header.Clone(), (uint)BatteryLevel);
        }
    }
}
