/*
 * Holds the settings a data completer needs: whether to use CDR data, the call and audio server
 * aliases, a CDR exclude prefix, the channel's logger and a dialer VQ right flag.
 */
using Welsaro.Components.TaskFramework.Channels;

namespace Welsaro.Nomad.Data.LoggingSessions.Completion
{
    public class DataCompleterInfo
    {
        /// <summary>
        /// When isDialerVQRightValid is omitted, it defaults to false.
        /// </summary>
        public DataCompleterInfo(bool useCDR, string callServerAlias, 
                                 string audioServerAlias, TaskChannelLogger channelLogger, 
                                 string cdrExcludePrefix, bool isDialerVQRightValid = false)
        {
            IsDialerVQRightValid = isDialerVQRightValid;            
            CallServerAlias = callServerAlias;
            AudioServerAlias = audioServerAlias;
            ChannelLogger = channelLogger;
            UseCDR = useCDR;
            CDRExcludePrefix = cdrExcludePrefix;
        }

        /// <summary>
        /// Only IsDialerVQRightValid and UseCDR have public setters, so they can change after
        /// construction; the constructor fixes the other values.
        /// </summary>
        public bool IsDialerVQRightValid { get; set; }
        public string CallServerAlias { get; private set; }
        public string CDRExcludePrefix { get; private set; }
        public string AudioServerAlias { get; private set; }
        public TaskChannelLogger ChannelLogger { get; private set; }
        public bool UseCDR { get; set; }
    }
}
