/*
 * Collects audio verification messages and derives three statistics from them: the attempt count,
 * the pass count and the pass fraction. The values are refreshed only when CalculateStats is
 * called. Each private setter then raises StatisticChanged and PropertyChanged for its property.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Nomad.Data.CallCollections
{
    public class AudioVerificationResultCollection : ObservableCollection<AudioVerificationMessage>
    {
        private uint _audioVerificationAttempts;
        private uint _verifiedAudioCount;
        private float _verifiedAudioPercent;

        public event EventHandler<GenericEventArgs<string>> StatisticChanged;

        public void CalculateStats()
        {
            // The order matters here. The percent line reads the two properties assigned just
            // before it.
            AudioVerificationAttempts = (uint)Count;
            VerifiedAudioCount = (uint)this.Count(r => r.Outcome == AudioVerificationOutcome.PASS);
            // The result is a fraction from 0 to 1, not 0 to 100. For example, 3 PASS results out
            // of 4 give 0.75. With zero attempts it is set to 0, which avoids dividing 0 by 0.
            VerifiedAudioPercent = (AudioVerificationAttempts > 0) ? (float)VerifiedAudioCount / AudioVerificationAttempts : 0;
        }

        protected void OnStatisticChanged(string statisticName)
        {
            if (StatisticChanged != null)
            {
                StatisticChanged(this, new GenericEventArgs<string>(statisticName));
            }
        }

        public uint AudioVerificationAttempts
        {
            get { return _audioVerificationAttempts; }
            // The events are raised on every assignment, even when the value has not changed.
            private set
            {
                _audioVerificationAttempts = value;
                OnStatisticChanged("AudioVerificationAttempts");
                OnPropertyChanged(new PropertyChangedEventArgs("AudioVerificationAttempts"));
            }
        }

        public uint VerifiedAudioCount
        {
            get { return _verifiedAudioCount; }
            private set
            {
                _verifiedAudioCount = value;
                OnStatisticChanged("VerifiedAudioCount");
                OnPropertyChanged(new PropertyChangedEventArgs("VerifiedAudioCount"));
            }
        }

        public float VerifiedAudioPercent
        {
            get { return _verifiedAudioPercent; }
            private set
            {
                _verifiedAudioPercent = value;
                OnStatisticChanged("VerifiedAudioPercent");
                OnPropertyChanged(new PropertyChangedEventArgs("VerifiedAudioPercent"));
            }
        }
    }
}
