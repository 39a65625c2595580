/*
 * Read-only display model for one channel, with a one-based title and separate statistics views
 * for the downlink and uplink algorithms.
 */
using Welsaro.Components.MVVM;
using Welsaro.Nomad.AutoLevelAssist.Model;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    public class ChannelViewModel : ViewModelBase
    {
        private AutoLevelAssistChannel _channel;

        public ChannelViewModel( AutoLevelAssistChannel channel )
        {
            _channel = channel;

            // Adds one to the zero-based index; index 3 is shown as "Channel 4".
            DisplayName = "Channel " + (channel.ChannelIndex + 1);
            DownlinkStats = new StatsViewModel( channel.DownlinkAlgorithm, "Downlink" );
            UplinkStats = new StatsViewModel( channel.UplinkAlgorithm, "Uplink" );
        }

        #region Public Properties

        public StatsViewModel DownlinkStats
        {
            get; private set;
        }

        public StatsViewModel UplinkStats
        {
            get; private set;
        }

        #endregion // Public Properties
    }
}
