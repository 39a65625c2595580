using System.Windows.Controls;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.View
{
    /// <summary>
    /// Editor of a DelayTaskDescriptorViewModel: cycles, channels, measurement method and settings.
    /// </summary>
    public partial class DelayTaskDescriptorView : UserControl
    {
        public DelayTaskDescriptorView()
        {
            InitializeComponent();
        }
    }
}
