/*
 * Event data pairing the task descriptor being replaced with its replacement; both are fixed in
 * the constructor and cannot be changed by handlers.
 */
using Welsaro.Components.TaskFramework.Tasks;
using System;

namespace Welsaro.Nomad.Data
{
    public class NewTaskDescriptorEventArgs : EventArgs
    {
        public NewTaskDescriptorEventArgs(TaskDescriptor oldTaskDescriptor, TaskDescriptor newTaskDescriptor)
        {
            OldTaskDescriptor = oldTaskDescriptor;
            NewTaskDescriptor = newTaskDescriptor;
        }

        public TaskDescriptor OldTaskDescriptor { get; private set; }

        public TaskDescriptor NewTaskDescriptor { get; private set; }
    }
}
