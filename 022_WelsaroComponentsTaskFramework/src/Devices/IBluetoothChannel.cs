using System;
using Welsaro.Components.Messages;

namespace Welsaro.Components.TaskFramework.Devices
{
    public interface IBluetoothChannel : IAudioChannel
    {
        /// <summary>
        /// Input and output sizes are separate, so the two directions may use different bit depths.
        /// </summary>
        int InputSampleSizeBits { get; set; }
        int OutputSampleSizeBits { get; set; }

        /// <summary>
        /// The Bluetooth module associated with this BT channel
        /// </summary>
        IBluetoothModule BluetoothModule { get; set; }

        /// <summary>
        /// The (remote) Bluetooth address of the device this channel option is paired to.
        /// </summary>
        string RemoteBTAddress { get; set; }

        /// <summary>
        /// The unique link key for this BT channel option
        /// </summary>
        string LinkKey { get; set; }

        /// <summary>
        /// One event per direction, each carrying the raw string in GenericEventArgs.
        /// </summary>
        event EventHandler<GenericEventArgs<string>> MessageFromChannel;
        event EventHandler<GenericEventArgs<string>> MessageToChannel;

        /// <summary>
        /// Initialization for BT related specifics (in addition to standard audio init)
        /// </summary>
        void InitializeBT();

        /// <summary>
        /// Stop BT activity on the specified channel
        /// </summary>
        void StopBT();

        /// <summary>
        /// Call CanAcceptCommand first; the returned bool tells whether the send succeeded.
        /// </summary>
        bool SendCommand(string command);

        bool CanAcceptCommand();

        void UpdateBluetoothState(BluetoothDeviceState newState);
    }
}
