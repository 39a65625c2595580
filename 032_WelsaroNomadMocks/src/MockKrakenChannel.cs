/*
 * Another standalone IBluetoothChannel mock with the same shape as MockHydraChannel. It derives
 * from ViewModelBase, answers CanAcceptCommand and SendCommand with true, returns 0 from
 * GetWidebandRatio, and gives all playback, recording and BT lifecycle calls empty bodies. Apart
 * from the MockBluetoothModule made in the constructor, its values are defaults or whatever
 * callers assign.
 */
namespace Welsaro.Nomad.Mocks
{
    using Welsaro.Components.MVVM;
    using System;
    using System.ComponentModel;
    using Welsaro.Components.TaskFramework.Devices;
    using Welsaro.Components.Messages;

    public class MockKrakenChannel : ViewModelBase, IBluetoothChannel
    {

        /// <summary>
        /// Neither argument is kept, so AudioDevice and CaptureBuffer remain null and ChannelIndex
        /// remains 0.
        /// </summary>
        public MockKrakenChannel (IAudioDevice device, int channelIndex)
        {
            // Each channel gets its own module instance, and the module's BTChannel is left unset.
            BluetoothModule = new MockBluetoothModule ();
        }

        public void PlayDTMF(string dtmfString)
        {
        }

        public void PlaySourceFile(bool enable)
        {
        }

        public void Record(bool enable)
        {
        }

        public void Initialize()
        {
        }

        public void Stop()
        {
        }

        public int HFPVersion { get; set; }

        public int ChannelIndex { get; set; }

        public int InputLevel { get; set; }

        public int OutputLevel { get; set; }

        public bool IsMDMEnabled { get; set; }

        public bool IsEnabled { get; set; }

        public override string DisplayName { get; set; }

        public string SourceFilePath { get; set; }

        public string RecordFilePath { get; set; }

        /// <summary>
        /// The setter is private and never assigned, so this reports false, whereas
        /// MockAudioChannel reports true.
        /// </summary>
        public bool HasVariableAudioInterface { get; private set; }

        public AudioInterface HardwareAudioInterface { get; set; }

        public IAudioCaptureBuffer CaptureBuffer { get; private set; }

        public bool IsToneDetectionEnabled { get; set; }

        public ToneDetectionConfig ToneDetectionConfig { get; private set; }

        public event EventHandler<ChannelEventArgs> Overdrive;

        public event EventHandler<ChannelEventArgs> Overrun;

        public event EventHandler<ChannelEventArgs> Underrun;

        public IAudioDevice AudioDevice { get; private set; }

        /// <summary>
        /// Not derived from any device. With no assignment it holds the enum's default value.
        /// </summary>
        public AudioSampleRate SampleRate { get; private set; }

        public event EventHandler<EventArgs> HangupToneDetected;

        public void InitializeBT ()
        {
        }

        public void StopBT ()
        {
        }

        public event EventHandler<GenericEventArgs<String>> MessageFromChannel;
        public event EventHandler<GenericEventArgs<String>> MessageToChannel;

        /// <summary>
        /// Accepts any command string and reports success; no message event accompanies it.
        /// </summary>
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

        public double GetWidebandRatio()
        {
            return 0;
        }

        public int InputSampleSizeBits { get; set; }

        public int OutputSampleSizeBits { get; set; }

        public IBluetoothModule BluetoothModule { get; set; }

        public String RemoteBTAddress { get; set; }

        public String LinkKey { get; set; }
    }
}
