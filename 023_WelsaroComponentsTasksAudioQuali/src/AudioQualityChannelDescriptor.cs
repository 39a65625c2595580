/*
 * Bundles what one audio quality channel needs: its task descriptor, audio channel, GPS provider,
 * logical channel index, channel metadata and runtime settings. One constructor builds new
 * metadata from an index. The other adopts metadata it is given and reads the index from it. Both
 * start with their own RuntimeSettings, which AudioQualityTaskFactory.CreateTasks replaces with
 * one shared instance for every descriptor.
 */
using Welsaro.Components.GPS;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class AudioQualityChannelDescriptor : ChannelDescriptorBase
    {
        public AudioQualityChannelDescriptor(AQTaskDescriptor taskDescriptor, IAudioChannel audioChannel, IGPSProvider gpsProvider, uint logicalChannelIndex)
        {
            this.TaskDescriptor = taskDescriptor;
            this.AudioChannel = audioChannel;
            this.GPSProvider = gpsProvider;
            this.LogicalChannelIndex =  logicalChannelIndex;
            // The metadata's second argument is the inverse of IsAudioOverAnalog, so an
            // analog-audio task passes false here.
            this.MetaData = new ChannelMetaData(this.LogicalChannelIndex, !taskDescriptor.IsAudioOverAnalog);
            this.RuntimeConfigurationSettings = new RuntimeSettings();            
        }

        public AudioQualityChannelDescriptor(AQTaskDescriptor taskDescriptor, IAudioChannel audioChannel, IGPSProvider gpsProvider, ChannelMetaData metaData)
        {
            this.TaskDescriptor = taskDescriptor;
            this.AudioChannel = audioChannel;
            this.GPSProvider = gpsProvider;
            this.MetaData = metaData;
            // The index is read back from the supplied metadata, so the descriptor and its
            // metadata always report the same logical channel.
            this.LogicalChannelIndex = this.MetaData.LogicalChannelIndex;
            this.RuntimeConfigurationSettings = new RuntimeSettings();

        }

        private RuntimeSettings runtimeConfigurationSettings;
        public RuntimeSettings RuntimeConfigurationSettings
        {
            get
            {
                return this.runtimeConfigurationSettings;
            }
            set
            {
                // The change goes through the base SetProperty with the name as a string literal,
                // so renaming this property means updating the literal as well.
                this.SetProperty(ref this.runtimeConfigurationSettings, value, "RuntimeConfigurationSettings");
            }
        }

    }
}
