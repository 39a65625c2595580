/*
 * Keeps a growing history of completed cycles for display, adding one row view model for each
 * non-null CycleResult event from the channel.
 */
using System.Windows;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.Delay.Model;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
  public class CycleSummaryViewModel
  {
    public CycleSummaryViewModel(DelayTaskChannel channel)
    {
      Cycles = new DispatcherCollection<CycleViewModel>(Application.Current.Dispatcher);
      channel.CycleResult += OnCycleResult;
    }

    public DispatcherCollection<CycleViewModel> Cycles { get; private set; }

    private void OnCycleResult(object sender, GenericEventArgs<CycleResult> e)
    {
      if (e.ArgValue == null) return;
      // Inserting at index 0 keeps the newest first: cycles 1, 2, 3 arriving in that order are
      // listed as 3, 2, 1.
      Cycles.Insert(0, new CycleViewModel(e.ArgValue));
    }
  }
}
