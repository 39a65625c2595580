using System.Windows.Controls;

namespace Welsaro.Components.Tasks.AudioQuality.View
{
    /// <summary>
    /// Editor of a PTTTaskDescriptorViewModel: the audio-quality fields, PTT scenario, role, target,
    /// device and redial wait time.
    /// </summary>
    public partial class PTTTaskDescriptorView : UserControl
    {
        public PTTTaskDescriptorView()
        {
            InitializeComponent();
        }
    }
}
