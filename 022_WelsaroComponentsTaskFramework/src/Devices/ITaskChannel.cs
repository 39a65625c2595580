using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Welsaro.Components.GPS;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.TaskFramework.Tasks.Interfaces;
using System.Reactive.Subjects;

namespace Welsaro.Components.TaskFramework.Devices
{
    public interface ITaskChannel : INotifyPropertyChanged
    {

        /// <summary>
        /// Indicates that the TaskChannel's active item has changed.
        /// </summary>
        Subject<ITaskWorkItem> ActiveItemChanged { get; set; }

        /// <summary>
        /// ActiveItemChanged above is a settable Subject; subscriptions taken before it is replaced
        /// stay on the old instance and see no further items.
        /// </summary>
        ChannelMetaData MetaData { get; set; }

        TaskDescriptor TaskDescriptor { get; set; }

        event EventHandler<EventArgs> ActiveItemStarted;

        event EventHandler<EventArgs> ActiveItemFinished;

        event EventHandler<PropertyChangedEventArgs> ActiveItemPropertyChanged;

        /// <summary>
        /// A ManualResetEvent stays signalled until it is reset, so setting it releases every
        /// waiter at once.
        /// </summary>
        ManualResetEvent ReadyWaitEvent { get; }


        ITaskWorkItem ActiveItem { get; set; }

        /// <summary>
        /// The Guid tracking this ITaskDescriptor 
        /// </summary>
        Guid TaskDescriptorGuid { get; set; }

        /// <summary>
        /// SessionGuid and CampaignGuid are read-only here, unlike TaskDescriptorGuid, which
        /// callers may set.
        /// </summary>
        Guid SessionGuid { get; }

        Guid CampaignGuid { get; }

        /// <summary>
        /// The Logical Channel Index associated with this task.
        /// </summary>
        uint LogicalChannelIndex { get; set; }

        /// <summary>
        /// A warning message has been generated.
        /// </summary>
        event TaskMessageEventHandler Warning;

        /// <summary>
        /// An error message has been generated.
        /// </summary>
        event TaskMessageEventHandler Error;

        /// <summary>
        /// Carries the raw channel text in GenericEventArgs, separate from the Warning and Error
        /// task messages.
        /// </summary>
        event EventHandler<GenericEventArgs<string>> MessageFromChannel;

        /// <summary>
        /// The full message path to the log file for this task.
        /// </summary>
        string LogFilePath { get; }
        /// <summary>
        /// The logger object used for logging all messages to the log file.
        /// </summary>
        TaskChannelLogger Logger { get; }

        /// <summary>
        /// Plain EventHandler with no payload; the only GPS input on this interface is
        /// UpdateGpsProvider.
        /// </summary>
        event EventHandler RequestNewGps;

        List<IMessage> GetMessageList();

        ITaskChannelViewModel GetViewModel();

        void UpdateGpsProvider(IGPSProvider newProvider);
    }
}
