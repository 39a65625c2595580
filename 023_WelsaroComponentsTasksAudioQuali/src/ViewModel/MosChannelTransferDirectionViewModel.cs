using System;
using System.Collections.Generic;
using System.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.Tasks.AudioQuality.Model;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    /// <summary>
    /// The scores of one direction for every channel in one chart: a line per logical channel
    /// (Channels[index]) of its scores by cycle, rebuilt from the channels' stats while the chart
    /// is shown.
    /// </summary>
    public class MosChannelTransferDirectionViewModel : MosTransferDirectionViewModelBase<MosLinkData>
    {
        public MosChannelTransferDirectionViewModel(List<IAudioQualityChannelReduced> channels, AudioTransferDirection direction)
            : base(channels, direction)
        {
        }

        public bool IsActive { get; private set; }

        /// <summary>Set while the chart opens in a pop-up window, which shows it after a wait.</summary>
        public bool IsLoadingPopUpWindow { get; set; }

        /// <summary>Set to rebuild the series at the next update without waiting for the rebuild interval.</summary>
        public bool IgnoreTimeSpan { get; set; }

        public void SetActiveShow(bool isActive)
        {
            IsActive = isActive;
            if (isActive)
                Refresh();
        }

        public void RefreshBindings(bool ignoreTimeSpan)
        {
            IgnoreTimeSpan = ignoreTimeSpan;
            Refresh();
        }

        protected override IEnumerable<MosLinkData> GetPoints(List<MOSSummaryResultBaseMessage> results)
        {
            return results.Select(result => new MosLinkData(result.CycleNumber, result.Score));
        }

        protected override void OnStatsChanged(object sender, EventArgs e)
        {
            if (IsActive)
                base.OnStatsChanged(sender, e);
        }
    }
}
