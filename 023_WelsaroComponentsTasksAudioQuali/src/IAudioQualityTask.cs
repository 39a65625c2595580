/*
 * A mostly read-only view of an audio-quality task: its channels, session and campaign GUIDs,
 * current cycle, status text and landline telephony settings. Only the task manager can be set,
 * and CycleChanged events carry a uint value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.Tasks.AudioQuality.Model;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public interface IAudioQualityTask : ITask, INotifyPropertyChanged
    {
        List<IAudioQualityChannel> Channels
        { get; }

        Guid SessionGuid { get; }

        Guid CampaignGuid { get; }

        uint CurrentCycle { get; }

        string Status
        { get; }

        TelephonySettings LandlineSettings
        {
            get;
        }

        AudioQualityTaskManager TaskManager {
            get;
            set;
        }

        event EventHandler<GenericEventArgs<uint>> CycleChanged;
    }
}
