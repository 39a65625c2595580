using System;
using System.Collections.Generic;
using Welsaro.Components.Messages;
using Welsaro.Components.Tasks.AudioQuality.Model;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    /// <summary>
    /// The distribution of one direction's scores for every channel: per logical channel the share of
    /// valid scores (Percent) in each 0.1-wide MOS bin from 0 to 5 (DisplayXValue, the bin's lower
    /// bound), rebuilt as scores arrive.
    /// </summary>
    public class MosPDFTransferDirectionViewModel : MosTransferDirectionViewModelBase<MosPDFPoint>
    {
        private const int BINS = 50;

        public MosPDFTransferDirectionViewModel(List<IAudioQualityChannelReduced> channels, AudioTransferDirection direction)
            : base(channels, direction)
        {
            Refresh();
        }

        protected override IEnumerable<MosPDFPoint> GetPoints(List<MOSSummaryResultBaseMessage> results)
        {
            var counts = new int[BINS];
            foreach (var result in results)
                counts[Math.Max(0, Math.Min(BINS - 1, (int)(result.Score * 10)))]++;

            for (int bin = 0; bin < BINS; bin++)
                yield return new MosPDFPoint(bin / 10.0, results.Count == 0 ? 0 : 100.0 * counts[bin] / results.Count);
        }
    }

    public class MosPDFPoint
    {
        public MosPDFPoint(double displayXValue, double percent)
        {
            DisplayXValue = displayXValue;
            Percent = percent;
        }

        public double DisplayXValue { get; private set; }

        public double Percent { get; private set; }
    }
}
