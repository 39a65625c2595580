using System.Windows.Controls;

namespace Welsaro.Components.Tasks.AudioQuality.View
{
    /// <summary>
    /// Editor of an AQTaskDescriptorViewModel: the reference file (when ShowRefFile) with its rate,
    /// length and compression, and how the session ends (EndVM).
    /// </summary>
    public partial class AQTaskDescriptorView : UserControl
    {
        public AQTaskDescriptorView()
        {
            InitializeComponent();
        }
    }
}
