/*
 * Holds the statistics of the most recent measurement cycle as change-notifying properties for
 * binding. The constructor subscribes to the channel's StatsUpdated event and then resets every
 * value, so the view starts blank. Each later event overwrites all ten properties from the
 * message, and each assignment raises its own change notification. Nothing is kept from earlier
 * cycles.
 */
using System.Windows;
using Welsaro.Components.MVVM;
using Welsaro.Components.Messages;
using Welsaro.Components.Tasks.Delay.Model;
using Welsaro.Components.TaskFramework.Devices;


namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
  public class CycleStatsViewModel : ViewModelBase
  {
    private float _averageDelay;
    private DelayTaskChannel _channel;
    private uint _cycle;
    private float _delayStdDev;
    private float _maxDelay;
    private float _medianDelay;
    private float _minDelay;
    private float _noiseFloor;
    private string _resultCode;
    private uint _sampleCount;
    private float _signalLevel;

    public CycleStatsViewModel(DelayTaskChannel channel)
    {
      _channel = channel;
      // The channel's event holds a reference to this view model for as long as the handler stays
      // attached.
      _channel.StatsUpdated += OnStatsUpdated;
      ClearResults();
    }


    /// <summary>
    /// Setters are private, so only UpdateStats and ClearResults change the values; each setter
    /// passes the property's name as a string to OnPropertyChanged, and that string must match the
    /// property name for bindings to refresh.
    /// </summary>
    public uint Cycle
    {
      get { return _cycle; }
      private set { _cycle = value; OnPropertyChanged("Cycle"); }
    }

    public uint SampleCount
    {
      get { return _sampleCount; }
      private set { _sampleCount = value; OnPropertyChanged("SampleCount"); }
    }

    public string ResultCode
    {
      get { return _resultCode; }
      private set { _resultCode = value; OnPropertyChanged("ResultCode"); }
    }

    public float NoiseFloor
    {
      get { return _noiseFloor; }
      private set { _noiseFloor = value; OnPropertyChanged("NoiseFloor"); }
    }

    public float SignalLevel
    {
      get { return _signalLevel; }
      private set { _signalLevel = value; OnPropertyChanged("SignalLevel"); }
    }

    public float AverageDelay
    {
      get { return _averageDelay; }
      private set { _averageDelay = value; OnPropertyChanged("AverageDelay"); }
    }

    public float DelayStdDev
    {
      get { return _delayStdDev; }
      private set { _delayStdDev = value; OnPropertyChanged("DelayStdDev"); }
    }

    public float MinDelay
    {
      get { return _minDelay; }
      private set { _minDelay = value; OnPropertyChanged("MinDelay"); }
    }

    public float MedianDelay
    {
      get { return _medianDelay; }
      private set { _medianDelay = value; OnPropertyChanged("MedianDelay"); }
    }

    public float MaxDelay
    {
      get { return _maxDelay; }
      private set { _maxDelay = value; OnPropertyChanged("MaxDelay"); }
    }

    private void OnStatsUpdated(object sender, GenericEventArgs<DelayCycleStatsMessage> e)
    {
      UpdateStats(e.ArgValue);
    }

    /// <summary>
    /// Values are copied field by field, so one message produces ten separate change notifications,
    /// one per property, in the order below.
    /// </summary>
    private void UpdateStats(DelayCycleStatsMessage message)
    {
      ResultCode = message.Result.ToString();
      AverageDelay = message.AverageDelayMS;
      Cycle = message.CycleNumber;
      DelayStdDev = message.StdDevDelay;
      MaxDelay = message.MaxDelay;
      MedianDelay = message.MedianDelay;
      MinDelay = message.MinDelay;
      NoiseFloor = message.NoiseFloorDB;
      SampleCount = message.MeasurementCount;
      SignalLevel = message.SignalLevelDB;
    }

    /// <summary>
    /// Leaves ResultCode as an empty string rather than null and sets every number to zero, the
    /// state a view sees before the first StatsUpdated event; it is only called from the
    /// constructor.
    /// </summary>
    private void ClearResults()
    {
      ResultCode = string.Empty;
      AverageDelay = 0;
      Cycle = 0;
      DelayStdDev = 0;
      MaxDelay = 0;
      MedianDelay = 0;
      MinDelay = 0;
      NoiseFloor = 0;
      SampleCount = 0;
      SignalLevel = 0;
    }
  }
}
