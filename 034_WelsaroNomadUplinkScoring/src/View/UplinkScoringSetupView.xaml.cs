using System.Windows.Controls;

namespace Welsaro.Nomad.UplinkScoring.View
{
    /// <summary>
    /// The setup page of uplink scoring (UplinkScoringSetupViewModel): audio server, new or existing
    /// logging session, sample rate, reference file and scoring model.
    /// </summary>
    public partial class UplinkScoringSetupView : UserControl
    {
        public UplinkScoringSetupView()
        {
            InitializeComponent();
        }
    }
}
