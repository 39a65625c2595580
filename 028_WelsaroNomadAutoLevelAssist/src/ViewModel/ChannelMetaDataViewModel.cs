/*
 * Edit model for one channel's dial numbers: the number to dial on the audio server and the
 * handset number it dials from. The constructor loads both from the channel's metadata. The
 * connection assistant dialog can replace them, but they reach the channel only when ApplyChanges
 * copies them back.
 */
using System.Windows.Input;
using Welsaro.Components.AudioServer;
using Welsaro.Components.MVVM;
using Welsaro.Nomad.AutoLevelAssist.Model;
using Welsaro.Nomad.AutoLevelAssist.View;

namespace Welsaro.Nomad.AutoLevelAssist.ViewModel
{
    public class ChannelMetaDataViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Server settings given to the connection assistant dialog each time it is opened.
        /// </summary>
        private AudioServerInfo _asInfo;
        private string _audioServerNumber;
        private AutoLevelAssistChannel _channel;
        private string _handsetPhoneNumber;
        #endregion

        #region Public Properties

        public string HandsetPhoneNumber
        {
            get { return _handsetPhoneNumber; }
            set
            {
                _handsetPhoneNumber = value;
                OnPropertyChanged( "HandsetPhoneNumber" );
            }
        }

        public string AudioServerNumber
        {
            get { return _audioServerNumber; }
            set
            {
                _audioServerNumber = value;
                OnPropertyChanged( "AudioServerNumber" );
            }
        }

        #endregion // Public Properties

        #region Commands

        public ICommand ShowConnectionAssistantCommand
        {
            get;
            private set;
        }

        private void ShowConnectionAssistant()
        {
            // No list of other servers is passed, so the assistant works only with this channel's
            // server.
            var vm = new ConnectionAssistantWindowViewModel( _asInfo, null );
            var window = new ConnectionAssistantWindow( vm );
            // ShowDialog blocks until the assistant window closes, so the result can be read right
            // after it.
            window.ShowDialog();

            // Numbers are copied only after a successful run; if it is cancelled or fails, the
            // values already entered stay as they are.
            if ( vm.ViewModel.Success )
            {
                AudioServerNumber = vm.ViewModel.NumberDialed;
                HandsetPhoneNumber = vm.ViewModel.NumberDialingFrom;
            }
        }

        #endregion // Commands

        #region Construction

        public ChannelMetaDataViewModel( AutoLevelAssistChannel channel,
                                         AudioServerInfo asInfo )
        {
            _channel = channel;
            _asInfo = asInfo;
            AudioServerNumber = channel.AudioQualityChannel.MetaData.NumberToDial;
            HandsetPhoneNumber = channel.AudioQualityChannel.MetaData.NumberDialingFrom;

            // ChannelIndex is zero-based, so index 0 is shown as "Channel 1".
            DisplayName = string.Format("Channel {0}", channel.ChannelIndex + 1);
            ShowConnectionAssistantCommand = new RelayCommand( param =>
            {
                ShowConnectionAssistant();
            } );
        }

        #endregion // Construction

        #region Public Methods

        /// <summary>
        /// Writes the edited values into the shared channel metadata object, where other pages and
        /// the session see them.
        /// </summary>
        public override void ApplyChanges()
        {
            _channel.AudioQualityChannel.MetaData.NumberToDial = AudioServerNumber;
            _channel.AudioQualityChannel.MetaData.NumberDialingFrom = HandsetPhoneNumber;
        }

        #endregion // Public Methods
    }
}
