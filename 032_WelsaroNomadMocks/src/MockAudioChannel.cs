using System;
using System.ComponentModel;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.MVVM;

namespace Welsaro.Nomad.Mocks
{
    public class MockAudioChannel : ViewModelBase, IAudioChannel, INotifyPropertyChanged
    {

        /// <summary>
        /// Each instance gets its own capture buffer. device must not be null, because SampleRate
        /// dereferences it.
        /// </summary>
        public MockAudioChannel (IAudioDevice device, int channelIndex)
        {
            AudioDevice = device;
            ChannelIndex = channelIndex;
            CaptureBuffer = new AudioCaptureBuffer();
        }

        public IAudioDevice AudioDevice { get; private set; }

        public IAudioCaptureBuffer CaptureBuffer { get; private set; }

        public double GetWidebandRatio()
        {
            return 0;
        }

        public int HFPVersion { get; set; }

        public int ChannelIndex { get; set; }

        public AudioInterface HardwareAudioInterface { get; set; }

        public bool HasVariableAudioInterface { get { return true; } }

        /// <summary>
        /// Initialize forwards only to the capture buffer created in the constructor.
        /// </summary>
        public void Initialize ()
        {
            CaptureBuffer.Initialize();
        }

        public int InputLevel { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsMDMEnabled { get; set; }

        public bool IsToneDetectionEnabled { get; set; }

        public int OutputLevel { get; set; }

        public void PlayDTMF (string dtmfString)
        {
            
        }

        public void PlaySourceFile (bool enable)
        {
            
        }

        public void Record (bool enable)
        {
            
        }

        public string RecordFilePath { get; set; }

        public string SourceFilePath { get; set; }

        public void Stop ()
        {
            
        }

        public ToneDetectionConfig ToneDetectionConfig { get; private set; }

        /// <summary>
        /// Delegates to the device. With MockAudioDevice the index is ignored and the shared device
        /// rate comes back.
        /// </summary>
        public AudioSampleRate SampleRate { get { return AudioDevice.GetSampleRateByChannelIndex(ChannelIndex); } }

        public event EventHandler<EventArgs> HangupToneDetected;
        public event EventHandler<ChannelEventArgs> Overdrive;
        public event EventHandler<ChannelEventArgs> Overrun;
        public event EventHandler<ChannelEventArgs> Underrun;              
    }
}
