/*
 * Splits each cycle's delay samples between two histograms. With AlternateChannels on,
 * even-numbered cycles go to the Even histogram and odd ones to Odd; with it off, every cycle goes
 * to Odd. Results with no payload or no samples are ignored.
 */
using Welsaro.Components.Histogram.Model;
using Welsaro.Components.Histogram.ViewModel;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.Delay.Model;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using System.Linq;
using System.Windows;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
    using Histogram = Welsaro.Components.Histogram.Model.Histogram;

    public class PDFChartViewModel : ViewModelBase
    {
        private Histogram _evenCycles;
        private Histogram _oddCycles;
        public PDFChartViewModel(DelayTaskChannel channel)
        {
            channel.CycleResult += OnResult;

            _oddCycles = new Histogram(0, 1000, 50, "Odd");
            _evenCycles = new Histogram(0, 1000, 50, "Even");
            OddHistoVM = new HistogramViewModel(_oddCycles, Application.Current.Dispatcher);
            EvenHistoVM = new HistogramViewModel(_evenCycles, Application.Current.Dispatcher); 
        }

        public HistogramViewModel OddHistoVM { get; private set; }
        public HistogramViewModel EvenHistoVM { get; private set; }

        private void OnResult(object sender, GenericEventArgs<CycleResult> e)
        {
            if (e.ArgValue == null)
            {
                return;
            }

            if (e.ArgValue.Samples == null)
            {
                return;
            }

            // Example: cycle 4 lands in Even only when alternating. Cycle 4 without alternation,
            // and any odd cycle, lands in Odd.
            var channel = sender as DelayTaskChannel;
            if (channel.ChannelDescriptor.TaskDescriptor.AlternateChannels && e.ArgValue.Stats.CycleNumber % 2 == 0)
            {
                _evenCycles.AddValues(e.ArgValue.Samples.Select(s => s.DelayMS));
            }
            else
            {
                _oddCycles.AddValues(e.ArgValue.Samples.Select(s => s.DelayMS));
            }
        }
    }
}
