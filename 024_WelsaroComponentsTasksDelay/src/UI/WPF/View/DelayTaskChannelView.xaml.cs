using System.Windows.Controls;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.View
{
    /// <summary>
    /// A running delay channel (DelayTaskChannelViewModel): progress, the current cycle's statistics,
    /// the last delays of each direction, the delay distributions and the finished cycles with their
    /// samples.
    /// </summary>
    public partial class DelayTaskChannelView : UserControl
    {
        public DelayTaskChannelView()
        {
            InitializeComponent();
        }
    }
}
