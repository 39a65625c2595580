/*
 * Presents one channel of the uplink check. Its dialing numbers are read once from the channel's
 * metadata at construction, and its connection status starts as "Waiting" and follows the
 * channel's FoundUplinkFile flag through the channel's change events.
 */
using Welsaro.Components.MVVM;
using Welsaro.Nomad.AutoLevelAssist.Model;
using System.ComponentModel;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    public class UplinkCheckChannelViewModel : ViewModelBase
    {
        #region Private Members

        private string _connectionStatus;
        private UplinkCheckChannel _channel;

        #endregion Private Members

        public UplinkCheckChannelViewModel(UplinkCheckChannel channel)
        {
            _channel = channel;
            _channel.PropertyChanged += OnChannelChanged;

            // LogicalChannelIndex is zero-based; index 2 displays as "Channel 3".
            DisplayName = "Channel " + (_channel.LogicalChannelIndex + 1);
            ConnectionStatus = "Waiting";

            // The numbers are copied once, so later metadata changes do not reach the view.
            HandsetNumber = channel.AudioQualityChannel.MetaData.NumberDialingFrom;
            AudioServerNumber = channel.AudioQualityChannel.MetaData.NumberToDial;
        }

        #region Public Properties
        
        public string ConnectionStatus
        {
            get
            {
                return _connectionStatus;
            }

            private set
            {
                _connectionStatus = value;
                OnPropertyChanged("ConnectionStatus");
            }
        }

        public string HandsetNumber { get; private set; }
        public string AudioServerNumber { get; private set; }

        #endregion Public Properties

        #region Private Methods

        private void OnChannelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "FoundUplinkFile":
                    // The status can go back to "Waiting" if the flag is cleared, not only forward
                    // to "Confirmed".
                    ConnectionStatus = _channel.FoundUplinkFile ? "Confirmed" : "Waiting";
                    break;

                default:
                    break;
            }
        }

        #endregion Private Methods
    }
}
