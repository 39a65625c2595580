/*
 * Describes a voice delay measurement task: channel indices and audio levels, sample counts and
 * spacing, thresholds, the measurement method and side-tone options, with defaults set in the
 * parameterless constructor. Settings move between three forms: the MetaData dictionary, which
 * Parse(Dictionary) reads back; a list of descriptorfield XML elements read by Parse(XElement);
 * and Clone, which copies them into a new instance. Validation runs through GetValidationError,
 * which both IsValid and the string indexer use, and IsValid also stores the first failure message
 * for Error. Both private parsing constructors start from the defaults, so optional keys and
 * absent elements keep their default values.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Data;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;
using Miroria.Components.Shared;

namespace Welsaro.Components.Tasks.Delay.Model
{
    public class DelayTaskDescriptor : TaskDescriptor
    {
        private string _error;

        #region Properties

        private bool alternateChannels;
        /// <summary>
        /// Each property below stores into its backing field through the base SetProperty, passing
        /// its own name.
        /// </summary>
        public bool AlternateChannels
        {
            get { return alternateChannels; }
            set { SetProperty(ref alternateChannels, value, "AlternateChannels"); }
        }

        private int sourceChannelOutputLevel;
        public int SourceChannelOutputLevel
        {
            get { return sourceChannelOutputLevel; }
            set { SetProperty(ref sourceChannelOutputLevel, value, "SourceChannelOutputLevel"); }
        }

        private int destinationChannelInputLevel;
        public int DestinationChannelInputLevel
        {
            get { return destinationChannelInputLevel; }
            set { SetProperty(ref destinationChannelInputLevel, value, "DestinationChannelInputLevel"); }
        }

        private double threshold;
        public double Threshold
        {
            get { return threshold; }
            set { SetProperty(ref threshold, value, "Threshold"); }
        }

        private int sourceChannelIndex;
        public int SourceChannelIndex
        {
            get { return sourceChannelIndex; }
            set { SetProperty(ref sourceChannelIndex, value, "SourceChannelIndex"); }
        }

        private int destinationChannelIndex;
        public int DestinationChannelIndex
        {
            get { return destinationChannelIndex; }
            set { SetProperty(ref destinationChannelIndex, value, "DestinationChannelIndex"); }
        }

        private int samplesPerCycle;
        public int SamplesPerCycle
        {
            get { return samplesPerCycle; }
            set { SetProperty(ref samplesPerCycle, value, "SamplesPerCycle"); }
        }

        private int sampleSpacingMs;
        public int SampleSpacingMs
        {
            get { return sampleSpacingMs; }
            set { SetProperty(ref sampleSpacingMs, value, "SampleSpacingMs"); }
        }

        private int cycles;
        public int Cycles
        {
            get { return cycles; }
            set { SetProperty(ref cycles, value, "Cycles"); }
        }

        public Welsaro.Components.Messages.DelayMeasurementMethod MeasurementMethod
        {
            get { return measurementMethod; }
            set { SetProperty(ref measurementMethod, value, "MeasurementMethod"); }
        }

        private Welsaro.Components.Messages.DelayMeasurementMethod measurementMethod;
        private double windowThreshold;

        public double WindowThreshold
        {
            get { return windowThreshold; }
            set { SetProperty(ref windowThreshold, value, "WindowThreshold"); }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Chains to the default constructor, so keys Parse treats as optional keep the values
        /// set there.
        /// </summary>
        private DelayTaskDescriptor(Dictionary<string, string> metaData)
            : this()
        {

            // The device is set before Parse, so when the metadata has no ExternalDevice key it
            // stays the one the default constructor chose.
            SelectedExternalDevice = ExternalDevice.MiroriaCopperBridge;
            Parse(metaData);
        }

        /// <summary>
        /// Reads from XML; since Parse(XElement) only sets fields whose elements are present, every
        /// other setting keeps its constructor default.
        /// </summary>
        private DelayTaskDescriptor(XElement element)
            : this()
        {
            SelectedExternalDevice = ExternalDevice.MiroriaCopperBridge;
            Parse(element);
        }

        /// <summary>
        /// Default values: 10 cycles of 10 samples spaced 2000 ms apart, sending from channel 0 at
        /// output level 170 to channel 1 at input level 200.
        /// </summary>
        public DelayTaskDescriptor()
        {
            // default values
            FriendlyTaskClassName = "Voice Delay";
            FriendlySummaryTaskClassName = "Voice Delay";
            FriendlyTaskTypeName = "Delay Measurement";
            FriendlySummaryTaskTypeName = "DM";
            AllowEmail = false;
            AllowVariableAudioInterface = false;
            CanUserAdjustAudioLevels = true;
            ConfigurationLabel = "Configuration";
            IsUserConfigurable = true;
            NeedsAudioServer = false;
            NeedsExternalDevice = false;
            RequiresNumberDialingFrom = false;
            RequiresNumberToDial = false;

            // The default audio interface depends on the IsKarken flag of SharedCompnentInfo:
            // Bluetooth when it is set, Analog otherwise.
            if (SharedCompnentInfo.IsKarken)
                DefaultAudioInterface = AudioInterface.Bluetooth;
            else
                DefaultAudioInterface = AudioInterface.Analog;

            AvailableExternalDevices = new[] {ExternalDevice.MiroriaCopperBridge};
            Cycles = 10;
            DestinationChannelIndex = 1;
            SourceChannelIndex = 0;
            Threshold = 2;
            SampleSpacingMs = 2000;
            SamplesPerCycle = 10;
            SourceChannelOutputLevel = 170;
            DestinationChannelInputLevel = 200;
            WindowThreshold = 0.015;
            AlternateChannels = true;
            MeasurementMethod = DelayMeasurementMethod.TWO_WAY_PRIOR_CONFERENCE_LATENCY_REMOVAL;
            SelectedExternalDevice = ExternalDevice.MiroriaCopperBridge;
            DelaySubtractionConstant = 0;
            IsSideToneRejectionEnabled = false;
            // 35 lies inside the 0 to 50 range that GetValidationError accepts, so a freshly built
            // descriptor passes IsValid.
            SideToneDuration = 35;
            IsAudioPrimingEnabled = false;
            CanRevertToIncomplete = false;
            NeedsAudioAdapter = true;

            TaskType = TaskType.DELAY;
        }
        #endregion

        #region DelayTaskDescriptorProperties
        /// <summary>
        /// Names checked by IsValid, in this order; GetValidationError returns null for any name
        /// outside this list. Only SideToneDuration has a rule in GetValidationError, so the other
        /// names always pass.
        /// </summary>
        private static readonly string[] ValidatedProperties = { "Threshold", "SourceChannelIndex", "SourceChannelOutputLevel", "DestinationChannelIndex", "DestinationChannelInputLevel", "SamplesPerCycle", "SampleSpacingMS", "Cycles", "SideToneDuration" };

        /// <summary>
        /// XmlIgnore keeps this computed property out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public override Dictionary<string, string> MetaData
        {
            get
            {
                // A new dictionary is built on each read, so editing the returned one does not
                // change the descriptor. Keys match those Parse(Dictionary) reads, so the result
                // can be parsed back; TaskType is written but not read by Parse. Numbers go
                // through ToString and Parse with the current culture on both sides, so a
                // Threshold of 2.5 becomes "2.5" or "2,5" depending on that culture.
                var dictionary = new Dictionary<string, string>
                {
                    { "TaskType", Enum.GetName(typeof(TaskType), TaskType.DELAY)},
                    { "Threshold", Threshold.ToString()},
                    { "SourceChannelIndex", SourceChannelIndex.ToString()},
                    { "SourceChannelOutputLevel", SourceChannelOutputLevel.ToString()},
                    { "DestinationChannelIndex", DestinationChannelIndex.ToString()},
                    { "DestinationChannelInputLevel", DestinationChannelInputLevel.ToString()},
                    { "SamplesPerCycle", SamplesPerCycle.ToString()},
                    { "SampleSpacingMS", SampleSpacingMs.ToString()},
                    { "Cycles", Cycles.ToString()},
                    { "WindowThreshold", WindowThreshold.ToString() },
                    { "AlternateChannels", AlternateChannels.ToString() },
                    { "MeasurementMethod", Enum.GetName(typeof(Welsaro.Components.Messages.DelayMeasurementMethod), MeasurementMethod)},
                    { "ExternalDevice", Enum.GetName(typeof(ExternalDevice), SelectedExternalDevice)},
                    { "DelaySubtractionConstant", DelaySubtractionConstant.ToString() },
                    { "IsSideToneRejectionEnabled", IsSideToneRejectionEnabled.ToString()},
                    { "SideToneDuration", SideToneDuration.ToString()},
                    { "AudioInterface", AudioInterface.ToString()},
                    { "IsAudioPrimingEnabled", IsAudioPrimingEnabled.ToString()},
                };

                return dictionary;
            }
        }

        /// <summary>
        /// Plain auto-properties: unlike the ones above, setting them does not call SetProperty.
        /// </summary>
        public int DelaySubtractionConstant { get; set; }

        public bool IsSideToneRejectionEnabled { get; set; }

        public int SideToneDuration { get; set; }

        public AudioInterface AudioInterface { get; set; }

        public bool IsAudioPrimingEnabled { get; set; }
        #endregion

        #region TaskDescriptor Implementation
        public override XElement GetXElement()
        {
            return null;
        }

        /// <summary>
        /// Threshold, SourceChannelIndex, DestinationChannelIndex, Cycles, both levels,
        /// WindowThreshold, AlternateChannels and MeasurementMethod are required: a missing key
        /// throws KeyNotFoundException and a malformed value throws from its Parse call. The other
        /// keys are read only when present; otherwise the current values stay.
        /// </summary>
        public override void Parse(Dictionary<string, string> metadata)
        {
            Threshold = Double.Parse(metadata["Threshold"]);
            SourceChannelIndex = Int32.Parse(metadata["SourceChannelIndex"]);
            DestinationChannelIndex = Int32.Parse(metadata["DestinationChannelIndex"]);

            // When SamplesPerCycle is absent the earlier value is kept, which is 10 for a
            // descriptor made by the parsing constructors.
            if (metadata.ContainsKey("SamplesPerCycle"))
            {
                SamplesPerCycle = Int32.Parse(metadata["SamplesPerCycle"]);
            }

            // Both spellings are accepted, SampleSpacingMs first; MetaData writes SampleSpacingMS,
            // so its own output is read through the else branch.
            if (metadata.ContainsKey("SampleSpacingMs"))
            {
                SampleSpacingMs = Int32.Parse(metadata["SampleSpacingMs"]);
            }
            else if (metadata.ContainsKey("SampleSpacingMS"))
            {
                SampleSpacingMs = Int32.Parse(metadata["SampleSpacingMS"]);
            }

            Cycles = Int32.Parse(metadata["Cycles"]);
            SourceChannelOutputLevel = Int32.Parse(metadata["SourceChannelOutputLevel"]);
            DestinationChannelInputLevel = Int32.Parse(metadata["DestinationChannelInputLevel"]);
            WindowThreshold = Double.Parse(metadata["WindowThreshold"]);
            AlternateChannels = Boolean.Parse(metadata["AlternateChannels"]);
            // Enum.Parse matches member names case-sensitively, the same form Enum.GetName writes
            // in MetaData.
            MeasurementMethod = (Welsaro.Components.Messages.DelayMeasurementMethod)Enum.Parse(typeof(Welsaro.Components.Messages.DelayMeasurementMethod), metadata["MeasurementMethod"]);

            if (metadata.ContainsKey("DelaySubtractionConstant"))
            {
                DelaySubtractionConstant = Int32.Parse(metadata["DelaySubtractionConstant"]);
            }

            if (metadata.ContainsKey("IsSideToneRejectionEnabled"))
            {
                IsSideToneRejectionEnabled = Boolean.Parse(metadata["IsSideToneRejectionEnabled"]);
            }

            if (metadata.ContainsKey("SideToneDuration"))
            {
                SideToneDuration = Int32.Parse(metadata["SideToneDuration"]);
            }

            // MetaData writes this with ToString, which for a defined enum value gives the member
            // name Enum.Parse expects.
            if (metadata.ContainsKey("AudioInterface"))
            {
                AudioInterface = (AudioInterface)Enum.Parse(typeof(AudioInterface), metadata["AudioInterface"]);
            }

            if (metadata.ContainsKey("IsAudioPrimingEnabled"))
            {
                IsAudioPrimingEnabled = Boolean.Parse(metadata["IsAudioPrimingEnabled"]);
            }

            if (metadata.ContainsKey("ExternalDevice"))
            {
                SelectedExternalDevice = (ExternalDevice)Enum.Parse(typeof(ExternalDevice), metadata["ExternalDevice"]);
            }
        }

        /// <summary>
        /// Reads each descriptorfield child of element. Each must carry name and value attributes,
        /// because a missing attribute makes Attribute return null and reading Value then throws.
        /// Names must match the lowercase labels exactly; unknown names are skipped, and when a
        /// name repeats the last value wins.
        /// </summary>
        public override void Parse(XElement element)
        {
            foreach (var xElement in element.Elements("descriptorfield"))
            {
                var value = xElement.Attribute("value").Value;

                switch (xElement.Attribute("name").Value)
                {
                    case "threshold":
                        Threshold = Double.Parse(value);
                        break;
                    case "sourcechannelindex":
                        SourceChannelIndex = Int32.Parse(value);
                        break;
                    case "sourcechanneloutputlevel":
                        SourceChannelOutputLevel = Int32.Parse(value);
                        break;
                    case "destinationchannelindex":
                        DestinationChannelIndex = Int32.Parse(value);
                        break;
                    case "destinationchannelinputlevel":
                        DestinationChannelInputLevel = Int32.Parse(value);
                        break;
                    case "samplespercycle":
                        SamplesPerCycle = Int32.Parse(value);
                        break;
                    case "samplespacingms":
                        SampleSpacingMs = Int32.Parse(value);
                        break;
                    case "cycles":
                        Cycles = Int32.Parse(value);
                        break;
                    case "windowthreshold":
                        WindowThreshold = Double.Parse(value);
                        break;
                    case "alternatechannels":
                        AlternateChannels = Boolean.Parse(value);
                        break;
                    case "measurementmethod":
                        // Enum.Parse takes a member name or a numeric string here.
                        MeasurementMethod = (Welsaro.Components.Messages.DelayMeasurementMethod)Enum.Parse(typeof(Welsaro.Components.Messages.DelayMeasurementMethod), value);
                        break;
                    case "externaldevice":
                        SelectedExternalDevice = (ExternalDevice)Enum.Parse(typeof(ExternalDevice), value);
                        break;
                    case "delaysubtractionconstant":
                        DelaySubtractionConstant = Int32.Parse(value);
                        break;
                    // The name must be spelled exactly as in one of these case labels for the value
                    // to be read.
                    case "issidetonerejectionenabled":
                    case "isdidetonerejectionenabled":
                        IsSideToneRejectionEnabled = Boolean.Parse(value);
                        break;
                    case "sidetoneduration":
                        SideToneDuration = Int32.Parse(value);
                        break;
                    case "audiointerface":
                        AudioInterface = (AudioInterface)Enum.Parse(typeof(AudioInterface), value);
                        break;
                    case "isaudioprimingenabled":
                        IsAudioPrimingEnabled = Boolean.Parse(value);
                        break;
                }
            }
        }

        public override TaskDescriptor GetComplimentaryTaskDescriptor(uint localTargetIndex)
        {
            return null;
        }

        public override TaskDescriptor Clone()
        {
            // Starts from the default constructor and copies the settings listed here; any
            // property not listed, for example DefaultAudioInterface, keeps what the default
            // constructor sets rather than this instance's value.
            return new DelayTaskDescriptor
                {
                    Cycles = Cycles,
                    DestinationChannelIndex = DestinationChannelIndex,
                    SamplesPerCycle = SamplesPerCycle,
                    SampleSpacingMs = SampleSpacingMs,
                    SourceChannelIndex = SourceChannelIndex,
                    Threshold = Threshold,
                    DestinationChannelInputLevel = DestinationChannelInputLevel,
                    SourceChannelOutputLevel = SourceChannelOutputLevel,
                    MeasurementMethod = MeasurementMethod,
                    WindowThreshold = WindowThreshold,
                    AlternateChannels = AlternateChannels,
                    SelectedExternalDevice = SelectedExternalDevice,
                    DelaySubtractionConstant = DelaySubtractionConstant,
                    IsSideToneRejectionEnabled = IsSideToneRejectionEnabled,
                    SideToneDuration = SideToneDuration,
                    IsAudioPrimingEnabled = IsAudioPrimingEnabled,
                    AudioInterface = AudioInterface
                };
        }

        /// <summary>
        /// A delay channel's results are all in its own log, so it is complete as it stands.
        /// </summary>
        public override DataCompletionResult CompleteData(Welsaro.Components.TaskFramework.Channels.TaskChannelLogger logger, List<Welsaro.Components.TaskFramework.Channels.TaskChannelLogger> allLoggers)
        {
            return new DataCompletionResult(CompletionState.Complete, string.Empty);
        }
        #endregion

        #region IDataErrorInfo Implementation

        #region IDataErrorInfo Members
        [XmlIgnore]
        public override bool IsValid
        {
            // Walks ValidatedProperties in order and stops at the first non-empty message, storing
            // it in _error. For example, SideToneDuration 60 gives "Side tone duration must be
            // between 0 and 50!" and false. When all pass, _error becomes empty.
            // GetValidationError is called a second time for the failing name to fetch the
            // message.
            get
            {
                foreach (string propName in ValidatedProperties)
                    if (!string.IsNullOrEmpty(GetValidationError(propName)))
                    {
                        _error = GetValidationError(propName);
                        return false;
                    }

                _error = string.Empty;
                return true;
            }
        }

        /// <summary>
        /// Gives the message for one property name, or null for names that are not validated or
        /// have no error.
        /// </summary>
        public override string this[string propertyName]
        {
            get { return GetValidationError(propertyName); }
        }

        public override string Error
        {
            // Holds the message from the latest IsValid read, and is null until IsValid has been
            // read once.
            get { return _error; }
        }

        #endregion // IDataErrorInfo Members

        #region GetValidationError
        private string GetValidationError(string propertyName)
        {
            // Array.IndexOf returns -1 when the name is not listed.
            if (Array.IndexOf(ValidatedProperties, propertyName) < 0)
                return null;

            string error = null;

            switch (propertyName)
            {
                case "SideToneDuration":
                    // Both ends are allowed: 0 and 50 pass, while -1 and 51 fail.
                    if ((SideToneDuration < 0) || (SideToneDuration > 50))
                        error = "Side tone duration must be between 0 and 50!";
                    break;
            }

            return error;
        }
        #endregion // GetValidationError

        #endregion // IDataErrorInfo Implementation
    }
}
