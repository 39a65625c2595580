/*
 * Holds the settings of a call performance task (attempts, timeouts, dialled numbers, scoring,
 * audio file paths, SCO packet settings, sample rate) and keeps its display names and allowed
 * external devices in step with its flags. OnTaskTypeChanged maps the TaskType to a TaskFlags
 * combination and a default external device. BuildDescriptors then derives the friendly names, the
 * edit-view title and the device list from those flags. Settings are read by the two Parse
 * overloads, from XML descriptorfield elements or from a string dictionary, and are written out
 * through MetaData. For the two-phone types, GetComplimentaryTaskDescriptor builds the matching
 * descriptor for the other phone and shares timing values through Update.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.TaskExtensions;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Data;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;

using Miroria.Components.Hardware.Enums;

namespace Welsaro.Nomad.Data.TaskDescriptors
{
    /// <summary>
    /// CPT task descriptor
    /// </summary>
    public sealed class CallPerformanceTaskDescriptor : TaskDescriptor
    {
        #region Properties

        /// <summary>
        /// Gets or sets the number of attempts.
        /// </summary>
        /// <value>
        /// The number of attempts.
        /// </value>
        private int attempts;
        /// <summary>
        /// Number of calls in the task, 100 by default. EstimatedTaskTime multiplies the time per
        /// call plus the wait by this count.
        /// </summary>
        public int Attempts
        {
            get
            {
                return attempts;
            }

            set
            {
                this.SetProperty(ref attempts, value, nameof(Attempts));
            }
        }

        /// <summary>
        /// Gets or sets the access timeout in seconds.
        /// </summary>
        /// <value>
        /// The access timeout in seconds.
        /// </value>
        private int accessTimeoutSeconds;
        /// <summary>
        /// Seconds allowed for call setup. EstimatedCallTime adds it to DurationSeconds only when
        /// CallInitMode is PhoneToNomad, so with the default NomadToPhone it does not lengthen the
        /// estimate.
        /// </summary>
        public int AccessTimeoutSeconds
        {
            get
            {
                return accessTimeoutSeconds;
            }

            set
            {
                this.SetProperty(ref accessTimeoutSeconds, value, nameof(AccessTimeoutSeconds));
            }
        }

        /// <summary>
        /// Gets or sets the duration in seconds.
        /// </summary>
        /// <value>
        /// The duration in seconds.
        /// </value>
        private int durationSeconds;
        public int DurationSeconds
        {
            get
            {
                return durationSeconds;
            }

            set
            {
                this.SetProperty(ref durationSeconds, value, nameof(DurationSeconds));
            }
        }

        /// <summary>
        /// Gets or sets the wait duration in seconds.
        /// </summary>
        /// <value>
        /// The wait duration in seconds.
        /// </value>
        private int waitDurationSeconds;
        /// <summary>
        /// Pause between calls. The task-time estimate subtracts one wait from the total, so 100
        /// attempts count 99 pauses.
        /// </summary>
        public int WaitDurationSeconds
        {
            get
            {
                return waitDurationSeconds;
            }

            set
            {
                this.SetProperty(ref waitDurationSeconds, value, nameof(WaitDurationSeconds));
            }
        }

        /// <summary>
        /// Gets or sets the number to dial.
        /// </summary>
        /// <value>
        /// The number to dial.
        /// </value>
        private string numberToDial;
        /// <summary>
        /// The constructor does not set it, so it stays null until a caller or Parse(Dictionary)
        /// assigns it, and MetaData reports null until then. Parse(XElement) has no key for it.
        /// </summary>
        public string NumberToDial
        {
            get
            {
                return numberToDial;
            }

            set
            {
                this.SetProperty(ref numberToDial, value, nameof(NumberToDial));
            }
        }

        /// <summary>
        /// Gets or sets the number dialing from.
        /// </summary>
        /// <value>
        /// The number dialing from.
        /// </value>
        private string numberDialingFrom;
        /// <summary>
        /// Like NumberToDial, it is null until assigned and is read back only from the dictionary
        /// form.
        /// </summary>
        public string NumberDialingFrom
        {
            get
            {
                return numberDialingFrom;
            }

            set
            {
                this.SetProperty(ref numberDialingFrom, value, nameof(NumberDialingFrom));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [scoring enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [scoring enabled]; otherwise, <c>false</c>.
        /// </value>
        private bool scoringEnabled;
        public bool ScoringEnabled
        {
            get
            {
                return scoringEnabled;
            }

            set
            {
                this.SetProperty(ref scoringEnabled, value, nameof(ScoringEnabled));
            }
        }

        /// <summary>
        /// Gets or sets the scoring algorithm.
        /// </summary>
        /// <value>
        /// The scoring algorithm.
        /// </value>
        private ScoreModel scoringAlgorithm;
        public ScoreModel ScoringAlgorithm
        {
            get
            {
                return scoringAlgorithm;
            }

            set
            {
                this.SetProperty(ref scoringAlgorithm, value, nameof(ScoringAlgorithm));
            }
        }
        
        /// <summary>
        /// Gets or sets the polqa version.
        /// </summary>
        /// <value>
        /// The polqa version.
        /// </value>
        private string polqaVersion;
        /// <summary>
        /// Defaults to "V2" and is copied unchanged into the descriptor built by
        /// GetComplimentaryTaskDescriptor.
        /// </summary>
        public string PolqaVersion
        {
            get
            {
                return polqaVersion;
            }
            set
            {
                this.SetProperty(ref polqaVersion, value, nameof(PolqaVersion));
            }
        }

        /// <summary>
        /// Gets or sets the task.
        /// </summary>
        /// <value>
        /// The task.
        /// </value>
        private TaskFlags _task;

        /// <summary>
        /// Flag set that drives the display names, the device list and NeedsExternalDevice.
        /// UpdateTaskTypeChanged assigns it for the four call performance types.
        /// </summary>
        public TaskFlags Task
        {
            get
            {
                return _task;
            }
            set
            {
                // BuildDescriptors reruns only when SetProperty returns true. Otherwise the names
                // and device list are not rebuilt from this setter.
                if (this.SetProperty(ref _task, value, nameof(Task)))
                {
                    OnTaskChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [disable answering].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [disable answering]; otherwise, <c>false</c>.
        /// </value>
        private bool disableAnswering;
        public bool DisableAnswering
        {
            get
            {
                return disableAnswering;
            }

            set
            {
                this.SetProperty(ref disableAnswering, value, nameof(DisableAnswering));
            }
        }

        /// <summary>
        /// Gets or sets the call init mode.
        /// </summary>
        /// <value>
        /// The call init mode.
        /// </value>
        private CallInitMode callInitMode;

        /// <summary>
        /// NomadToPhone by default; PhoneToNomad makes the call-time estimate include
        /// AccessTimeoutSeconds. It is read from the XML key initmode or the dictionary key
        /// CallInitMode.
        /// </summary>
        public CallInitMode CallInitMode
        {
            get
            {
                return callInitMode;
            }
            set
            {
                this.SetProperty(ref callInitMode, value, nameof(CallInitMode));
            }
        }

        /// <summary>
        /// The source file path
        /// </summary>
        private string sourceFilePath;
        /// <summary>
        /// Gets or sets the source file path.
        /// </summary>
        /// <value>
        /// The source file path.
        /// </value>
        public string SourceFilePath
        {
            get
            {
                return sourceFilePath;
            }
            set
            {
                this.SetProperty(ref sourceFilePath, value, nameof(SourceFilePath));
            }
        }

        /// <summary>
        /// The reference file path
        /// </summary>
        private string referenceFilePath;
        /// <summary>
        /// Gets or sets the reference file path.
        /// </summary>
        /// <value>
        /// The reference file path.
        /// </value>
        public string ReferenceFilePath
        {
            get
            {
                return referenceFilePath;
            }
            set
            {
                this.SetProperty(ref referenceFilePath, value, nameof(ReferenceFilePath));
            }
        }

        /// <summary>
        /// Gets or sets the SCO packet type.
        /// </summary>
        /// <value>
        /// The SCO packet type.
        /// </value>
        private ScoPacketType scoPacketType;
        public ScoPacketType ScoPacketType
        {
            get
            {
                return scoPacketType;
            }

            set
            {
                this.SetProperty(ref scoPacketType, value, nameof(ScoPacketType));
            }
        }

        /// <summary>
        /// The bit mask sco packet type
        /// </summary>
        private ushort bitMaskScoPacketType;
        /// <summary>
        /// Gets or sets the type of the bit mask sco packet.
        /// </summary>
        /// <value>
        /// The type of the bit mask sco packet.
        /// </value>
        public ushort BitMaskScoPacketType
        {
            get
            {
                return bitMaskScoPacketType;
            }
            set
            {
                this.SetProperty(ref bitMaskScoPacketType, value, nameof(BitMaskScoPacketType));
            }
        }

        private string _taskEditViewDescription;
        /// <summary>
        /// BuildDescriptors rewrites it as the friendly type name plus " Task Setup", e.g. "Mobile
        /// Originated with Voice Quality Task Setup" for CPMOVQ.
        /// </summary>
        public string TaskEditViewDescription { get { return _taskEditViewDescription; } set { this.SetProperty(ref this._taskEditViewDescription, value, nameof(TaskEditViewDescription)); } }

        /// <summary>
        /// Gets or sets the sample rate.
        /// </summary>
        /// <value>
        /// The sample rate.
        /// </value>
        private AudioSampleRate sampleRate;
        /// <summary>
        /// Rate8kHz by default. Only the dictionary form reads it back, by enum name.
        /// </summary>
        public AudioSampleRate SampleRate
        {
            get
            {
                return sampleRate;
            }

            set
            {
                this.SetProperty(ref sampleRate, value, nameof(SampleRate));
            }
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Called when [task changed].
        /// </summary>
        private void OnTaskChanged()
        {
            // Runs after each change to Task that SetProperty accepts, so the names and device
            // list follow the new flags.
            BuildDescriptors();
        }

        /// <summary>
        /// Called when [task changed].
        /// </summary>
        protected override void OnTaskTypeChanged()
        {
            // UpdateTaskTypeChanged runs first because BuildDescriptors reads the Task flags it
            // assigns. For a TaskType outside its four cases, Task is not reassigned, so this
            // explicit call is what refreshes the names. For the four cases the rebuild may happen
            // twice, which gives the same result because BuildDescriptors starts from empty
            // strings.
            UpdateTaskTypeChanged();
            BuildDescriptors();
        }

        private void UpdateTaskTypeChanged()
        {
            // The coordinator is set as the default before the switch. The two mobile-to-mobile
            // types and any unhandled type keep it, while the two single-phone types replace it
            // with NONE.
            this.SelectedExternalDevice = Welsaro.Components.TaskFramework.ExternalDevice.MobileToMobileCoordinator;

            switch (this.TaskType)
            {
                case TaskType.CPMOVQ:
                    this.SelectedExternalDevice = Welsaro.Components.TaskFramework.ExternalDevice.NONE;
                    this.Task = TaskFlags.Mobile | TaskFlags.MobileOriginated | TaskFlags.VoiceQuality;
                    break;
                case TaskType.CPMTVQ:
                    this.SelectedExternalDevice = Welsaro.Components.TaskFramework.ExternalDevice.NONE;
                    // Unlike the other three types, this one has no VoiceQuality flag. For a
                    // terminated task, BuildDescriptors omits the voice quality suffix either way.
                    this.Task = TaskFlags.Mobile | TaskFlags.MobileTerminated;
                    break;
                case TaskType.CPMO2MTVQ:
                    this.Task = TaskFlags.Mobile | TaskFlags.MobileToMobile | TaskFlags.MobileOriginated | TaskFlags.VoiceQuality;
                    break;
                case TaskType.CPMT2MOVQ:
                    this.Task = TaskFlags.Mobile | TaskFlags.MobileToMobile | TaskFlags.MobileTerminated | TaskFlags.VoiceQuality;
                    break;
            }
        }

        /// <summary>
        /// Builds the descriptors.
        /// </summary>
        private void BuildDescriptors()
        {
            // Example: CPMO2MTVQ flags give "Mobile" + " to Mobile" + " Originated" + " with Voice
            // Quality", with devices MobileToMobileCoordinator, MobileToMobile, HAC and Auto.
            // CPMT2MOVQ gives "Mobile to Mobile Terminated" with MobileToMobileCoordinator,
            // MobileToMobileSlave and HeadsetSlave. CPMOVQ gives "Mobile Originated with Voice
            // Quality" with only NONE.
            List<Welsaro.Components.TaskFramework.ExternalDevice> availableExternalDevices = new List<Welsaro.Components.TaskFramework.ExternalDevice>();
            // Names are built by appending, so they are cleared first; without this, each rebuild
            // would append onto the previous name.
            this.FriendlyTaskTypeName = string.Empty;
            this.TaskEditViewDescription = string.Empty;
            if (Task.HasFlag(TaskFlags.Mobile))
            {
                this.FriendlyTaskTypeName += "Mobile";
                // The class names are set only when the Mobile flag is present; otherwise they
                // keep their earlier values.
                this.FriendlySummaryTaskClassName = "CP";
                this.FriendlyTaskClassName = "Call Performance";
            }

            if (Task.HasFlag(TaskFlags.MobileToMobile))
            {
                this.FriendlyTaskTypeName += " to Mobile";
                availableExternalDevices.Add(ExternalDevice.MobileToMobileCoordinator);

                // Originated is tested first, so if both direction flags were set, the originating
                // device list would be used.
                if (Task.HasFlag(TaskFlags.MobileOriginated))
                {
                    availableExternalDevices.Add(ExternalDevice.MobileToMobile);
                    availableExternalDevices.Add(ExternalDevice.HAC);
                    availableExternalDevices.Add(ExternalDevice.Auto);
                }
                else if (Task.HasFlag(TaskFlags.MobileTerminated))
                {
                    availableExternalDevices.Add(ExternalDevice.MobileToMobileSlave);
                    availableExternalDevices.Add(ExternalDevice.HeadsetSlave);
                }
            }
            else
            {
                // Single-phone tasks offer only NONE, matching the NONE that UpdateTaskTypeChanged
                // selects for them.
                availableExternalDevices.Add(ExternalDevice.NONE);
            }

            if (Task.HasFlag(TaskFlags.MobileOriginated))
            {
                this.FriendlyTaskTypeName += " Originated";
            }
            else if (Task.HasFlag(TaskFlags.MobileTerminated))
            {
                this.FriendlyTaskTypeName += " Terminated";
            }

            // The suffix is skipped for terminated tasks even when VoiceQuality is set, as with
            // CPMT2MOVQ.
            if (Task.HasFlag(TaskFlags.VoiceQuality) == true && Task.HasFlag(TaskFlags.MobileTerminated) == false)
            {
                this.FriendlyTaskTypeName += " with Voice Quality";
            }

            this.FriendlySummaryTaskTypeName = this.FriendlyTaskTypeName;
            TaskEditViewDescription = this.FriendlyTaskTypeName + " Task Setup";
            this.AvailableExternalDevices = availableExternalDevices.ToArray();

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CallPerformanceTaskDescriptor" /> class.
        /// </summary>
        public CallPerformanceTaskDescriptor()
        {
            CanRevertToIncomplete = true;
            // CPMOVQ is the starting type: once UpdateTaskTypeChanged has run, it means the
            // Mobile, MobileOriginated and VoiceQuality flags with no external device.
            this.TaskType = TaskType.CPMOVQ;

            this.IsUserConfigurable = true;
            this.AllowEmail = true;

            // With these defaults and NomadToPhone, EstimatedTaskTime is (60 + 30) × 100 − 30 =
            // 8970 seconds, because the access timeout is not counted.
            this.Attempts = 100;
            this.AccessTimeoutSeconds = 45;
            this.DurationSeconds = 60;
            this.WaitDurationSeconds = 30;

            this.DefaultAudioInterface = Welsaro.Components.TaskFramework.Devices.AudioInterface.NomadAudioCS;

            this.CallInitMode = CallInitMode.NomadToPhone;
            this.ExternalDeviceChannelIndex = 0;

            // BuildDescriptors is called explicitly so the names and device list exist for the
            // starting flags whether or not a type-change notification has already built them.
            this.BuildDescriptors();
            // Paths start as empty strings rather than null, so MetaData and the complementary
            // descriptor carry an empty value.
            this.SourceFilePath = string.Empty;
            this.ReferenceFilePath = string.Empty;
            this.ScoPacketType = ScoPacketType.Mask549;
            this.BitMaskScoPacketType = 64575;
            this.ScoringAlgorithm = ScoreModel.Auto;

            this.DeviceRestriction = string.Empty;
            this.SampleRate = Welsaro.Components.TaskFramework.Devices.AudioSampleRate.Rate8kHz;
            this.ProbePairId = string.Empty;
            this.PolqaVersion = "V2";
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets a value indicating whether [needs external device].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [needs external device]; otherwise, <c>false</c>.
        /// </value>
        public override bool NeedsExternalDevice
        {
            // True only for mobile-to-mobile flag sets such as CPMO2MTVQ and CPMT2MOVQ;
            // single-phone tasks report false.
            get { return this.Task.HasFlag(TaskFlags.MobileToMobile); }
        }

        /// <summary>
        /// Gets the x element.
        /// </summary>
        /// <returns></returns>
        public override XElement GetXElement()
        {
            return null;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public override TaskDescriptor Clone()
        {
            // MemberwiseClone copies every field by value, base class fields included. Any
            // reference-type field is therefore shared between the copy and the original rather
            // than duplicated.
            return (CallPerformanceTaskDescriptor)this.MemberwiseClone();
        }

        /// <summary>
        /// Parses the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        public override void Parse(XElement element)
        {
            // Only descriptorfield children that have both a name and a value attribute are read;
            // the others are skipped and the element is left unchanged. A value rejected by
            // bool.Parse, int.Parse, uint.Parse or Enum.Parse throws, and any fields read before
            // it stay set.
            foreach (XElement childElement in element.Elements("descriptorfield").Where(xElement => xElement.Attribute("name") != null && xElement.Attribute("value") != null))
            {
                XAttribute nameAttribute = childElement.Attribute("name");
                XAttribute valueAttribute = childElement.Attribute("value");

                // Names are lower-cased with the invariant culture, so "Attempts" and "attempts"
                // match, and unknown names are ignored. Fields with no case here, such as
                // TaskType, the dialled numbers, the scoring settings, ReferenceFilePath and
                // PolqaVersion, keep their current values.
                switch (nameAttribute.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture))
                {
                    case "disableanswering":
                        this.DisableAnswering = bool.Parse(valueAttribute.Value);
                        break;
                    case "attempts":
                        this.Attempts = int.Parse(valueAttribute.Value);
                        break;
                    case "accesstimeoutseconds":
                        this.AccessTimeoutSeconds = int.Parse(valueAttribute.Value);
                        break;
                    case "durationseconds":
                        this.DurationSeconds = int.Parse(valueAttribute.Value);
                        break;
                    // The XML key is waittimeseconds, while MetaData and the dictionary form use
                    // WaitDurationSeconds.
                    case "waittimeseconds":
                        this.WaitDurationSeconds = int.Parse(valueAttribute.Value);
                        break;
                    case "initmode":
                        this.CallInitMode = (CallInitMode)Enum.Parse(typeof(CallInitMode), valueAttribute.Value);
                        break;
                    case "sourcefilepath":
                        this.SourceFilePath = valueAttribute.Value;
                        break;
                    case "externaldevice":
                        this.SelectedExternalDevice = (Welsaro.Components.TaskFramework.ExternalDevice)Enum.Parse(typeof(Welsaro.Components.TaskFramework.ExternalDevice), valueAttribute.Value);
                        break;
                    case "externaldevicechannelindex":
                        this.ExternalDeviceChannelIndex = uint.Parse(valueAttribute.Value);
                        break;
                }
            }

        }

        /// <summary>
        /// Gets the meta data.
        /// </summary>
        /// <value>
        /// The meta data.
        /// </value>
        [XmlIgnore]
        public override Dictionary<string, string> MetaData
        {
            get
            {
                // A new dictionary is built on each read, so editing it does not change the
                // descriptor. Numbers are formatted with the invariant culture and enums by name,
                // matching what Parse(Dictionary) reads.
                return new Dictionary<string, string>
                {
                    { "TaskType", Enum.GetName(typeof(TaskType), this.TaskType) },
                    { "Attempts", Attempts.ToString(CultureInfo.InvariantCulture) },
                    { "AccessTimeoutSeconds", this.AccessTimeoutSeconds.ToString(CultureInfo.InvariantCulture) },
                    { "DurationSeconds", this.DurationSeconds.ToString(CultureInfo.InvariantCulture) },
                    { "WaitDurationSeconds", this.WaitDurationSeconds.ToString(CultureInfo.InvariantCulture) },
                    { "NumberToDial", this.NumberToDial },
                    { "NumberDialingFrom", this.NumberDialingFrom },
                    { "ScoringEnabled", this.ScoringEnabled.ToString(CultureInfo.InvariantCulture) },
                    { "ScoringAlgorithm", Enum.GetName(typeof(ScoreModel), this.ScoringAlgorithm) },
                    { "SelectedExternalDevice", Enum.GetName(typeof(Welsaro.Components.TaskFramework.ExternalDevice), this.SelectedExternalDevice) },
                    { "ExternalDeviceChannelIndex", this.ExternalDeviceChannelIndex.ToString(CultureInfo.InvariantCulture) },
                    { "CallInitMode", this.CallInitMode.ToString() },
                    { "AudioSampleRate", this.SampleRate.ToString() },
                    { "ReferenceFilePath", this.ReferenceFilePath },
                    { "SourceFilePath", this.SourceFilePath },
                    { "PolqaVersion", this.PolqaVersion }
                };
            }
        }

        /// <summary>
        /// Parses the specified metadata.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        public override void Parse(Dictionary<string, string> metadata)
        {
            // Every key is optional: a missing key leaves the current value in place. A present
            // but malformed value throws, after the earlier keys have already been applied.
            // TaskType comes first, so if the type change runs UpdateTaskTypeChanged and resets
            // SelectedExternalDevice, the device read further down still takes effect.
            if (metadata.ContainsKey("TaskType"))
            {
                this.TaskType = TaskDescriptorFactory.GetNewTaskType((TaskType)Enum.Parse(typeof(TaskType), metadata["TaskType"]));
            }

            if (metadata.ContainsKey("Attempts"))
            {
                this.Attempts = int.Parse(metadata["Attempts"]);
            }

            if (metadata.ContainsKey("AccessTimeoutSeconds"))
            {
                this.AccessTimeoutSeconds = int.Parse(metadata["AccessTimeoutSeconds"]);
            }

            if (metadata.ContainsKey("DurationSeconds"))
            {
                this.DurationSeconds = int.Parse(metadata["DurationSeconds"]);
            }

            if (metadata.ContainsKey("WaitDurationSeconds"))
            {
                this.WaitDurationSeconds = int.Parse(metadata["WaitDurationSeconds"]);
            }

            if (metadata.ContainsKey("NumberToDial"))
            {
                this.NumberToDial = metadata["NumberToDial"];
            }

            if (metadata.ContainsKey("NumberDialingFrom"))
            {
                this.NumberDialingFrom = metadata["NumberDialingFrom"];
            }

            if (metadata.ContainsKey("ScoringEnabled"))
            {
                this.ScoringEnabled = bool.Parse(metadata["ScoringEnabled"]);
            }

            if (metadata.ContainsKey("ScoringAlgorithm"))
            {
                this.ScoringAlgorithm = (ScoreModel)Enum.Parse(typeof(ScoreModel), metadata["ScoringAlgorithm"]);
            }

            // SelectedExternalDevice takes precedence; the ExternalDevice key is read only when it
            // is absent.
            if (metadata.ContainsKey("SelectedExternalDevice"))
            {
                this.SelectedExternalDevice = (Welsaro.Components.TaskFramework.ExternalDevice)Enum.Parse(typeof(Welsaro.Components.TaskFramework.ExternalDevice), metadata["SelectedExternalDevice"]);
            }
            else if (metadata.ContainsKey("ExternalDevice"))
            {
                this.SelectedExternalDevice = (Welsaro.Components.TaskFramework.ExternalDevice)Enum.Parse(typeof(Welsaro.Components.TaskFramework.ExternalDevice), metadata["ExternalDevice"]);
            }

            if (metadata.ContainsKey("ExternalDeviceChannelIndex"))
            {
                this.ExternalDeviceChannelIndex = Convert.ToUInt32(metadata["ExternalDeviceChannelIndex"]);
            }

            if (metadata.ContainsKey("CallInitMode"))
            {
                this.CallInitMode = (CallInitMode)Enum.Parse(typeof(CallInitMode), metadata["CallInitMode"]);
            }

            if (metadata.ContainsKey("AudioSampleRate"))
            {
                this.SampleRate = (Welsaro.Components.TaskFramework.Devices.AudioSampleRate)Enum.Parse(typeof(Welsaro.Components.TaskFramework.Devices.AudioSampleRate), metadata["AudioSampleRate"]);
            }

            if (metadata.ContainsKey("ReferenceFilePath"))
            {
                this.ReferenceFilePath = metadata["ReferenceFilePath"];
            }

            if (metadata.ContainsKey("SourceFilePath"))
            {
                this.SourceFilePath = metadata["SourceFilePath"];
            }

            if (metadata.ContainsKey("PolqaVersion"))
            {
                this.PolqaVersion = metadata["PolqaVersion"];
            }
        }

        /// <summary>
        /// Gets the complimentary task descriptor.
        /// </summary>
        /// <param name="localTargetIndex"></param>
        /// <returns></returns>
        public override TaskDescriptor GetComplimentaryTaskDescriptor(uint localTargetIndex)
        {
            // Only two cases pair up: CPMO2MTVQ on MobileToMobile yields a CPMT2MOVQ on
            // MobileToMobileSlave, and the reverse. Any other type or device, such as CPMO2MTVQ on
            // HAC or Auto, yields null.
            switch (this.TaskType)
            {
                case TaskType.CPMO2MTVQ:
                    if (this.SelectedExternalDevice == ExternalDevice.MobileToMobile)
                    {
                        // In the initializer, TaskType is assigned before SelectedExternalDevice,
                        // so the explicit device replaces any default the type change sets.
                        // localTargetIndex becomes the new descriptor's channel index. Update then
                        // copies attempts, timeouts, duration, wait and the scoring flag from this
                        // descriptor, while settings such as ReferenceFilePath, CallInitMode and
                        // SampleRate keep the constructor defaults.
                        return (new CallPerformanceTaskDescriptor()
                        {
                            SourceFilePath = this.SourceFilePath,
                            ScoringAlgorithm = this.ScoringAlgorithm,
                            ExternalDeviceChannelIndex = localTargetIndex,
                            TaskType = TaskType.CPMT2MOVQ,
                            SelectedExternalDevice = ExternalDevice.MobileToMobileSlave,
                            PolqaVersion = this.PolqaVersion
                        }).Update(this);
                    }
                    break;
                case TaskType.CPMT2MOVQ:
                    if (this.SelectedExternalDevice == ExternalDevice.MobileToMobileSlave)
                    {
                        return (new CallPerformanceTaskDescriptor()
                        {
                            SourceFilePath = this.SourceFilePath,
                            ScoringAlgorithm = this.ScoringAlgorithm,
                            ExternalDeviceChannelIndex = localTargetIndex,
                            TaskType = TaskType.CPMO2MTVQ,
                            SelectedExternalDevice = ExternalDevice.MobileToMobile,
                            PolqaVersion = this.PolqaVersion
                        }).Update(this);
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// Completes the data.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="allLoggers">All loggers.</param>
        /// <returns></returns>
        public override DataCompletionResult CompleteData(TaskChannelLogger logger, List<TaskChannelLogger> allLoggers)
        {
            // Completion needs no data from the loggers; the result is always Complete with an
            // empty message.
            return new DataCompletionResult(CompletionState.Complete, string.Empty);
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        /// <value>
        /// The error.
        /// </value>
        /// <returns>An error message indicating what is wrong with this object. The default is an empty string.</returns>
        public override string Error
        {
            get
            {
                // No validation is done here; Error and the indexer below always return an empty
                // string.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified property name.
        /// </summary>
        /// <value>
        /// The <see cref="System.String"/>.
        /// </value>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public override string this[string propertyName]
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Updates with the specified complimentary task.
        /// </summary>
        /// <param name="complimentaryTask">The complimentary task.</param>
        public CallPerformanceTaskDescriptor Update(CallPerformanceTaskDescriptor complimentaryTask)
        {
            // Copies the five values that both ends of a mobile-to-mobile pair share and returns
            // this instance so the call can be used inline, as GetComplimentaryTaskDescriptor
            // does. The parameter is the source of the values, not the descriptor being updated.
            this.Attempts = complimentaryTask.Attempts;
            this.AccessTimeoutSeconds = complimentaryTask.AccessTimeoutSeconds;
            this.DurationSeconds = complimentaryTask.DurationSeconds;
            this.WaitDurationSeconds = complimentaryTask.WaitDurationSeconds;
            this.ScoringEnabled = complimentaryTask.ScoringEnabled;

            return this;
        }
        #endregion
    }
}
