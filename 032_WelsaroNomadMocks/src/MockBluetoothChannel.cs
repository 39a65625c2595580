/*
 * Extends the mock audio channel with the Bluetooth channel surface. Each instance owns a fresh
 * mock Bluetooth module, accepts every command by returning true, and logs its BT start and stop
 * to debug output with its channel index.
 */
namespace Welsaro.Nomad.Mocks
{
    using System;
    using Welsaro.Components.TaskFramework.Devices;
    using Welsaro.Components.MVVM;
    using Welsaro.Components.Messages;
    using System.Diagnostics;

    internal class MockBluetoothChannel : MockAudioChannel, IBluetoothChannel
    {
        public MockBluetoothChannel (IAudioDevice device, int channelIndex)
            : base (device, channelIndex)
        {
            // The module is created without a back-reference, so its BTChannel stays null unless a
            // caller sets it.
            BluetoothModule = new MockBluetoothModule ();
        }

        public void InitializeBT ()
        {            
            // For channel 2 this writes "BlueChannel2 InitializeBT Done". Debug output appears
            // only in builds with DEBUG defined.
            Debug.WriteLine( "BlueChannel{0} InitializeBT Done", ChannelIndex );            
        }

        public void StopBT ()
        {
            Debug.WriteLine( "BlueChannel{0} StopBT Done", ChannelIndex );            
        }

        public event EventHandler<GenericEventArgs<String>> MessageFromChannel;
        public event EventHandler<GenericEventArgs<String>> MessageToChannel;

        public bool SendCommand (string command)
        {
            return true;
        }

        public bool CanAcceptCommand ()
        {
            return true;
        }

        public void UpdateBluetoothState (BluetoothDeviceState newState)
        {
        }

        public int InputSampleSizeBits { get; set; }

        public int OutputSampleSizeBits { get; set; }

        public IBluetoothModule BluetoothModule { get; set; }

        public String RemoteBTAddress { get; set; }

        public String LinkKey { get; set; }
    }
}
