using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Represents a Window Message that is exchanged between the Test Manager
    /// and the Welsaro Client
    /// </summary>
    public class CallControlDeviceStateMessage :
        Message
    {
        /// <summary>
        /// Returns the state of the Call Control Client
        /// </summary>
        public CallControlDeviceState DeviceState { get; set; }

        /// <summary>
        /// Call Control Device State Message Constructor
        /// </summary>
        /// <param name="header"></param>
        /// <param name="deviceState"></param>
        public CallControlDeviceStateMessage(MessageHeader header, string deviceState)
            : base(header, MessageTypes.CALL_CONTROL_DEVICE_STATE)
        {
            // Parsing ignores case, so the upper- or lower-case form of a state name both work; an
            // unknown name throws ArgumentException.
            this.DeviceState = (CallControlDeviceState)Enum.Parse(typeof(CallControlDeviceState), deviceState, true);
        }

        public CallControlDeviceStateMessage(MessageHeader header, CallControlDeviceState deviceState)
            : base(header, MessageTypes.CALL_CONTROL_DEVICE_STATE)
        {
            this.DeviceState = deviceState;
        }

        public override string GetString(bool includeHeader)
        {
            // The state is written by enum name, which this class's string constructor reads back.
            return String.Format(CultureInfo.CreateSpecificCulture("en-US"),
                "{0},{1}", base.GetString(includeHeader), this.DeviceState);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            List<object> list = new List<object>();
            // The header goes in as one nested element ahead of the state.
            list.Add(base.GetObjectList(includeHeader));
            list.Add(this.DeviceState);
            return list;
        }

        public override IMessage Clone()
        {
            return new CallControlDeviceStateMessage(Header.Clone(), DeviceState);
        }
    }
}
