using System;
using System.ComponentModel;
using System.Xml.Linq;

namespace Welsaro.Components.TaskFramework.Tasks
{
    public interface ITaskProfile : INotifyPropertyChanged
    {
        /// <summary>
        /// The Guid that uniquely identifies this task.  This value is assigned at creation time.
        /// </summary>
        Guid TaskGuid { get; }

        /// <summary>
        /// The name of the task profile. Used for event-tracking and logging.
        /// </summary>
        string TaskProfileName { get; set; }

        /// <summary>
        /// Read-only; CreateNewTaskDescriptor, given a TaskType, is the way to get a new
        /// descriptor.
        /// </summary>
        TaskDescriptor TaskDescriptor { get; }

        bool IsValid { get; }

        XElement GetXElement();

        void CreateNewTaskDescriptor(TaskType newType);
    }
}
