/*
 * Holds one task's settings and converts them to and from a taskconfig XML element. The settings
 * are a task descriptor plus the audio, channel metadata, email campaign, tether and call-control
 * device settings that go with it. The public constructors fill every settings object with a
 * default before anything else: the TaskDescriptor setter writes into the audio settings, and
 * parsing lays saved values over those defaults. Changing the descriptor can reset auto-answer and
 * auto-redial and switch the audio interface, then raises TaskDescriptorChanged and a property
 * change. Clone builds a copy through a private copy constructor, and ToString renders a text
 * summary chosen by descriptor type.
 */
using Welsaro.Components.MVVM.Classes;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Nomad.Data.TaskDescriptors;
using Welsaro.Nomad.Logging;
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;


namespace Welsaro.Nomad.Data.Tasks
{
    /// <summary>
    /// Lets XmlSerializer handle these derived descriptor and metadata types where a base type is
    /// declared.
    /// </summary>
    [XmlInclude(typeof(NomadChannelMetaData))]
    [XmlInclude(typeof(ChannelMetaData))]
    [XmlInclude(typeof(DatumDialerTaskDescriptor))]
    [XmlInclude(typeof(TaskDescriptor))]
    [XmlInclude(typeof(CallPerformanceTaskDescriptor))]
    [XmlInclude(typeof(AQTaskDescriptor))]
    [XmlInclude(typeof(LandLineTaskDescriptor))]
    [XmlInclude(typeof(Welsaro.Components.Tasks.Delay.Model.DelayTaskDescriptor))]  // delay
    [XmlInclude(typeof(AQFullDuplexTaskDescriptor))]  // AQ FullDuplex
    [XmlInclude(typeof(AQPTTTaskDescriptor))]  // AQ PTT
    [XmlInclude(typeof(BaseModeAQTaskDescriptor))]  // AQ Base
    [XmlInclude(typeof(MobileAQTaskDescriptor))]  // AQ Mobile
    [XmlInclude(typeof(RecordOnlyAQTaskDescriptor))]  // AQ Record
    [XmlInclude(typeof(SourceOnlyAQTaskDescriptor))]  // AQ Source
    public class TaskConfig : ObservableObject, IRepositoryItem
    {
        /// <summary>
        /// A single callback rather than an event. It is invoked with the new settings each time
        /// the AudioConfig property is replaced, and it is left out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public Action<AudioConfig> AudioConfigChanged;

        /// <summary>
        /// Raised from the TaskDescriptor setter with a clone of the previous descriptor and the
        /// new one.
        /// </summary>
        public event EventHandler<NewTaskDescriptorEventArgs> TaskDescriptorChanged;

        private AudioConfig _audioConfig;
        private EmailCampaignConfig _emailConfig;
        private ChannelMetaData _metaData;
        private string _name;
        private TaskDescriptor _taskDescriptor;
        private TetheredConfig _tetherConfig;
        protected log4net.ILog LogTo { get; private set; }

        /// <summary>
        /// Starts with an empty name, metadata for channel 0, Bluetooth call control and no task
        /// descriptor.
        /// </summary>
        public TaskConfig()
        {
            Name = string.Empty;
            AudioConfig = new AudioConfig();
            MetaData = new ChannelMetaData(0, true);
            EmailConfig = new EmailCampaignConfig();
            TetherConfig = new TetheredConfig();
            CCDeviceType = CallControlDeviceType.BLUETOOTH;

            LogTo = log4net.LogManager.GetLogger(GetType());
        }

        public TaskConfig(XElement element)
        {
            // The logger is set first here, unlike in the other constructors, because
            // ParseXElement logs through it when the descriptor cannot be created.
            LogTo = log4net.LogManager.GetLogger(GetType());

            Name = string.Empty;
            // These defaults must exist before parsing: the TaskDescriptor setter writes into the
            // audio settings, and a missing metadata or tetheredconfig element leaves these values
            // in place.
            AudioConfig = new AudioConfig();
            MetaData = new ChannelMetaData(0, true);
            EmailConfig = new EmailCampaignConfig();
            TetherConfig = new TetheredConfig();
            CCDeviceType = CallControlDeviceType.BLUETOOTH;
            ParseXElement(element);
        }

        /// <summary>
        /// Uses the same defaults as the parameterless constructor, except that the metadata is
        /// tied to the given logical channel index.
        /// </summary>
        public TaskConfig(uint logicalChannelIndex)
        {
            Name = string.Empty;
            AudioConfig = new AudioConfig();
            MetaData = new ChannelMetaData(logicalChannelIndex, true);
            EmailConfig = new EmailCampaignConfig();
            TetherConfig = new TetheredConfig();
            CCDeviceType = CallControlDeviceType.BLUETOOTH;

            LogTo = log4net.LogManager.GetLogger(GetType());
        }

        /// <summary>
        /// Used by Clone. Each settings object is cloned only when the source has one, so a null in
        /// the source stays null here.
        /// </summary>
        private TaskConfig(TaskConfig taskConfig)
        {
            // string.Copy gives a distinct string instance, and a null name becomes empty.
            Name = string.Copy(taskConfig.Name ?? string.Empty);
            CCDeviceType = taskConfig.CCDeviceType;
            if (taskConfig.AudioConfig != null)
            {
                AudioConfig = taskConfig.AudioConfig.Clone();
            }
            if (taskConfig.MetaData != null)
            {
                MetaData = taskConfig.MetaData.Clone();
            }
            if (taskConfig.EmailConfig != null)
            {
                EmailConfig = taskConfig.EmailConfig.Clone();
            }
            if (taskConfig.TaskDescriptor != null)
            {
                // With no descriptor set yet, the setter treats this as a new type and replaces
                // the cloned audio interface with the descriptor's default, so the next step
                // restores the source's interface. The auto-answer and auto-redial reset does not
                // apply when the old descriptor is null, so the cloned values survive.
                TaskDescriptor = taskConfig.TaskDescriptor.Clone();
                if (taskConfig.AudioConfig != null)
                {
                    AudioConfig.AudioInterface = taskConfig.AudioConfig.AudioInterface;
                }
            }

            if (taskConfig.TetherConfig != null)
            {
                TetherConfig = (TetheredConfig) taskConfig.TetherConfig.Clone();
            }

            LogTo = log4net.LogManager.GetLogger(GetType());
        }

        public CallControlDeviceType CCDeviceType { get; set; }

        public TaskDescriptor TaskDescriptor
        {
            get { return _taskDescriptor; }

            set
            {
                // This must be decided before the field changes. It is true when there is no
                // current descriptor or the new one has a different runtime type. For example,
                // replacing a descriptor with another of the same class keeps the chosen audio
                // interface.
                bool isDefaultInterface = IsDefaultAudioInterface(value);

                TaskDescriptor original = null;
                if (_taskDescriptor != null)
                {
                    // Cloned so that TaskDescriptorChanged handlers get a snapshot of the old
                    // descriptor.
                    original = _taskDescriptor.Clone();
                }

                // Clearing the descriptor, or replacing one whose GetHashCode differs, turns
                // auto-answer and auto-redial off and sets the redial wait to 5 seconds. Assigning
                // a descriptor when none is set keeps the current audio settings.
                if (value == null || (_taskDescriptor != null && value.GetHashCode() != _taskDescriptor.GetHashCode()))
                {
                    _audioConfig.AutoRedialWaitTimeSeconds = 5;
                    _audioConfig.IsAutoAnswerEnabled = false;
                    _audioConfig.IsAutoRedialEnabled = false;
                }
                _taskDescriptor = value;

                // Clearing the descriptor never reaches this step, so the audio interface stays as
                // it was.
                if (isDefaultInterface && _taskDescriptor != null)
                {
                    _audioConfig.AudioInterface = _taskDescriptor.DefaultAudioInterface;
                }

                // The event and the property change fire on every assignment, even when the same
                // descriptor is assigned again.
                OnTaskDescriptorChanged(original, _taskDescriptor);

                OnPropertyChanged("TaskDescriptor");
            }
        }

        private bool IsDefaultAudioInterface(TaskDescriptor taskDescriptor)
        {
            // The parameter is the incoming descriptor and the field is the current one. A null
            // incoming descriptor gives false unless there is no current descriptor.
            return _taskDescriptor == null || (taskDescriptor != null && _taskDescriptor.GetType() != taskDescriptor.GetType());
        }

        public ChannelMetaData MetaData
        {
            get { return _metaData; }

            set
            {
                _metaData = value;
                OnPropertyChanged("MetaData");
            }
        }

        public AudioConfig AudioConfig
        {
            get { return _audioConfig; }

            set
            {
                // Returns without notifying when the new value compares equal with ==. Any other
                // assignment raises PropertyChanged and then calls AudioConfigChanged.
                if (_audioConfig == value)
                {
                    return;
                }
                _audioConfig = value;
                OnPropertyChanged("AudioConfig");

                if (AudioConfigChanged != null)
                {
                    AudioConfigChanged(_audioConfig);
                }
            }
        }

        public EmailCampaignConfig EmailConfig
        {
            get { return _emailConfig; }

            set
            {
                _emailConfig = value;
                OnPropertyChanged("EmailConfig");
            }
        }

        public TetheredConfig TetherConfig
        {
            get { return _tetherConfig; }

            set
            {
                _tetherConfig = value;
                OnPropertyChanged("TetherConfig");
            }
        }

        public string Name
        {
            get { return _name; }

            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public TaskConfig Clone()
        {
            return new TaskConfig(this);
        }

        public override string ToString()
        {
            StringBuilder summaryText = new StringBuilder();
            // Each section is tested separately with is, so a descriptor that matches several of
            // these types gets every matching section.
            if (_taskDescriptor is AQTaskDescriptor)
            {
                summaryText.Append(AudioConfig.ToString());
                var td = (AQTaskDescriptor) _taskDescriptor;
                summaryText.AppendLine("--- Scoring Model ---");
                summaryText.AppendFormat("Scoring Model: {0}", td.ScoringModel);
                summaryText.AppendLine();
                summaryText.AppendFormat("Sample Rate:   {0}", td.SampleRate);
                summaryText.AppendLine();
            }

            if (_taskDescriptor is CallPerformanceTaskDescriptor)
            {
                summaryText.AppendLine("--- Call Control Configuration ---");
                summaryText.AppendLine("Call Control Device Type: " +
                                       Enum.GetName(typeof(CallControlDeviceType), CCDeviceType));
                // The COM port only matters for a tethered device, so it is printed only in that
                // case.
                if (CCDeviceType == CallControlDeviceType.TETHERED)
                {
                    summaryText.AppendLine("COM Port: " + TetherConfig.COMPort);
                }
                summaryText.AppendLine();
            }

            if (_taskDescriptor is DatumDialerTaskDescriptor)
            {
                summaryText.AppendLine("--- Datum Dialer Configuration ---");
                summaryText.AppendLine(MetaDataToString());
                summaryText.AppendLine();
            }

            if (_taskDescriptor is LandLineTaskDescriptor)
            {
                summaryText.AppendLine("--- Landline Configuration ---");
                summaryText.AppendLine(MetaDataToString());
                summaryText.AppendLine();
            }

            // The email section depends only on the campaign flag and not on the descriptor type.
            // When no descriptor type matches, it can make up the whole summary.
            if (EmailConfig.CampaignEnabled)
            {
                summaryText.Append(EmailConfig.ToString());
            }

            return summaryText.ToString();
        }

        private string MetaDataToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine(string.Format("Device Code: {0}", MetaData.DeviceCode));
            sb.AppendLine(string.Format("Make: {0}", MetaData.Make));
            sb.AppendLine(string.Format("Model: {0}", MetaData.Model));
            sb.AppendLine(string.Format("Role: {0}", MetaData.Role));
            sb.AppendLine(string.Format("Hardware ID: {0}", MetaData.HardwareID));
            sb.AppendLine(string.Format("Number: {0}", MetaData.NumberDialingFrom));
            return sb.ToString();
        }

        private void OnTaskDescriptorChanged(TaskDescriptor oldTaskDescriptor, TaskDescriptor newTaskDescriptor)
        {
            // Copied to a local before the null check, so the handler list that is tested is the
            // same one that is invoked.
            EventHandler<NewTaskDescriptorEventArgs> handlers = TaskDescriptorChanged;
            if (handlers != null)
            {
                handlers(this, new NewTaskDescriptorEventArgs(oldTaskDescriptor, newTaskDescriptor));
            }
        }

        /// <summary>
        ///     Gets or sets Unique ID
        /// </summary>
        public Guid ID { get; set; } = Guid.NewGuid();

        /// <summary>
        /// The taskdescriptor element is written only when a descriptor is set, and ParseXElement
        /// treats its absence as no descriptor. ID is neither written nor read, so a reloaded
        /// config gets a new Guid.
        /// </summary>
        public XElement GetXElement()
        {
            if (TaskDescriptor != null)
            {
                return new XElement("taskconfig",
                    new XAttribute("name", Name),
                    new XAttribute("ccdevicetype", CCDeviceType),
                    TaskDescriptor.GetXElement(),
                    MetaData.GetXElement(),
                    AudioConfig.GetXElement(),
                    EmailConfig.GetXElement(),
                    TetherConfig.GetXElement());
            }

            return new XElement("taskconfig",
                new XAttribute("name", Name),
                new XAttribute("ccdevicetype", CCDeviceType),
                MetaData.GetXElement(),
                AudioConfig.GetXElement(),
                EmailConfig.GetXElement(),
                TetherConfig.GetXElement());
        }

        public void ParseXElement(XElement element)
        {
            // The name attribute must be present; if it is missing, this line throws before
            // anything else changes.
            Name = element.Attribute("name").Value;
            if (element.Element("taskdescriptor") != null)
            {
                try
                {
                    // This goes through the setter, which may reset auto-answer and auto-redial
                    // and replace the audio interface. The audio settings are parsed afterwards so
                    // that the saved values win.
                    TaskDescriptor = TaskDescriptorFactory.CreateTaskDescriptor(element.Element("taskdescriptor"));
                }
                catch (Exception)
                {
                    // When the descriptor is unknown, the rest of the element is skipped.
                    // Metadata, audio, email, tether and device type keep the values they had
                    // before the call.
                    LogTo.ErrorFormat("{0} is not a valid Task Descriptor type name", element.Element("taskdescriptor"));
                    return;
                }
            }

            if (element.Element("metadata") != null)
            {
                MetaData = new ChannelMetaData(element.Element("metadata"));
            }
            AudioConfig.ParseElement(element.Element("audioconfig"));
            EmailConfig.ParseElement(element.Element("emailcampaignconfig"));
            // No chance to break backwards compatibility here.
            // If previous version does not have tethered config,
            // don't parse it.
            if (element.Element("tetheredconfig") != null)
            {
                TetherConfig.ParseElement(element.Element("tetheredconfig"));
            }

            if (element.Attribute("ccdevicetype") != null)
            {
                // Parses the enum name that GetXElement writes, so the value round-trips. An
                // unknown name makes Enum.Parse throw.
                CCDeviceType =
                    (CallControlDeviceType)
                        Enum.Parse(typeof(CallControlDeviceType), element.Attribute("ccdevicetype").Value);
            }
            else
            {
                // Files without the attribute fall back to Bluetooth, which matches the
                // constructor default.
                CCDeviceType = CallControlDeviceType.BLUETOOTH;
            }
        }
    }
}
