/*
 * Presents one audio quality channel. It wraps an IAudioQualityChannel, builds the stats, waveform
 * and progress child view models from it, and toggles live audio monitoring through a command.
 * Events from the channel and from its DownlinkStats are relayed, so a monitoring change reaches
 * the view and each new recording replaces the waveform data.
 */
using System.Windows.Input;
using System.ComponentModel;
using Welsaro.Components.MVVM;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;


namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    public class AudioQualityChannelViewModel : ViewModelBase, ITaskChannelViewModel
    {
        private IAudioQualityChannel _aqChannel;
        /// <summary>
        /// Both event handlers are attached here, so DownlinkStats must already be non-null. The
        /// waveform starts with 80000 zero samples until the first LastRecordedData arrives.
        /// </summary>
        public AudioQualityChannelViewModel(IAudioQualityChannel AQChannel)
        {
            _aqChannel = AQChannel;

            _aqChannel.PropertyChanged += OnChannelChanged;
            _aqChannel.DownlinkStats.PropertyChanged += OnDownlinkStatsChanged;

            AudioStatsViewModel = new ChannelStatsViewModel(_aqChannel);
            WaveFormViewModel = new WaveFormViewModel(new short[80000]);
            ProgressViewModel = new ChannelProgressViewModel(_aqChannel);
             
            SwitchMonitoringCommand = new RelayCommand(a => SwitchMonitoring());
        }
        bool islive;
        public bool IsLiveMonitoringEnabled
        {
            // The getter reads the channel, so the value reflects the channel's own state. The
            // setter passes the request to MonitorAudio and notifies the view.
            get { return _aqChannel.IsLiveMonitoringEnabled; }
            set
            {
                islive = value;
                _aqChannel.MonitorAudio(value);
                OnPropertyChanged(nameof(IsLiveMonitoringEnabled));
            }
        }

        private ViewModelBase audioStatsViewModel;
        public ViewModelBase AudioStatsViewModel { get { return audioStatsViewModel; } private set { SetProperty(ref audioStatsViewModel, value); } }

        private WaveFormViewModel waveFormViewModel;
        public WaveFormViewModel WaveFormViewModel { get { return waveFormViewModel; } private set { SetProperty(ref waveFormViewModel, value); } }

        private ChannelProgressViewModel progressViewModel;
        public ChannelProgressViewModel ProgressViewModel { get { return progressViewModel; } private set { SetProperty(ref progressViewModel, value); } }


        public ICommand SwitchMonitoringCommand { get; private set; }
        private void SwitchMonitoring()
        {
            IsLiveMonitoringEnabled = !IsLiveMonitoringEnabled;
        }

        private void OnPlaybackPositionUpdated(object sender, GenericEventArgs<uint> e)
        {
            WaveFormViewModel.PlaybackPosition = e.ArgValue;
        }

        /// <summary>
        /// Only IsLiveMonitoringEnabled is forwarded, which covers monitoring changes made on the
        /// channel itself.
        /// </summary>
        private void OnChannelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsLiveMonitoringEnabled":
                    OnPropertyChanged("IsLiveMonitoringEnabled");
                    break;
            }
        }

        private void OnDownlinkStatsChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "LastRecordedData":
                    WaveFormViewModel.Data = _aqChannel.DownlinkStats?.LastRecordedData;
                    break;
            }
        }
    }
}
