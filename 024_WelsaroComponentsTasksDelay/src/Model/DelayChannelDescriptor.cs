using Welsaro.Components.TaskFramework;

namespace Welsaro.Components.Tasks.Delay.Model
{
    /// <summary>
    /// Ties a logical channel index to its metadata and the task descriptor that owns it.
    /// </summary>
    public class DelayChannelDescriptor
    {
        #region Constructors

        /// <summary>
        /// Creates a new Instance of this class
        /// </summary>
        /// <param name="logicalChannelIndex">The logical channel index for the trace</param>
		public DelayChannelDescriptor(uint logicalChannelIndex)
        {
            // Set once here; the index is read-only afterwards, while MetaData and TaskDescriptor
            // may be reassigned.
            this.LogicalChannelIndex = logicalChannelIndex;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the meta data for the channel associated with this descriptor
        /// </summary>
        public ChannelMetaData MetaData { get; set; }

        /// <summary>
        /// Gets the logical channel index for this descriptor
        /// </summary>
        public uint LogicalChannelIndex { get; private set; }

        /// <summary>
        /// Gets or sets the task descriptor associated with this channel descriptor.
        /// </summary>
        public DelayTaskDescriptor TaskDescriptor { get; set; }
        
        #endregion
    }
}
