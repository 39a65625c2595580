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
    public class BluetoothDeviceStateMessage :
        Message
    {
        /// <summary>
        /// Returns the state of the device connected via Bluetooth
        /// </summary>
        public BluetoothDeviceState DeviceState { get; set; }

        /// <summary>
        /// Bluetooth Device State Message Constructor
        /// </summary>
        /// <param name="header"></param>
        /// <param name="deviceState"></param>
        public BluetoothDeviceStateMessage(MessageHeader header, string deviceState)
            : base(header, MessageTypes.BLUETOOTH_DEVICE_STATE)
        {
            // The plain ACTIVE_CALL text is mapped to ACTIVE_CALL_SCO; an exact, case-sensitive
            // match is needed for this branch.
            if (deviceState == "ACTIVE_CALL")
                this.DeviceState = BluetoothDeviceState.ACTIVE_CALL_SCO;
            else
                this.DeviceState = (BluetoothDeviceState)Enum.Parse(typeof(BluetoothDeviceState), deviceState, true);
        }

        public BluetoothDeviceStateMessage(MessageHeader header, BluetoothDeviceState deviceState)
            : base(header, MessageTypes.BLUETOOTH_DEVICE_STATE)
        {
            this.DeviceState = deviceState;
        }

        public override string GetString(bool includeHeader)
        {
            // The state goes out by enum name, which the string constructor accepts in any case.
            return String.Format(CultureInfo.CreateSpecificCulture("en-US"),
                "{0},{1}", base.GetString(includeHeader), this.DeviceState);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            List<object> list = new List<object>();
            // Header values form one nested element ahead of the state.
            list.Add(base.GetObjectList(includeHeader));
            list.Add(this.DeviceState);
            return list;
        }

        public override IMessage Clone()
        {
            return new BluetoothDeviceStateMessage(Header.Clone(), DeviceState);
        }
    }
}
