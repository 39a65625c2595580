/*
 * Chooses the channel implementation for a descriptor. Push-to-talk audio quality tasks get a
 * PTTAudioQualityChannel, and every other task type gets the plain AudioQualityChannel.
 */
using log4net;
using Welsaro.Components.AudioServer;
using Welsaro.Components.GPS;
using Welsaro.Components.MOS;
using Welsaro.Components.Messages;
using Welsaro.Components.OLSClient;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.WaveData;
using Miroria.Components.Shared;

namespace Welsaro.Components.Tasks.AudioQuality
{
    internal static class ChannelFactory
    {
        #region Internal Methods

        internal static IAudioQualityChannel Create(AudioQualityChannelDescriptor cd)
        {
            // Any task type not listed, including new ones, falls through to the default channel.
            switch(cd.TaskDescriptor.TaskType)
            {
                case TaskType.AQ_PTT:
                    return new PTTAudioQualityChannel(cd);
                default:
                    return new AudioQualityChannel(cd);
            }
        }

        #endregion
    }
}
