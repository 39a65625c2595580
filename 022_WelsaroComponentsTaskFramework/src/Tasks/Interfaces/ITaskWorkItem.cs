using System;
using System.Reactive.Subjects;
using Welsaro.Components.MVVM.Classes;

namespace Welsaro.Components.TaskFramework.Tasks.Interfaces
{
    /// <summary>
    /// One unit of work a task channel runs, such as an audio cycle. A class despite its name:
    /// work items derive from it and are observed by the channel's views.
    /// </summary>
    public abstract class ITaskWorkItem : ObservableObject
    {
        private uint itemID;
        private float expectedWorkItemDurationSeconds;
        private float actualWorkItemDurationSeconds;
        private float workItemTimeRemainingSeconds;

        public abstract event EventHandler<EventArgs> WorkItemStarted;

        public abstract event EventHandler<EventArgs> WorkItemFinished;

        /// <summary>
        /// Signalled by PTT work items when they finish.
        /// </summary>
        public Subject<bool> PttWorkItemFinished { get; } = new Subject<bool>();

        public uint ItemID
        {
            get { return itemID; }
            set { SetProperty(ref itemID, value, nameof(ItemID)); }
        }

        public float ExpectedWorkItemDurationSeconds
        {
            get { return expectedWorkItemDurationSeconds; }
            set { SetProperty(ref expectedWorkItemDurationSeconds, value, nameof(ExpectedWorkItemDurationSeconds)); }
        }

        public float ActualWorkItemDurationSeconds
        {
            get { return actualWorkItemDurationSeconds; }
            set { SetProperty(ref actualWorkItemDurationSeconds, value, nameof(ActualWorkItemDurationSeconds)); }
        }

        public float WorkItemTimeRemainingSeconds
        {
            get { return workItemTimeRemainingSeconds; }
            set { SetProperty(ref workItemTimeRemainingSeconds, value, nameof(WorkItemTimeRemainingSeconds)); }
        }

        public abstract void Start();

        public abstract void Stop();
    }
}
