/*
 * Turns one finished cycle result into a fixed snapshot for display. Its samples become row view
 * models, and its statistics are copied into plain properties that are set only here, so they
 * raise no change notifications.
 */
using Welsaro.Components.Messages;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.Delay.Model;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
  public class CycleViewModel : ViewModelBase
  {
    public CycleViewModel(CycleResult result)
    {
      Samples = new DispatcherCollection<ResultViewModel>(System.Windows.Application.Current.Dispatcher);

      // A null sample list leaves Samples empty rather than null.
      if (result.Samples != null)
      {
        foreach (var measurement in result.Samples)
        {
          Samples.Add(new ResultViewModel(measurement));
        }
      }

      // With no stats every number stays zero, ResultCode stays null and DisplayName is not set
      // here.
      if (result.Stats != null)
      {
        var stats = result.Stats;
        AverageDelay = stats.AverageDelayMS;
        Cycle = stats.CycleNumber;
        DelayStdDev = stats.StdDevDelay;
        // Cycle is assigned first so the name can use it: CycleNumber 7 gives "Cycle 7".
        DisplayName = string.Format("Cycle {0}", Cycle);
        MaxDelay = stats.MaxDelay;
        MedianDelay = stats.MedianDelay;
        MinDelay = stats.MinDelay;
        NoiseFloor = stats.NoiseFloorDB;
        // Enum.GetName returns null for a value with no named member, so ResultCode can be null.
        ResultCode = System.Enum.GetName(typeof(DelayCycleResult), stats.Result);
        SampleCount = stats.MeasurementCount;
        SignalLevel = stats.SignalLevelDB;
      }
    }


    public uint Cycle { get; private set; }
    public uint SampleCount { get; private set; }
    public string ResultCode { get; private set; }
    public float NoiseFloor { get; private set; }
    public float SignalLevel { get; private set; }
    public float AverageDelay { get; private set; }
    public float DelayStdDev { get; private set; }
    public float MinDelay { get; private set; }
    public float MedianDelay { get; private set; }
    public float MaxDelay { get; private set; }
    public DispatcherCollection<ResultViewModel> Samples { get; private set; }
  }
}
