using System.Windows.Controls;

namespace Welsaro.Components.Tasks.AudioQuality.View
{
    /// <summary>
    /// A running PTT channel (PTTAudioQualityChannelViewModel): the audio-quality channel view and
    /// the push-to-talk and push-to-hear latencies.
    /// </summary>
    public partial class PTTAudioQualityChannelView : UserControl
    {
        public PTTAudioQualityChannelView()
        {
            InitializeComponent();
        }
    }
}
