/*
 * Mirrors the channel's latest batch of delay results as a list of row view models: each
 * ResultsUpdated event replaces the whole list, so it shows only the newest batch.
 */
using Welsaro.Components.Messages;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.Delay.Model;
using Welsaro.Components.TaskFramework.Devices;
using System.Collections.Generic;
using System.Windows;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
  public class CycleResultsViewModel : ViewModelBase
  {
    private DelayTaskChannel _channel;

    public CycleResultsViewModel(DelayTaskChannel channel)
    {
      _channel = channel;
      _channel.ResultsUpdated += OnResultsUpdated;
      Results = new DispatcherCollection<ResultViewModel>(Application.Current.Dispatcher);
    }


    public DispatcherCollection<ResultViewModel> Results { get; private set; }

    /// <summary>
    /// Clearing before the null check means a null payload empties the list instead of leaving
    /// stale rows.
    /// </summary>
    private void OnResultsUpdated(object sender, GenericEventArgs<IEnumerable<DelayResultMessage>> e)
    {
      Results.Clear();
      if (e.ArgValue == null) return;

      foreach (var msg in e.ArgValue)
      {
        Results.Add(new ResultViewModel(msg));
      }
    }
  }
}
