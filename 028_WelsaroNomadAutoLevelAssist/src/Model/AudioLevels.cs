/*
 * Holds one channel's input and output audio levels as observable values. Each level setter stores
 * the value and calls OnPropertyChanged with the property's name, so bound views can update, while
 * the channel index is fixed at construction. The level setters are internal, so only code in this
 * assembly can change the levels after creation.
 */
using Welsaro.Components.MVVM;

namespace Welsaro.Nomad.AutoLevelAssist.Model
{
    /// <summary>
    /// Contains the audio levels for an individual channel.
    /// </summary>
    public class AudioLevels : ViewModelBase
    {
        #region Private Members

        private uint _inputLevel;
        private uint _outputLevel;

        #endregion Private Members

        #region Constructors

        public AudioLevels(uint channelIndex)
        {
            ChannelIndex = channelIndex;
            // Assigning through the setters rather than the fields raises a change notification
            // for each zero level.
            InputLevel = 0;
            OutputLevel = 0;
        }

        public AudioLevels(uint channelIndex, uint inputLevel, uint outputLevel)
        {
            ChannelIndex = channelIndex;
            InputLevel = inputLevel;
            OutputLevel = outputLevel;
        }

        #endregion Constructors

        #region Public Properties

        public uint ChannelIndex { get; private set; }

        public uint InputLevel
        {
            get
            {
                return _inputLevel;
            }

            internal set
            {
                _inputLevel = value;
                OnPropertyChanged("InputLevel");
            }
        }

        public uint OutputLevel
        {
            get
            {
                return _outputLevel;
            }

            internal set
            {
                _outputLevel = value;
                OnPropertyChanged("OutputLevel");
            }
        }

        #endregion Public Properties
    }
}
