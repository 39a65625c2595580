using System.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Xunit;

namespace Welsaro.Tests.AudioQuality
{
    /// <summary>
    /// 023's audio-quality tasks as the program joins them: descriptors made by task type through
    /// tasks.config and read back from their metadata.
    /// </summary>
    public class AudioQualityTaskTests
    {
        [Fact]
        public void DescriptorIsMadeByItsTaskTypeAndReadBackFromItsMetadata()
        {
            var descriptor = Assert.IsType<RecordOnlyAQTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(TaskType.AQ_RECORD_ONLY));
            descriptor.ExternalDeviceChannelIndex = 2;
            descriptor.SelectedExternalDevice = ExternalDevice.LocalSourceOnly;
            Assert.Equal("Source Only task on channel 3", descriptor.ExternalDeviceFriendlyName);
            descriptor.CycleCount = 4;
            descriptor.ScoringModel = ScoreModel.P863;
            descriptor.SampleRate = AudioSampleRate.Rate48kHz;

            var read = Assert.IsType<RecordOnlyAQTaskDescriptor>(TaskDescriptorFactory.CreateTaskDescriptor(descriptor.MetaData));

            Assert.Equal(TaskType.AQ_RECORD_ONLY, read.TaskType);
            Assert.Equal(ExternalDevice.LocalSourceOnly, read.SelectedExternalDevice);
            Assert.Equal(4u, read.CycleCount);
            Assert.Equal(ScoreModel.P863, read.ScoringModel);
            Assert.Equal(AudioSampleRate.Rate48kHz, read.SampleRate);
            Assert.Equal("swb_ref_48kHz.wav", System.IO.Path.GetFileName(read.SourceFilePath));
        }
    }
}
