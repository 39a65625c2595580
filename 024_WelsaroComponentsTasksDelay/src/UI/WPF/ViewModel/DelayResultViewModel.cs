/*
 * Immutable pair of one delay in milliseconds and the cycle number it came from, both set once in
 * the constructor.
 */
using Welsaro.Components.Messages;
using Welsaro.Components.MVVM;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
  public class DelayResultViewModel : ViewModelBase
  {
    public DelayResultViewModel(float delayMS, uint cycleNumber)
    {
      DelayMS = delayMS;
      CycleNumber = cycleNumber;
    }

    public float DelayMS { get; private set; }
    public uint CycleNumber { get; private set; }
  }
}
