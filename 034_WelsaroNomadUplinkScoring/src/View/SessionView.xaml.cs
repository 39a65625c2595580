using System.Windows.Controls;

namespace Welsaro.Nomad.UplinkScoring.View
{
    /// <summary>
    /// The session page of uplink scoring (SessionViewModel): each channel's switch, server directory
    /// and progress, with Back, Start, Stop and Exit.
    /// </summary>
    public partial class SessionView : UserControl
    {
        public SessionView()
        {
            InitializeComponent();
        }
    }
}
