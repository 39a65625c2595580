using System;
using Welsaro.Components.Messages;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.AudioQuality;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Nomad.AutoLevelAssist.Model
{
    /// <summary>
    /// One channel of the uplink check: its first uplink score tells whether the audio server got
    /// the channel's uplink file (a score and an insertion gain of 0 mean it did not).
    /// </summary>
    public class UplinkCheckChannel : ViewModelBase
    {
        private bool _foundUplinkFile;

        public UplinkCheckChannel(IAudioQualityChannel aqChannel)
        {
            AudioQualityChannel = aqChannel;
            LogicalChannelIndex = aqChannel.LogicalChannelIndex;
        }

        public event EventHandler Answered;

        public IAudioQualityChannel AudioQualityChannel { get; private set; }

        public uint LogicalChannelIndex { get; private set; }

        public bool IsAnswered { get; private set; }

        public bool FoundUplinkFile
        {
            get { return _foundUplinkFile; }
            private set { SetProperty(ref _foundUplinkFile, value, "FoundUplinkFile"); }
        }

        public void Start()
        {
            AudioQualityChannel.OnUplinkScore += OnUplinkScore;
        }

        public void Stop()
        {
            AudioQualityChannel.OnUplinkScore -= OnUplinkScore;
        }

        private void OnUplinkScore(object sender, GenericEventArgs<MOSSummaryResultBaseMessage> e)
        {
            if (IsAnswered)
            {
                return;
            }

            FoundUplinkFile = !(e.ArgValue.Score == 0.0F && e.ArgValue.SignalLevel == 0.0F);
            IsAnswered = true;
            Answered?.Invoke(this, EventArgs.Empty);
        }
    }
}
