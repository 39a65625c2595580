using System.Windows.Controls;

namespace Welsaro.Components.Tasks.AudioQuality.View
{
    /// <summary>
    /// The score charts of an AudioQualityChartViewModel: tab 0 the MOS charts of every channel
    /// (downlink or uplink, with their score distributions), tabs 1 to 6 one channel's chart each.
    /// </summary>
    public partial class AudioQualityChartView : UserControl
    {
        public AudioQualityChartView()
        {
            InitializeComponent();
        }
    }
}
