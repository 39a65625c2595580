using System;
using System.Collections.Generic;
using Welsaro.Components.TaskFramework.Tasks;
namespace Welsaro.Components.TaskFramework.UI.ViewModel.TaskManager
{
    public interface ITaskDescriptorViewModel : IDisposable
    {
        

        void RevertChanges();

        /// <summary>
        /// The dictionary is keyed by logical channel index, the same uint type as
        /// logicalChannelIndex.
        /// </summary>
        void FixAssociations(uint logicalChannelIndex, Dictionary<uint,TaskDescriptor> taskDescriptorsByChannel);

        /// <summary>
        /// Apply changes to the current taskdescriptor. This will also update properties within the taskchannel/logical channel
        /// Requires Committing
        /// </summary>
        /// <param name="task"></param>
        void ApplyChanges(ref TaskDescriptor task);
        
        string Error { get; }
        
    }
}
