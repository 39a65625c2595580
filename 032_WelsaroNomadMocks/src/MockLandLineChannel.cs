/*
 * A fake land-line channel that accepts every call of the channel interface without doing any
 * audio or line work. The constructor creates a MockLandLineModule and exposes it through
 * LandLineModule. Most members are plain properties that hold whatever a caller assigns. Commands
 * report success, the wideband ratio reads zero, and playback, recording, initialization and
 * state-change calls return without effect.
 */
using System;
using Welsaro.Components.MVVM;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.Messages;

namespace Welsaro.Nomad.Mocks
{
    /// <summary>
    /// Derives from ViewModelBase, which is why DisplayName below is declared as an override of a
    /// base member.
    /// </summary>
    public class MockLandLineChannel : ViewModelBase, ILandLineChannel
    {
        public MockLandLineChannel(IAudioDevice device, int channelIndex)
        {
            // Each channel gets its own module instance, so the four channels built by
            // MockLandLineDevice hold four separate modules.
            LandLineModule = new MockLandLineModule();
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
        /// <summary>
        /// Returns zero whatever the channel state or the sample rate in use.
        /// </summary>
        public double GetWidebandRatio()
        {
            return 0;
        }

        public int HFPVersion { get; set; }

        
        public int ChannelIndex { get; set; }

        
        public int InputLevel { get; set; }

        public int OutputLevel { get; set; }

        public bool IsMDMEnabled { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// Settable override; it holds whatever a caller assigns and starts null.
        /// </summary>
        public override string DisplayName { get; set; }

        public string SourceFilePath { get; set; }

        public string RecordFilePath { get; set; }

        public bool HasVariableAudioInterface { get; private set; }

        public AudioInterface HardwareAudioInterface { get; set; }

        public IAudioCaptureBuffer CaptureBuffer { get; private set; }

        public bool IsToneDetectionEnabled { get; set; }

        public ToneDetectionConfig ToneDetectionConfig { get; private set; }

        public IAudioDevice AudioDevice { get; private set; }

        public AudioSampleRate SampleRate { get; private set; }

        public event EventHandler<ChannelEventArgs> Overdrive;
        public event EventHandler<ChannelEventArgs> Overrun;
        public event EventHandler<ChannelEventArgs> Underrun;
        public event EventHandler<EventArgs> HangupToneDetected;

        public void InitializeBT()
        {

        }
        public void StopBT()
        {

        }
        /// <summary>
        /// Returns true for any command, null or empty included, and sends nothing, so callers
        /// always see success.
        /// </summary>
        public bool SendCommand(string command)
        {
            return true;

        }
        /// <summary>
        /// Always true, so a caller that waits for the channel to become ready never has to wait.
        /// </summary>
        public bool CanAcceptCommand()
        {
            return true;
        }
        public void UpdateBluetoothState(BluetoothDeviceState newState)
        {

        }
        public void InitializeLLChannel()
        { 

        }
        public void OnHangupDetected()
        {
        }          
        public void SetLedColor(CallControlDeviceState state)
        {

        }
        public int InputSampleSizeBits { get; set; }
        public int OutputSampleSizeBits { get; set; }
        public ILandLineChannel BluetoothModule { get; set; }
        public string RemoteBTAddress { get; set; }
        public string LinkKey { get; set; }
        /// <summary>
        /// Settable, so a caller can replace the module created in the constructor.
        /// </summary>
        public ILandLineModule LandLineModule { get; set; }
        public bool IsOffHook { get; set; }
        public bool IsRinging { get; set; }
        public event EventHandler<GenericEventArgs<string>> MessageFromChannel;
        public event EventHandler<GenericEventArgs<string>> MessageToChannel;
        public event EventHandler<EventArgs> IsOffHookChanged;
        public event EventHandler<EventArgs> IsRingingChanged;
        public event EventHandler<EventArgs> HangupDetected;
    }
}
