namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Welsaro.Components.TaskFramework;
    using Welsaro.Components.TaskFramework.Channels;
    using Welsaro.Components.TaskFramework.Data;
    using Welsaro.Components.TaskFramework.Tasks;
    using Welsaro.Components.Tasks.AudioQuality.Model.DataCompleters;

    public partial class AQPTTTaskDescriptor : AQTaskDescriptor
    {
        #region private fields

        /// <summary>
        /// Settings of a PTT test task. Each property assigns through SetProperty.
        /// </summary>
        PTTRole unitRole;
        PTTScenario scenario;
        string pTTDeviceAddress;
        PTTRole deviceRole;
        PTTTarget target;
        string targetDeviceAddress;
        uint redialWaitTimeSeconds;

        #endregion

        #region Public Properties

        public PTTRole UnitRole
        {
            get { return unitRole; }
            set { SetProperty(ref unitRole, value); }
        }

        public PTTScenario Scenario
        {
            get { return scenario; }
            set { SetProperty(ref scenario, value); }
        }

        public string PTTDeviceAddress
        {
            get { return pTTDeviceAddress; }
            set { SetProperty(ref pTTDeviceAddress, value); }
        }

        public PTTRole DeviceRole
        {
            get { return deviceRole; }
            // Only an actual role change runs OnDeviceRoleChanged.
            set { if (SetProperty(ref deviceRole, value))
                { OnDeviceRoleChanged(); }
            }
        }

        public PTTTarget Target
        {
            get { return target; }
            set { SetProperty(ref target, value); }
        }

        public string TargetDeviceAddress
        {
            get { return targetDeviceAddress; }
            set { SetProperty(ref targetDeviceAddress, value); }
        }

        public uint RedialWaitTimeSeconds
        {
            get { return redialWaitTimeSeconds; }
            set { SetProperty(ref redialWaitTimeSeconds, value); }
        }

        #endregion

        public void OnDeviceRoleChanged()
        {
            UpdateExternalDevice();
        }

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
                    case ExternalDevice.PTT_LOCAL_SOURCE:
                        // The channel index is displayed one-based, so index 0 shows as "channel
                        // 1".
                        externalDeviceName = string.Format("PTT Source task on channel {0}", ExternalDeviceChannelIndex + 1);
                        break;

                    case ExternalDevice.PTT_LOCAL_TARGET:
                        externalDeviceName = string.Format("PTT Target task on channel {0}", ExternalDeviceChannelIndex + 1);
                        break;

                    case ExternalDevice.PTT_REMOTE_SOURCE:
                        externalDeviceName = string.Format("PTT Source task on remote unit");
                        break;

                    case ExternalDevice.PTT_REMOTE_TARGET:
                        externalDeviceName = string.Format("PTT Target task on remote unit");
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
                // Names the counterpart device, so a SOURCE task reports the target device.
                switch (DeviceRole)
                {
                    case PTTRole.SOURCE:
                        return "PTT Target Device";
                    case PTTRole.TARGET:
                        return "PTT Source Device";
                    default:
                        return string.Empty;
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public AQPTTTaskDescriptor()
        {
            CanRevertToIncomplete = false; // there are no valid unparsed states for this task

            TaskType = TaskType.AQ_PTT;
            // These names use Scenario as it stands before SetDefaultValues runs. Later changes to
            // Scenario do not update them.
            FriendlyTaskTypeName = "PTT" + this.Scenario.ToString();
            FriendlySummaryTaskTypeName = "PTT" + this.Scenario.ToString();
            FriendlyTaskClassName = "PTT" + this.Scenario.ToString();

            this.NeedsAudioServer = false;

            SetDefaultValues();
        }

        /// <summary>
        /// Constructor, will parse the given XElement in to a new AQPTTTaskDescriptor.
        /// </summary>
        /// <param name="element">XElement to parse in to a full task descriptor.</param>
        protected AQPTTTaskDescriptor(XElement element) : this()
        {
            // This is for deserializing a task descriptor from xml.
            this.Parse(element);
        }

        /// <summary>
        /// Constructor, will parse the given metadata data dictionary in to a new AQPTTTaskDescriptor.
        /// </summary>
        /// <param name="descriptorDefinitions">Dictionary of metadata that describes a task desriptor.</param>
        protected AQPTTTaskDescriptor(Dictionary<string, string> descriptorDefinitions)
            : this()
        {
            // This is for parsing a task descriptor from Test Plan metadata
            SetDefaultValues();

            this.Parse(descriptorDefinitions);
        }
                
        public static AQPTTTaskDescriptor CreateNewAQPTTTaskDescriptor()
        {
            return new AQPTTTaskDescriptor();
        }

        public static AQPTTTaskDescriptor CreateNewAQPTTTaskDescriptor(XElement element)
        {
            return new AQPTTTaskDescriptor(element);
        }

        public static AQPTTTaskDescriptor CreateNewAQPTTTaskDescriptor(Dictionary<string, string> descriptorDefinitions)
        {
            return new AQPTTTaskDescriptor(descriptorDefinitions);
        }

        /// <summary>
        /// Group calls and latency run without an external device. Call setup time and any unlisted
        /// scenario need one.
        /// </summary>
        public override bool NeedsExternalDevice
        {
            get
            {
                switch (this.Scenario)
                {
                    case PTTScenario.GROUP_CALL:
                    case PTTScenario.GROUP_CALL_LOAD_TEST:
                    case PTTScenario.LATENCY:
                        return false;
                    case PTTScenario.CALL_SETUP_TIME:
                    default:
                        return true;
                }
            }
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
            // Every PTT field is reset first, so a field absent from the XML takes its default
            // rather than keeping a previous value.
            SetDefaultValues();

            foreach (XElement descriptorField in element.Elements("descriptorfield"))
            {
                var valueAttribute = descriptorField.Attribute("value");

                switch (descriptorField.Attribute("name").Value)
                {
                    case "pttdeviceaddress":
                        this.PTTDeviceAddress = valueAttribute.Value;
                        break;
                    case "target":
                        this.Target = (PTTTarget)System.Enum.Parse(typeof(PTTTarget), valueAttribute.Value);
                        break;
                    case "devicerole":
                        this.DeviceRole = (PTTRole)System.Enum.Parse(typeof(PTTRole), valueAttribute.Value);
                        break;
                    case "scenario":
                        this.Scenario = (PTTScenario)System.Enum.Parse(typeof(PTTScenario), valueAttribute.Value);
                        break;
                    case "redialwaittimeseconds":
                        // uint.Parse throws on negative or non-numeric text.
                        this.RedialWaitTimeSeconds = uint.Parse(valueAttribute.Value);
                        break;
                    case "targetdeviceaddress":
                        this.TargetDeviceAddress = valueAttribute.Value;
                        break;
                    case "unitrole":
                        this.UnitRole = (PTTRole)System.Enum.Parse(typeof(PTTRole), valueAttribute.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// These keys are the ones Parse(Dictionary) reads, so the metadata round-trips.
        /// </summary>
        internal override Dictionary<string, string> GetExtendedMetaData()
        {
            return new Dictionary<string, string>()
            {
                { "PTTDeviceAddress", PTTDeviceAddress },
                { "DeviceRole", System.Enum.GetName(typeof(PTTRole), DeviceRole) },
                { "Target", System.Enum.GetName(typeof(PTTTarget), Target) },
                { "Scenario", System.Enum.GetName(typeof(PTTScenario), Scenario) },
                { "TargetDeviceAddress", TargetDeviceAddress },
                { "RedialWaitTimeSeconds", RedialWaitTimeSeconds.ToString() },
                { "UnitRole", System.Enum.GetName(typeof(PTTRole), UnitRole) }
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

            // Not yet supporting flex targets (i.e. user passing back target device address
            if (metadata.ContainsKey("PTTDeviceAddress"))
            {
                // Unlike the XML path, this Parse does not reset first. Missing DeviceRole, Target
                // and Scenario keys keep their current values. Missing TargetDeviceAddress,
                // RedialWaitTimeSeconds and UnitRole fall back to empty, 10 and TARGET.
                PTTDeviceAddress = metadata["PTTDeviceAddress"];
            }
            // just in case something screwy happened (devicemanager not passing back address, default to something)
            if (string.IsNullOrEmpty(PTTDeviceAddress))
            {
                // Normalising null to empty keeps the address usable by PTTManager, which trims it
                // during device lookup.
                PTTDeviceAddress = string.Empty;
            }

            if (metadata.ContainsKey("DeviceRole"))
            {
                DeviceRole = (PTTRole)System.Enum.Parse(typeof(PTTRole), metadata["DeviceRole"]);
            }
            if (metadata.ContainsKey("Target"))
            {
                Target = (PTTTarget)System.Enum.Parse(typeof(PTTTarget), metadata["Target"]);
            }
            if (metadata.ContainsKey("Scenario"))
            {
                Scenario = (PTTScenario)System.Enum.Parse(typeof(PTTScenario), metadata["Scenario"]);
            }
            if (metadata.ContainsKey("TargetDeviceAddress"))
            {
                TargetDeviceAddress = metadata["TargetDeviceAddress"];
            }
            else
            {
                TargetDeviceAddress= string.Empty;
            }

            if (metadata.ContainsKey("RedialWaitTimeSeconds"))
            {
                RedialWaitTimeSeconds = uint.Parse(metadata["RedialWaitTimeSeconds"]);
            }
            else
            {
                RedialWaitTimeSeconds = 10;
            }

            if (metadata.ContainsKey("UnitRole"))
            {
                UnitRole = (PTTRole)System.Enum.Parse(typeof(PTTRole), metadata["UnitRole"]);
            }
            else
            {
                UnitRole = PTTRole.TARGET;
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
            AQPTTTaskDescriptor destination = null;

            // Remote relative tasks get no complement, and null is returned.
            if (this.SelectedExternalDevice == ExternalDevice.PTT_REMOTE_TARGET ||
                this.SelectedExternalDevice == ExternalDevice.PTT_REMOTE_SOURCE)
            {
                // Don't want a trivial or missing "complimentary" task in this case!
                return destination;
            }

            // The complement takes the opposite role, and its external device points back at this
            // task. A SOURCE task yields a TARGET task whose external device is
            // PTT_SOURCE_LOCAL_RELATIVE.
            switch (this.DeviceRole)
            {
                case PTTRole.SOURCE:
                    // want to create a complimentary (target task)
                    destination = CreateNewAQPTTTaskDescriptor();

                    // update the device role to TARGET from (SOURCE or UNSPECIFIED).
                    destination.DeviceRole = PTTRole.TARGET;

                    // set the external device
                    destination.SelectedExternalDevice = ExternalDevice.PTT_LOCAL_SOURCE;
                    break;
                case PTTRole.TARGET:
                    // source task
                    destination = CreateNewAQPTTTaskDescriptor();

                    // update the device role to SOURCE from (TARGET or UNSPECIFIED).
                    destination.DeviceRole = PTTRole.SOURCE;

                    // set the external device
                    destination.SelectedExternalDevice = ExternalDevice.PTT_LOCAL_TARGET;
                    break;
            }

            // Only unit role, scenario and redial wait are copied. The addresses and Target keep
            // their defaults, and the complement is wired to localTargetIndex.
            destination.UnitRole = this.UnitRole;
            destination.Scenario = this.Scenario;
            destination.RedialWaitTimeSeconds = this.RedialWaitTimeSeconds;

            // Set the standard values per the TaskDescriptor interface, complimentary.
            destination.ExternalDeviceChannelIndex = localTargetIndex;

            return destination;
        }

        /// <summary>
        /// Assigns the defaults in this order. SelectedExternalDevice comes after DeviceRole, so
        /// its value here holds over anything the role-change handler assigns.
        /// </summary>
        private void SetDefaultValues()
        {
            // Handle defaults
            PTTDeviceAddress = string.Empty;
            DeviceRole = PTTRole.TARGET;
            this.Target = Welsaro.Components.Tasks.AudioQuality.Model.PTTTarget.CONTACT;
            this.Scenario = Welsaro.Components.Tasks.AudioQuality.Model.PTTScenario.CONTACT_MOBILITY;
            this.SelectedExternalDevice = ExternalDevice.PTT_REMOTE_SOURCE;
            this.TargetDeviceAddress = string.Empty;
            this.RedialWaitTimeSeconds = 10;
            this.UnitRole = PTTRole.TARGET;
        }

        /// <summary>
        /// Data completion is delegated to PTTDataCompleter, together with this descriptor and all
        /// channel loggers.
        /// </summary>
        public override DataCompletionResult CompleteData(TaskChannelLogger logger, List<TaskChannelLogger> allLoggers)
        {
            return PTTDataCompleter.CompleteData(this, logger, allLoggers);
        }

        #endregion
    } // class
} // namespace
