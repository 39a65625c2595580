/*
 * Bundles two chart view models built on the same delay task channel behind one bindable object;
 * both are created once in the constructor and never replaced.
 */
using System.Windows;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.Delay.Model;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
  public class ChartViewModel : ViewModelBase
  {
    public ChartViewModel(DelayTaskChannel channel)
    {
      PDFVM = new PDFChartViewModel(channel);
      StatsVM = new StatsChartViewModel(channel);
    }

    public PDFChartViewModel PDFVM { get; private set; }
    public StatsChartViewModel StatsVM { get; private set; }
  }
}
