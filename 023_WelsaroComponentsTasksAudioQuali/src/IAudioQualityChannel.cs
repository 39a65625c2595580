/*
 * Declares the contract for one audio-quality test channel. It joins the task-channel,
 * property-change and score consumer/provider roles. It exposes separate downlink and uplink
 * statistics, sourcing and recording state, and a settable current cycle. Start takes a log path
 * plus session and campaign GUIDs. Stop, Pause and StoppedExternally govern shutdown.
 */
using System.ComponentModel;
using Welsaro.Components.Messages;
using Welsaro.Components.OLSClient;
using Welsaro.Components.Scoring;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using System;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public interface IAudioQualityChannel : ITaskChannel, INotifyPropertyChanged, IScoreConsumer, IScoreProvider
    {
        IAudioChannel AudioChannel { get; }

        string ReferenceFilePath { get; set; }

        AudioStats DownlinkStats { get; }
        AudioStats UplinkStats { get; }

        string Status { get; set; }

        bool IsSourcing { get; }
        bool IsRecording { get; }

        uint CurrentCycle { get; set; }

        AudioQualityTaskManager TaskManager { get; set; }

        AudioQualityChannelDescriptor ChannelDescriptor { get; set; }

        bool IsLiveMonitoringEnabled { get; set; }

        AudioServerManager AudioServerMgr { get; set; }

        /// <summary>
        /// Downlink and uplink MOS summaries arrive through separate events, matching the separate
        /// DownlinkStats and UplinkStats.
        /// </summary>
        event EventHandler<GenericEventArgs<MOSSummaryResultBaseMessage>> OnDownlinkScore;
        event EventHandler<GenericEventArgs<MOSSummaryResultBaseMessage>> OnUplinkScore;

        void Start(string logFilePath, Guid sessionGuid, Guid campaignGuid);
        void Stop();
        void Pause();
        bool StoppedExternally { get; set; }

        /// <summary>
        /// The record-cycle overloads differ only in whether a detail message, a cycle count or the
        /// logMessage and addToStats flags come with the summary.
        /// </summary>
        void OnRecordCycleCompleted(MOSSummaryResultBaseMessage summaryMessage, bool logMessage, bool addToStats);
        void OnRecordCycleCompleted(MOSSummaryResultBaseMessage summaryMessage, MOSDetailResultBaseMessage detailMessage, int cyclecount);
        void OnRecordCycleCompleted(MOSSummaryResultBaseMessage summaryMessage, MOSDetailResultBaseMessage detailMessage);
        void OnRecordEchoCycleCompleted(MOSSummaryResultBaseMessage summaryMessage);

        void OnSourceCycleCompleted(object data);

        void MonitorAudio(bool enable);

    }

}
