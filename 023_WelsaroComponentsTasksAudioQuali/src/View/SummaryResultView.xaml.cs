using System.Windows.Controls;

namespace Welsaro.Components.Tasks.AudioQuality.View
{
    /// <summary>
    /// The tooltip of a point in a channel's score chart: cycle, score, time, signal level and audio
    /// level of its SummaryResultViewModel.
    /// </summary>
    public partial class SummaryResultView : UserControl
    {
        public SummaryResultView()
        {
            InitializeComponent();
        }
    }
}
