/*
 * A mock audio device whose channels are Bluetooth-capable. It reports four physical channels, no
 * capabilities and a fixed name, and gives its LED and BT start and stop calls empty bodies.
 */
namespace Welsaro.Nomad.Mocks
{
    using Welsaro.Components.TaskFramework.Devices;

    public class MockBluetoothDevice : MockAudioDevice, IBluetoothHardware
    {
        public MockBluetoothDevice ()
        {
            BluetoothChannels = new IBluetoothChannel [] { new MockBluetoothChannel (this, 0), new MockBluetoothChannel (this, 1), new MockBluetoothChannel (this, 2), new MockBluetoothChannel (this, 3) };
            // The base constructor has already filled AudioChannels with plain channels. This
            // replaces them, so both arrays hold the same four objects and the inherited Stop
            // reaches the Bluetooth channels.
            AudioChannels = new IAudioChannel [] { BluetoothChannels [0], BluetoothChannels [1], BluetoothChannels [2], BluetoothChannels [3] };
        }

        public IBluetoothChannel [] BluetoothChannels { get; private set; }

        public void InitializeBT ()
        {
        }

        public void StopBT ()
        {
        }

        public PhysicalDeviceCaps Caps { get { return PhysicalDeviceCaps.None;  } }

        public string DeviceName { get { return "MockBluetoothDevice"; } }

        public void LEDEnable (int physicalIndex, bool enable)
        {
        }

        public event DeviceMessageStringDelegate MessageFromDevice;

        public event DeviceMessageStringDelegate MessageToDevice;

        public uint PhysicalChannelCount { get { return 4; } }
    }
}
