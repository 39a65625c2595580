using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using System.Xml.Serialization;
using Welsaro.Components.MVVM.Classes;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Data;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Components.TaskFramework.Tasks
{
    /// <summary>
    /// Settings of one task on one channel and what the program needs to run it. Concrete
    /// descriptors live in the task parts; TaskDescriptorFactory finds them by task type. They are
    /// written to log files through MetaData and to task configurations through GetXElement.
    /// </summary>
    public abstract class TaskDescriptor : ObservableObject, IDataErrorInfo
    {
        private TaskType taskType;
        private string friendlyTaskClassName;
        private string friendlySummaryTaskClassName;
        private string friendlyTaskTypeName;
        private string friendlySummaryTaskTypeName;
        private string configurationLabel;
        private string deviceRestriction;
        private string probePairId;
        private bool needsAudioAdapter;
        private bool needsAudioServer;
        private bool isAudioOverAnalog;
        private bool allowEmail;
        private bool allowVariableAudioInterface;
        private bool canUserAdjustAudioLevels;
        private bool isUserConfigurable;
        private bool requiresNumberDialingFrom;
        private bool requiresNumberToDial;
        private bool canCompleteSelf;
        private bool needsExternalDevice;
        private bool canRevertToIncomplete;
        private bool isValid = true;
        private AudioInterface defaultAudioInterface;
        private ExternalDevice[] availableExternalDevices;
        private ExternalDevice selectedExternalDevice;
        private uint externalDeviceChannelIndex;

        #region Properties

        /// <summary>
        /// OnTaskTypeChanged runs only when the value actually changes.
        /// </summary>
        public TaskType TaskType
        {
            get { return taskType; }
            set
            {
                if (SetProperty(ref taskType, value, nameof(TaskType)))
                {
                    OnTaskTypeChanged();
                }
            }
        }

        public string FriendlyTaskClassName
        {
            get { return friendlyTaskClassName; }
            set { SetProperty(ref friendlyTaskClassName, value, nameof(FriendlyTaskClassName)); }
        }

        public string FriendlySummaryTaskClassName
        {
            get { return friendlySummaryTaskClassName; }
            set { SetProperty(ref friendlySummaryTaskClassName, value, nameof(FriendlySummaryTaskClassName)); }
        }

        public string FriendlyTaskTypeName
        {
            get { return friendlyTaskTypeName; }
            set { SetProperty(ref friendlyTaskTypeName, value, nameof(FriendlyTaskTypeName)); }
        }

        public string FriendlySummaryTaskTypeName
        {
            get { return friendlySummaryTaskTypeName; }
            set { SetProperty(ref friendlySummaryTaskTypeName, value, nameof(FriendlySummaryTaskTypeName)); }
        }

        public string ConfigurationLabel
        {
            get { return configurationLabel; }
            set { SetProperty(ref configurationLabel, value, nameof(ConfigurationLabel)); }
        }

        public string DeviceRestriction
        {
            get { return deviceRestriction; }
            set { SetProperty(ref deviceRestriction, value, nameof(DeviceRestriction)); }
        }

        public string ProbePairId
        {
            get { return probePairId; }
            set { SetProperty(ref probePairId, value, nameof(ProbePairId)); }
        }

        public bool NeedsAudioAdapter
        {
            get { return needsAudioAdapter; }
            set { SetProperty(ref needsAudioAdapter, value, nameof(NeedsAudioAdapter)); }
        }

        public bool NeedsAudioServer
        {
            get { return needsAudioServer; }
            set { SetProperty(ref needsAudioServer, value, nameof(NeedsAudioServer)); }
        }

        public bool IsAudioOverAnalog
        {
            get { return isAudioOverAnalog; }
            set { SetProperty(ref isAudioOverAnalog, value, nameof(IsAudioOverAnalog)); }
        }

        public bool AllowEmail
        {
            get { return allowEmail; }
            set { SetProperty(ref allowEmail, value, nameof(AllowEmail)); }
        }

        public bool AllowVariableAudioInterface
        {
            get { return allowVariableAudioInterface; }
            set { SetProperty(ref allowVariableAudioInterface, value, nameof(AllowVariableAudioInterface)); }
        }

        public bool CanUserAdjustAudioLevels
        {
            get { return canUserAdjustAudioLevels; }
            set { SetProperty(ref canUserAdjustAudioLevels, value, nameof(CanUserAdjustAudioLevels)); }
        }

        public bool IsUserConfigurable
        {
            get { return isUserConfigurable; }
            set { SetProperty(ref isUserConfigurable, value, nameof(IsUserConfigurable)); }
        }

        public bool RequiresNumberDialingFrom
        {
            get { return requiresNumberDialingFrom; }
            set { SetProperty(ref requiresNumberDialingFrom, value, nameof(RequiresNumberDialingFrom)); }
        }

        public bool RequiresNumberToDial
        {
            get { return requiresNumberToDial; }
            set { SetProperty(ref requiresNumberToDial, value, nameof(RequiresNumberToDial)); }
        }

        /// <summary>
        /// Whether the task knows from its own results that it is complete.
        /// </summary>
        public bool CanCompleteSelf
        {
            get { return canCompleteSelf; }
            set { SetProperty(ref canCompleteSelf, value, nameof(CanCompleteSelf)); }
        }

        public virtual bool NeedsExternalDevice
        {
            get { return needsExternalDevice; }
            set { SetProperty(ref needsExternalDevice, value, nameof(NeedsExternalDevice)); }
        }

        public virtual bool CanRevertToIncomplete
        {
            get { return canRevertToIncomplete; }
            set { SetProperty(ref canRevertToIncomplete, value, nameof(CanRevertToIncomplete)); }
        }

        public AudioInterface DefaultAudioInterface
        {
            get { return defaultAudioInterface; }
            set { SetProperty(ref defaultAudioInterface, value, nameof(DefaultAudioInterface)); }
        }

        public ExternalDevice[] AvailableExternalDevices
        {
            get { return availableExternalDevices; }
            set { SetProperty(ref availableExternalDevices, value, nameof(AvailableExternalDevices)); }
        }

        public ExternalDevice SelectedExternalDevice
        {
            get { return selectedExternalDevice; }
            set { SetProperty(ref selectedExternalDevice, value, nameof(SelectedExternalDevice)); }
        }

        public uint ExternalDeviceChannelIndex
        {
            get { return externalDeviceChannelIndex; }
            set { SetProperty(ref externalDeviceChannelIndex, value, nameof(ExternalDeviceChannelIndex)); }
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// A descriptor without validation rules of its own is valid.
        /// </summary>
        [XmlIgnore]
        public virtual bool IsValid
        {
            get { return isValid; }
            set { SetProperty(ref isValid, value, nameof(IsValid)); }
        }

        [XmlIgnore]
        public virtual string Error
        {
            get { return string.Empty; }
        }

        public virtual string this[string propertyName]
        {
            get { return string.Empty; }
        }

        #endregion

        #region Serialization and data

        /// <summary>
        /// Key/value form written to the task section of a channel log file; its "TaskType" key
        /// lets TaskDescriptorFactory rebuild the descriptor.
        /// </summary>
        [XmlIgnore]
        public abstract Dictionary<string, string> MetaData { get; }

        /// <summary>
        /// "taskdescriptor" element with a "type" attribute, as TaskDescriptorFactory reads it.
        /// </summary>
        public abstract XElement GetXElement();

        public abstract void Parse(XElement element);

        public abstract void Parse(Dictionary<string, string> metadata);

        public abstract TaskDescriptor Clone();

        /// <summary>
        /// The descriptor for the other end of a paired task, run on the local channel given; null
        /// when the task has no counterpart.
        /// </summary>
        public virtual TaskDescriptor GetComplimentaryTaskDescriptor(uint localTargetIndex)
        {
            return null;
        }

        /// <summary>
        /// A task that cannot complete itself from its own results stays incomplete here.
        /// </summary>
        public virtual DataCompletionResult CompleteData(TaskChannelLogger logger, List<TaskChannelLogger> allLoggers)
        {
            return new DataCompletionResult(CompletionState.Incomplete, string.Empty);
        }

        #endregion

        protected virtual void OnTaskTypeChanged()
        {
        }

        /// <summary>
        /// Marks the logger complete or not and writes it to its own file.
        /// </summary>
        protected void SaveLogFile(bool isComplete, TaskChannelLogger logger)
        {
            logger.MarkAsComplete(isComplete);
            logger.Save(logger.FilePath);
        }

        /// <summary>
        /// Tells bound views that what depends on the external device has changed, e.g. after a
        /// role change in a subclass.
        /// </summary>
        protected void UpdateExternalDevice()
        {
            OnPropertyChanged(nameof(SelectedExternalDevice));
        }
    }
}
