/*
 * Keeps rolling lists of the last ten average and median delays per direction for a delay channel,
 * fed by its StatsUpdated event. Only cycles whose result is SUCCESS are added. With
 * AlternateChannels on, even cycles count as destination-to-source and all others as
 * source-to-destination, matching the titles built at construction.
 */
using System;
using System.Windows;
using log4net;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.Delay.Model;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
    public class StatsChartViewModel : ViewModelBase
    {
        public StatsChartViewModel(DelayTaskChannel channel)
        {
            channel.StatsUpdated += OnStatsUpdated;

            var desc = channel.ChannelDescriptor.TaskDescriptor;
            // Odd titles read source to destination and even titles the reverse, both 1-based.
            // Source index 0 and destination index 1 give "Avg. Delay (1 to 2)" and "Avg. Delay (2
            // to 1)".
            OddAvgTitle = string.Format("Avg. Delay ({0} to {1})", desc.SourceChannelIndex + 1, desc.DestinationChannelIndex + 1);
            OddMidTitle = string.Format("Median Delay ({0} to {1})", desc.SourceChannelIndex + 1, desc.DestinationChannelIndex + 1);

            EvenAvgTitle = string.Format("Avg. Delay ({0} to {1})", desc.DestinationChannelIndex + 1, desc.SourceChannelIndex + 1);
            EvenMidTitle = string.Format("Median Delay ({0} to {1})", desc.DestinationChannelIndex + 1, desc.SourceChannelIndex + 1);

            EvenAvgResults = new DispatcherCollection<DelayResultViewModel>(Application.Current.Dispatcher);
            EvenMidResults = new DispatcherCollection<DelayResultViewModel>(Application.Current.Dispatcher);

            OddAvgResults = new DispatcherCollection<DelayResultViewModel>(Application.Current.Dispatcher);
            OddMidResults = new DispatcherCollection<DelayResultViewModel>(Application.Current.Dispatcher);

            // LogTo is static, so each new instance replaces the logger shared by every instance.
            LogTo = LogManager.GetLogger(string.Format("{0}", GetType()));
        }

        protected static ILog LogTo { get; private set; }

        public DispatcherCollection<DelayResultViewModel> EvenAvgResults { get; private set; }
        public DispatcherCollection<DelayResultViewModel> EvenMidResults { get; private set; }

        public DispatcherCollection<DelayResultViewModel> OddAvgResults { get; private set; }
        public DispatcherCollection<DelayResultViewModel> OddMidResults { get; private set; }

        public string OddMidTitle { get; private set; }

        public string OddAvgTitle { get; private set; }

        public string EvenMidTitle { get; private set; }

        public string EvenAvgTitle { get; private set; }

        public string AlternateLabelText { get; private set; }

        public string Title { get; private set; }

        /// <summary>
        /// Appends, then trims from the front until ten entries remain, so the oldest cycle drops
        /// out: after cycles 1 to 11 the list holds 2 to 11. Failures are logged and swallowed, so
        /// one bad update does not stop later ones.
        /// </summary>
        private static void AddResultToCollection(DispatcherCollection<DelayResultViewModel> collection, float result, UInt32 cycle)
        {
            try
            {
                collection.Add(new DelayResultViewModel(result, cycle));

                while (collection.Count > 10)
                {
                    collection.RemoveAt(0);
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("Adding result to collection", ex);
            }
        }

        private void OnStatsUpdated(object sender, GenericEventArgs<Messages.DelayCycleStatsMessage> e)
        {
            var channel = sender as DelayTaskChannel;
            if (e.ArgValue == null)
            {
                return;
            }

            var stats = e.ArgValue;
            // Cycles without SUCCESS are skipped, so the lists may show gaps in cycle numbers.
            if (stats.Result != Messages.DelayCycleResult.SUCCESS)
            {
                return;
            }

            var cycle = stats.CycleNumber;
            var avg = stats.AverageDelayMS;
            var med = stats.MedianDelay;

            // Same parity split as the titles: cycle 6 with alternation goes to the Even lists;
            // without alternation every cycle goes to the Odd lists.
            if (channel.ChannelDescriptor.TaskDescriptor.AlternateChannels && cycle % 2 == 0)
            {
                AddResultToCollection(EvenAvgResults, avg, cycle);
                AddResultToCollection(EvenMidResults, med, cycle);
            }
            else
            {
                AddResultToCollection(OddAvgResults, avg, cycle);
                AddResultToCollection(OddMidResults, med, cycle);
            }
        }
    }
}
