using System;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Components.Tasks.AudioQuality
{
    /// <summary>
    /// This interface is only to make code compile. We don't want the GUI to
    /// have a reference to IAudioQualityChannel because that would bring in
    /// other dependencies and/also we would want to come up with another way of
    /// sorting stats.
    /// </summary>
    public interface IAudioQualityChannelReduced : IDisposable
    {
        /// <summary>
        /// Unlike IAudioQualityChannel, this view lets stats and the audio server manager be set.
        /// ResetStatistics carries a uint payload.
        /// </summary>
        event EventHandler<GenericEventArgs<uint>> ResetStatistics;
        ChannelMetaData MetaData { get; set; }
        TaskDescriptor TaskDescriptor { get; set; }
        uint LogicalChannelIndex { get; set; }
        string LogFilePath { get; set; }
        AudioStats DownlinkStats { get; set; }
        AudioStats UplinkStats { get; set; }
        AudioServerManager AudioServerMgr { get; set; }
    }
}
