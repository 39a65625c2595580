/*
 * Top-level view model for one delay task channel: it builds the stats, chart, progress and
 * summary view models and hands all four the same channel. The stats and summary parts subscribe
 * to the channel's events themselves in their constructors.
 */
using Welsaro.Components.MVVM;
using Welsaro.Components.Messages;
using Welsaro.Components.Tasks.Delay.Model;
using Welsaro.Components.TaskFramework;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
  public class DelayTaskChannelViewModel : ViewModelBase, ITaskChannelViewModel
  {
    public DelayTaskChannelViewModel(DelayTaskChannel channel)
    {
      StatsVM = new CycleStatsViewModel(channel);
      ChartVM = new ChartViewModel(channel);
      ProgressVM = new ProgressViewModel(channel);
      SummaryVM = new CycleSummaryViewModel(channel);
    }


    public CycleStatsViewModel StatsVM { get; private set; }
    public ChartViewModel ChartVM { get; private set; }
    public ProgressViewModel ProgressVM { get; private set; }
    public CycleSummaryViewModel SummaryVM { get; private set; }
  }
}
