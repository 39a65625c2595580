using System.Windows.Controls;

namespace Welsaro.Components.Tasks.AudioQuality.View
{
    /// <summary>
    /// Editor of an AQDuplexTaskDescriptorViewModel: the audio-quality fields, device role, scenario
    /// and the auxiliary source and reference files that the scenario shows.
    /// </summary>
    public partial class AQDuplexTaskDescriptorView : UserControl
    {
        public AQDuplexTaskDescriptorView()
        {
            InitializeComponent();
        }
    }
}
