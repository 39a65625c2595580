namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;
    using log4net;
    using Welsaro.Components.TaskFramework;
    using Welsaro.Components.TaskFramework.Data;
    using Welsaro.Components.TaskFramework.Tasks;

    /// <summary>
    /// Describes a full-duplex call between device A and device B. The default aux source and
    /// reference files follow from the scenario and the role.
    /// </summary>
    public class AQFullDuplexTaskDescriptor : AQTaskDescriptor, INotifyPropertyChanged
    {
        /// <summary>
        /// These names are resolved under "Audio Files" beside the assembly by GetFullFilePath.
        /// </summary>
        private const string DEFAULT_NOISE_FILE = "source_noise.wav";
        private const string DEFAULT_CONVERSATION_FILE_1 = "Conversation_1.wav";
        private const string DEFAULT_CONVERSATION_FILE_2 = "Conversation_2.wav";

        #region Public Properties

        DuplexScenario scenario;
        public DuplexScenario Scenario
        {
            get { return scenario; }
            set 
            {
                // The defaults are re-applied only when SetProperty reports a change, and they
                // overwrite any custom aux paths.
                if (SetProperty(ref scenario, value))
                {
                    OnScenarioChanged();
                }
            }
        }

        public void OnScenarioChanged()
        {
            SetDefaultFiles();
        }

        DuplexRole deviceRole;
        public DuplexRole DeviceRole
        {
            get { return deviceRole; }
            set 
            {
                // As with Scenario, a real role change resets the aux paths to the defaults for
                // the new role.
                if (SetProperty(ref deviceRole, value))
                {
                    OnDeviceRoleChanged();
                }
            }
        }

        string auxSourceFilePath;
        public string AuxSourceFilePath
        {
            get { return auxSourceFilePath; }
            set { SetProperty(ref auxSourceFilePath, value); }
        }

        string auxReferenceFilePath;
        public string AuxReferenceFilePath
        {
            get { return auxReferenceFilePath; }
            set { SetProperty(ref auxReferenceFilePath, value); }
        }

        public void OnDeviceRoleChanged()
        {
            SetDefaultFiles();
        }
        #endregion

        #region Public Overidden Properties

        /// <summary>
        /// Return a friendly string to identify which external device is being used in this task.
        /// </summary>
        public override string ExternalDeviceFriendlyName
        {
            get
            {
                string externalDeviceName = string.Empty;

                switch (SelectedExternalDevice)
                {
                    case ExternalDevice.LocalDuplex:
                        // The channel index is displayed one-based, so index 0 shows as "channel
                        // 1".
                        externalDeviceName = string.Format("Duplex task on channel {0}", ExternalDeviceChannelIndex + 1);
                        break;

                    case ExternalDevice.RemoteDuplex:
                        externalDeviceName = "Duplex task on remote unit";
                        break;

                    default:
                        break;
                }

                return externalDeviceName;
            }
        }

        /// <summary>
        /// Return a friendly string to identify which type of external device is being used in this task.
        /// </summary>
        public override string ExternalDeviceTypeFriendlyName
        {
            get 
            {
                // Names the counterpart device, so role A reports "Device B".
                switch (DeviceRole)
                {
                    case DuplexRole.DEVICE_A:
                        return "Device B";
                    case DuplexRole.DEVICE_B:
                        return "Device A";
                    default:
                        return "Neither Type";
                }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public AQFullDuplexTaskDescriptor()
        {
            SelectedExternalDevice = Welsaro.Components.TaskFramework.ExternalDevice.RemoteDuplex;

            // Set default property values
            DeviceRole = DuplexRole.DEVICE_A;
            // Scenario may already hold this value, in which case the setter does not fire. The
            // call to SetDefaultFiles at the end therefore applies the defaults regardless.
            Scenario = DuplexScenario.SILENT_ECHO;
            AuxReferenceFilePath = string.Empty;
            AuxSourceFilePath = string.Empty;

            UseDefaultValues = true;

            NeedsAudioServer = false;

            CanRevertToIncomplete = false;

            TaskType = TaskType.AQ_FULL_DUPLEX;
            FriendlyTaskTypeName = "Full-Duplex";
            FriendlySummaryTaskTypeName = "Full-Duplex";
            AvailableExternalDevices = new ExternalDevice[] {
                ExternalDevice.LocalDuplex,
                ExternalDevice.RemoteDuplex
            };

            SetDefaultFiles();
        }

        /// <summary>
        /// Constructor, will parse the given XElement in to a new AQFullDuplexTaskDescriptor.
        /// </summary>
        /// <param name="element">XElement to parse in to a full task descriptor.</param>
        protected AQFullDuplexTaskDescriptor(XElement element)
        {
            // This is for deserializing a task descriptor from xml.
            SelectedExternalDevice = ExternalDevice.RemoteDuplex;
            // This does not chain to the default constructor, so role, scenario and paths come
            // only from Parse.
            this.Parse(element);
        }

        /// <summary>
        /// Constructor, will parse the given metadata data dictionary in to a new AQFullDuplexTaskDescriptor.
        /// </summary>
        /// <param name="descriptorDefinitions">Dictionary of metadata that describes a task desriptor.</param>
        protected AQFullDuplexTaskDescriptor(Dictionary<string, string> descriptorDefinitions)
            : this()
        {
            // This is for parsing a task descriptor from Test Plan metadata
            AuxReferenceFilePath = string.Empty;
            // Path keys missing from the metadata keep whatever defaults the Scenario and
            // DeviceRole setters apply during Parse.
            AuxSourceFilePath = string.Empty;

            this.Parse(descriptorDefinitions);
        }
        #endregion

        #region Public Methods: Parsing, Creation, Replication, and Data Analysis

        /// <summary>
        /// Handle the xml deserialization. This should contain the parsing todo within a task framework paradigm.
        /// </summary>
        /// <param name="element">XElement to parse from</param>
        public override void Parse(XElement element)
        {
            base.Parse(element);

            // Paths are cleared before the fields are read. A later "scenario" or "devicerole"
            // field that changes the value resets the paths to defaults. A path field therefore
            // only survives if it comes after those fields.
            AuxReferenceFilePath = string.Empty;
            AuxSourceFilePath = string.Empty;

            foreach (XElement descriptorField in element.Elements("descriptorfield"))
            {
                var valueAttribute = descriptorField.Attribute("value");

                switch (descriptorField.Attribute("name").Value)
                {
                    case "scenario":
                        // Enum.Parse throws on an unknown or differently-cased name.
                        Scenario = (DuplexScenario)Enum.Parse(typeof(DuplexScenario), valueAttribute.Value);
                        break;
                    case "devicerole":
                        DeviceRole = (DuplexRole)Enum.Parse(typeof(DuplexRole), valueAttribute.Value);
                        break;
                    case "auxsourcefilepath":
                        AuxSourceFilePath = valueAttribute.Value;
                        break;
                    case "auxreffilepath":
                        AuxReferenceFilePath = valueAttribute.Value;
                        break;
                }
            }
        }

        internal override Dictionary<string, string> GetExtendedMetaData()
        {
            return new Dictionary<string, string>()
            {
                { "Scenario", Enum.GetName(typeof(DuplexScenario), Scenario) },
                { "DeviceRole", Enum.GetName(typeof(DuplexRole), DeviceRole) },
                { "AuxSourceFilePath", AuxSourceFilePath },
                { "AuxRefFilePath", AuxReferenceFilePath }
            };
        }

        /// <summary>
        /// Setup the task descriptor from metadata (when the Descriptor Definitions were parsed from a Test Plan).
        /// </summary>
        /// <param name="metadata">Reference in to Dictionary of metadata KVP's</param>
        public override void Parse(Dictionary<string, string> metadata)
        {
            // first pull data from base...
            base.Parse(metadata);

            // Scenario and DeviceRole are applied before the paths, so explicit paths in the
            // metadata override the defaults their setters install.
            if (metadata.ContainsKey("Scenario"))
            {
                Scenario = (DuplexScenario)Enum.Parse(typeof(DuplexScenario), metadata["Scenario"]);
            }

            if (metadata.ContainsKey("DeviceRole"))
            {
                DeviceRole = (DuplexRole)Enum.Parse(typeof(DuplexRole), metadata["DeviceRole"]);
            }

            if (metadata.ContainsKey("AuxSourceFilePath"))
            {
                AuxSourceFilePath = metadata["AuxSourceFilePath"];
            }

            if (metadata.ContainsKey("AuxRefFilePath"))
            {
                AuxReferenceFilePath = metadata["AuxRefFilePath"];
            }
        }

        /// <summary>
        /// Will generate a relative descriptor or this descriptor if the external device is a local (relative) external device.
        /// Else null.
        /// </summary>
        /// <param name="localTargetIndex">This index (rerfence to OLST index or external device channel index) to use in wiring the relative task based off of the external device channel index that the task descriptor was initialized with.</param>
        /// <returns>Newly minted relative task descriptor or null.</returns>
        public override TaskDescriptor GetComplimentaryTaskDescriptor(uint localTargetIndex)
        {
            // Only a local relative task gets a complement, and a remote one returns null.
            if (this.SelectedExternalDevice == ExternalDevice.LocalDuplex)
            {
                // want to create a complimentary task descriptor...
                AQFullDuplexTaskDescriptor compDuplexTask = new AQFullDuplexTaskDescriptor();

                // Set the standard values per the TaskDescriptor interface, complimentary.
                compDuplexTask.ExternalDeviceChannelIndex = localTargetIndex;
                compDuplexTask.SelectedExternalDevice = ExternalDevice.LocalDuplex;

                // copy over the properties from this original task
                compDuplexTask.Scenario = this.Scenario;
                compDuplexTask.CycleCount = this.CycleCount;
                compDuplexTask.ScoringModel = this.ScoringModel;
                compDuplexTask.SampleRate = this.SampleRate;
                compDuplexTask.PolqaVersion = this.PolqaVersion;

                // Roles are swapped so the pair always forms A and B. Any other role keeps the
                // default DEVICE_A.
                switch (this.DeviceRole)
                {
                    case DuplexRole.DEVICE_A:
                        compDuplexTask.DeviceRole = DuplexRole.DEVICE_B;
                        break;
                    case DuplexRole.DEVICE_B:
                        compDuplexTask.DeviceRole = DuplexRole.DEVICE_A;
                        break;
                }

                return compDuplexTask;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// In CONVERSATION, each device's reference is the other device's source: A sends
        /// Conversation_1 and expects Conversation_2, and B the reverse. The silence and echo
        /// scenarios use no files, and NOISE_ECHO uses only a noise source. Unlisted scenarios
        /// leave the paths as they are.
        /// </summary>
        public void SetDefaultFiles()
        {
            LogTo.DebugFormat("SetDefaultFile...");

            switch (Scenario)
            {
                case DuplexScenario.CONVERSATION:
                    // A role other than A or B leaves both paths unchanged.
                    switch (DeviceRole)
                    {
                        case DuplexRole.DEVICE_A:
                            AuxReferenceFilePath = GetFullFilePath(DEFAULT_CONVERSATION_FILE_2);
                            AuxSourceFilePath = GetFullFilePath(DEFAULT_CONVERSATION_FILE_1);
                            break;
                        case DuplexRole.DEVICE_B:
                            AuxReferenceFilePath = GetFullFilePath(DEFAULT_CONVERSATION_FILE_1);
                            AuxSourceFilePath = GetFullFilePath(DEFAULT_CONVERSATION_FILE_2);
                            break;
                    }

                    break;
                case DuplexScenario.DUPLEX_SILENCE:
                case DuplexScenario.SILENT_ECHO:
                    AuxReferenceFilePath = string.Empty;
                    AuxSourceFilePath = string.Empty;
                    break;

                case DuplexScenario.NOISE_ECHO:
                    AuxSourceFilePath = GetFullFilePath(DEFAULT_NOISE_FILE);
                    AuxReferenceFilePath = string.Empty;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Only builds the path with a backslash separator. It neither checks that the file exists
        /// nor extracts it from resources.
        /// </summary>
        private static string GetFullFilePath(string fileName)
        {
            string executingAssemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            return string.Format("{0}\\Audio Files\\{1}", executingAssemblyDir, fileName);
        }

        #endregion

        private static readonly ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(AQFullDuplexTaskDescriptor).Name));
    }
}
