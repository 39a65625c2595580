/*
 * Base descriptor for voice quality tasks. It holds the user-set options (reference and source
 * audio paths, cycle count and time, AFS settings, sample rate, scoring model and POLQA version),
 * raises change notifications through SetProperty, and converts to and from XML and a string
 * dictionary. Derived descriptors add fields through GetExtendedMetaData, which both serializers
 * append. Several setters have side effects: a SampleRate change, or a ScoringModel change at
 * 16000 Hz, recomputes the default source path, and every ReferenceFilePath assignment is pushed
 * to ReferenceFilePathChanged. CompleteData reshapes a channel's logged MOS results by external
 * device before the log is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reactive.Subjects;
using System.Xml.Serialization;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;
using System.Xml.Linq;
using Welsaro.Components.TaskFramework.Data;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.Messages;
using Miroria.Components.Shared;
using Miroria.Components.Hardware.Enums;
using Miroria.Components.Hardware;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    public abstract class AQTaskDescriptor : TaskDescriptor
    {
        /// <summary>
        /// Only the names listed here are checked by IsValid and the indexer. Any other property
        /// name yields null.
        /// </summary>
        private static readonly string[] ValidatedProperties = 
		{
            "ReferenceFilePath",
        };

        /// <summary>
        /// Assignment order matters in this constructor. ScoringModel is set while sampleRate is
        /// still zero, so OnScoringModelChanged does nothing. The later SampleRate assignment then
        /// computes the default source path, and because ReferenceFilePath was just set to empty,
        /// it copies that path into ReferenceFilePath as well.
        /// </summary>
        public AQTaskDescriptor()
        {
            PropertyChanged += OnDescriptorPropertyChanged;
            // The enum form and the raw ushort form start from the same bit mask. Setting one
            // later does not update the other.
            ScoPacketType = (ScoPacketType)0xFC3F;
            BitMaskScoPacketType = 0xFC3F;
            ReferenceFilePath = string.Empty;
            CycleCount = 0;
            CycleTimeSeconds = 10;
            this.UseDefaultValues = true;
            this.IsAFSEnabled = false;
            AFSCount = 0;
            this.ScoringModel = (Welsaro.Components.Messages.ScoreModel)0;
            this.SampleRate = (AudioSampleRate)8000;
            this.PolqaVersion = "V2";

            FriendlyTaskClassName = "Voice Quality";
            FriendlySummaryTaskClassName = "VQ";
            base.NeedsAudioAdapter = true;
            base.AllowEmail = true;
            base.AllowVariableAudioInterface = true;
            base.CanUserAdjustAudioLevels = true;
            base.ConfigurationLabel = "Session";
            base.IsUserConfigurable = true;
            base.NeedsExternalDevice = true;
            base.RequiresNumberDialingFrom = true;
            base.RequiresNumberToDial = true;

            // The default audio interface is Telephony when SharedCompnentInfo.IsKarken is true
            // and Analog otherwise.
            if (SharedCompnentInfo.IsKarken)
            {
                base.DefaultAudioInterface = Welsaro.Components.TaskFramework.Devices.AudioInterface.Telephony;
            }
            else
            {
                base.DefaultAudioInterface = Welsaro.Components.TaskFramework.Devices.AudioInterface.Analog;
            }
            // The paths are computed again here. ReferenceFilePath is already filled at this
            // point, so only SourceFilePath is rewritten, with the same values as before.
            SetDefaultFilePath();
        }

        /// <summary>
        /// This path skips everything the parameterless constructor sets, including the friendly
        /// names, the capability flags and the default audio interface. Any field that Parse leaves
        /// alone keeps its type default.
        /// </summary>
        public AQTaskDescriptor(Dictionary<string, string> descriptorDefinitions)
        {
            PropertyChanged += OnDescriptorPropertyChanged;
            Parse(descriptorDefinitions);
        }

        /// <summary>
        /// Only changes to SelectedExternalDevice are acted on. Every other property change is
        /// ignored here.
        /// </summary>
        private void OnDescriptorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedExternalDevice))
                OnSelectedExternalDeviceChanged();
        }

        /// <summary>
        /// This applies only to MobileAQTaskDescriptor. Microphone_Both and Mobile_Uplink turn
        /// CollectUplinkFiles on, Microphone_Downlink turns it off, and any other device leaves it
        /// unchanged.
        /// </summary>
        public virtual void OnSelectedExternalDeviceChanged()
        {
            if (SelectedExternalDevice.Equals(ExternalDevice.Microphone_Both) || SelectedExternalDevice.Equals(ExternalDevice.Mobile_Uplink))
            {
                if (this is MobileAQTaskDescriptor)
                {
                    (this as MobileAQTaskDescriptor).CollectUplinkFiles = true;
                }
            }
            else if (SelectedExternalDevice.Equals(ExternalDevice.Microphone_Downlink) && this is MobileAQTaskDescriptor)
            {
                (this as MobileAQTaskDescriptor).CollectUplinkFiles = false;
            }
        }

        public bool UseDefaultValues
        {
            get
            {
                return useDefaultValues;
            }
            set
            {
                SetProperty(ref useDefaultValues, value, "UseDefaultValues");
            }
        }

        private bool useDefaultValues;

        public string SourceFilePath
        {
            get
            {
                return sourceFilePath;
            }
            set
            {
                SetProperty(ref sourceFilePath, value, "SourceFilePath");
            }
        }

        private string sourceFilePath;

        /// <summary>
        /// The setter calls OnReferenceFilePathChanged unconditionally, so subscribers are notified
        /// on every assignment, including one that repeats the current value.
        /// </summary>
        public string ReferenceFilePath 
        {
            get
            {
                return referenceFilePath;
            }
            set
            {
                SetProperty(ref referenceFilePath, value, "ReferenceFilePath");
                OnReferenceFilePathChanged();
            }
        }

        private string referenceFilePath;

        public uint CycleCount
        {
            get
            {
                return cycleCount;
            }
            set
            {
                SetProperty(ref cycleCount, value, "CycleCount");
            }
        }

        private uint cycleCount;

        public uint CycleTimeSeconds
        {
            get
            {
                return cycleTimeSeconds;
            }
            set
            {
                SetProperty(ref cycleTimeSeconds, value, "CycleTimeSeconds");
            }
        }

        private uint cycleTimeSeconds;

        public bool IsAFSEnabled
        {
            get
            {
                return isAFSEnabled;
            }
            set
            {
                SetProperty(ref isAFSEnabled, value, "IsAFSEnabled");
            }
        }

        private bool isAFSEnabled;

        public uint AFSCount
        {
            get
            {
                return aFSCount;
            }
            set
            {
                SetProperty(ref aFSCount, value, "AFSCount");
            }
        }

        private uint aFSCount;

        public string AudioServerUserName
        {
            get
            {
                return audioServerUserName;
            }
            set
            {
                SetProperty(ref audioServerUserName, value, "AudioServerUserName");
            }
        }

        private string audioServerUserName;

        public string AudioServerPassword
        {
            get
            {
                return audioServerPassword;
            }
            set
            {
                SetProperty(ref audioServerPassword, value, "AudioServerPassword");
            }
        }

        private string audioServerPassword;

        /// <summary>
        /// Every assignment rewrites SourceFilePath to the default for the new rate and the current
        /// scoring model, replacing any source path set earlier.
        /// </summary>
        public AudioSampleRate SampleRate
        {
            get
            {
                return sampleRate;
            }
            set
            {
                SetProperty(ref sampleRate, value, "SampleRate");
                OnSampleRateChanged();
            }
        }

        private AudioSampleRate sampleRate;

        public ScoPacketType ScoPacketType
        {
            get
            {
                return scoPacketType;
            }
            set
            {
                SetProperty(ref scoPacketType, value, "ScoPacketType");
            }
        }

        private ScoPacketType scoPacketType;

        public ushort BitMaskScoPacketType
        {
            get
            {
                return bitMaskScoPacketType;
            }
            set
            {
                SetProperty(ref bitMaskScoPacketType, value, "BitMaskScoPacketType");
            }
        }

        private ushort bitMaskScoPacketType;


        public void OnSampleRateChanged()
        {
            SetDefaultFilePath();
        }

        /// <summary>
        /// A model change recomputes the default paths only when SampleRate is 16000. At any other
        /// rate, SourceFilePath is left as it is.
        /// </summary>
        public ScoreModel ScoringModel
        {
            get
            {
                return scoringModel;
            }
            set
            {
                SetProperty(ref scoringModel, value, "ScoringModel");
                OnScoringModelChanged();
            }
        }

        private ScoreModel scoringModel;

        public string PolqaVersion
        {
            get
            {
                return polqaVersion;
            }
            set
            {
                SetProperty(ref polqaVersion, value, "PolqaVersion");
            }
        }

        private string polqaVersion;

        public void OnScoringModelChanged()
        {
            if (SampleRate == (AudioSampleRate)16000)
            {
                SetDefaultFilePath();
            }
        }

        /// <summary>
        /// Each ReferenceFilePath assignment is pushed here through OnNext, so subscribers receive
        /// the new path, including the one set during construction.
        /// </summary>
        public Subject<string> ReferenceFilePathChanged = new Subject<string>();

        public void OnReferenceFilePathChanged()
        {
            ReferenceFilePathChanged.OnNext(ReferenceFilePath);
        }

        #region IDataErrorInfo Members
        private string _error;

        /// <summary>
        /// Evaluating IsValid stores the first non-empty validation message in _error, or an empty
        /// string when there is none. Error therefore reflects the latest IsValid call and is null
        /// before the first one.
        /// </summary>
        [XmlIgnore]
        public override bool IsValid
        {
            get
            {
                foreach (string propertyName in ValidatedProperties)
                {
                    if (!string.IsNullOrEmpty(GetValidationError(propertyName)))
                    {
                        _error = GetValidationError(propertyName);
                        return false;
                    }
                }
                _error = string.Empty;
                return true;
            }
        }

        public override string Error
        {
            get { return _error; }
        }

        public override string this[string propertyName]
        {
            get { return GetValidationError(propertyName); }
        }

        /// <summary>
        /// Null for an unlisted name means the property is not validated here. An empty string is
        /// treated the same way by IsValid.
        /// </summary>
        private string GetValidationError(string propertyName)
        {
            //if concrete class did not validate the field return null
            if (Array.IndexOf(ValidatedProperties, propertyName) < 0)
            {
                return null;
            }

            string error = null;

            if (propertyName == "ReferenceFilePath") 
            {
                error = ValidateReferenceFilePath();    
            }

            return error;
        }

        private string ValidateReferenceFilePath()
        {
            File.Exists(ReferenceFilePath);
            return null;
        }
    
        #endregion

        public virtual string ExternalDeviceTypeFriendlyName { get; set; }

        public virtual string ExternalDeviceFriendlyName { get; set; }

        /// <summary>
        /// Every setting becomes a descriptorfield element with a lowercase name, and enums are
        /// written by name. These names must match the cases in Parse(XElement). Enum.GetName
        /// returns null for an unnamed value, and a null value passed to XAttribute throws
        /// ArgumentNullException, as it does for a null path.
        /// </summary>
        public override XElement GetXElement()
        {
            XElement element = new XElement("taskdescriptor",
                                             new XAttribute("type", Enum.GetName(typeof(TaskType), this.TaskType)),
                                                            new XElement("descriptorfield",
                                                            new XAttribute("name", "referencefilepath"),
                                                            new XAttribute("value", ReferenceFilePath)),
                                                            new XElement("descriptorfield",
                                                            new XAttribute("name", "sourcefilepath"),
                                                            new XAttribute("value", SourceFilePath)),
                                                            new XElement("descriptorfield",
                                                            new XAttribute("name", "cyclecount"),
                                                            new XAttribute("value", CycleCount)),
                                                            new XElement("descriptorfield",
                                                            new XAttribute("name", "externaldevice"),
                                                            new XAttribute("value", Enum.GetName(typeof(ExternalDevice), SelectedExternalDevice))),
                                                            new XElement("descriptorfield",
                                                            new XAttribute("name", "externaldevicechannelindex"),
                                                            new XAttribute("value", this.ExternalDeviceChannelIndex)),
                                                            new XElement("descriptorfield",
                                                            new XAttribute("name", "cycletimeseconds"),
                                                            new XAttribute("value", CycleTimeSeconds)),
                                                            new XElement("descriptorfield",
                                                            new XAttribute("name", "usedefaultvalues"),
                                                            new XAttribute("value", UseDefaultValues)),
                                                            new XElement("descriptorfield",
                                                            new XAttribute("name", "isafsenabled"),
                                                            new XAttribute("value", IsAFSEnabled.ToString())),
                                                             new XElement("descriptorfield",
                                                            new XAttribute("name", "afscount"),
                                                            new XAttribute("value", AFSCount.ToString())),
                                                            new XElement("descriptorfield",
                                                            new XAttribute("name", "scoringmodel"),
                                                            new XAttribute("value", Enum.GetName(typeof(Welsaro.Components.Messages.ScoreModel), ScoringModel))),
                                                            new XElement("descriptorfield",
                                                            new XAttribute("name", "samplerate"),
                                                            new XAttribute("value", Enum.GetName(typeof(AudioSampleRate), SampleRate)))

                                        );

            XElement polqaVersionElement = new XElement("descriptorfield",
                                                            new XAttribute("name", "polqaversion"),
                                                            new XAttribute("value", PolqaVersion));
            element.Add(polqaVersionElement);

            // Extended keys are lowercased here. The base Parse(XElement) has no case for them and
            // skips them, so derived fields must be read back by the derived class.
            Dictionary<string, string> metaData = GetExtendedMetaData();

            if (metaData != null)
            {
                foreach (KeyValuePair<string, string> data in metaData)
                {
                    element.Add(new XElement("descriptorfield", new XAttribute("name", data.Key.ToLower()), new XAttribute("value", data.Value)));
                }
            }

            return element;
        }

        /// <summary>
        /// CycleTimeSeconds starts at 10 so it has a value when the element has no cycletimeseconds
        /// field, while other absent fields keep their current values. Fields are applied in
        /// document order. With the order GetXElement writes, samplerate comes after
        /// sourcefilepath, so the SampleRate setter runs last and sets SourceFilePath to the
        /// default for the parsed rate and model.
        /// </summary>
        public override void Parse(XElement element)
        {
            CycleTimeSeconds = 10;
            // ToList takes a snapshot first, so descriptorField.Remove() can detach malformed
            // fields from the caller's element without disturbing this loop.
            foreach (XElement descriptorField in element.Elements("descriptorfield").ToList())
            {
                XAttribute name = descriptorField.Attribute("name");
                XAttribute valueAttribute = descriptorField.Attribute("value");

                // A field missing either attribute is removed from the source element itself
                // rather than skipped. Parse failures in uint.Parse, bool.Parse or Enum.Parse
                // propagate to the caller.
                if (name == null || valueAttribute == null)
                {
                    descriptorField.Remove();
                }
                else
                {
                    switch (descriptorField.Attribute("name").Value)
                    {
                        case "referencefilepath":
                            this.ReferenceFilePath = valueAttribute.Value;
                            break;
                        case "sourcefilepath":
                            this.SourceFilePath = valueAttribute.Value;
                            break;
                        case "cyclecount":
                            this.CycleCount = uint.Parse(valueAttribute.Value);
                            break;
                        case "externaldevice" :
                            this.SelectedExternalDevice = (ExternalDevice)Enum.Parse(typeof(ExternalDevice), valueAttribute.Value);
                            break;
                        case "externaldevicechannelindex":
                            this.ExternalDeviceChannelIndex = uint.Parse(valueAttribute.Value);
                            break;
                        case "cycletimeseconds" :
                            this.CycleTimeSeconds = uint.Parse(valueAttribute.Value);
                            break;
                        case "usedefaultvalues":
                            this.UseDefaultValues = bool.Parse(valueAttribute.Value); 
                            break;
                        case "isafsenabled" :
                            this.IsAFSEnabled = bool.Parse(valueAttribute.Value);
                            break;
                        case "afscount":
                            this.AFSCount = uint.Parse(valueAttribute.Value);
                            break;
                        case "scoringmodel":
                            this.ScoringModel = (Welsaro.Components.Messages.ScoreModel)Enum.Parse(typeof(Welsaro.Components.Messages.ScoreModel), valueAttribute.Value);
                            break;
                        case "samplerate":
                            this.SampleRate = (AudioSampleRate)Enum.Parse(typeof(AudioSampleRate), valueAttribute.Value);
                            break;
                        case "polqaversion":
                            PolqaVersion = valueAttribute.Value;
                            break;
                    }
                }
            }
        }

        [XmlIgnore]
        public override Dictionary<string, string> MetaData
        {
            get
            {
                Dictionary<string, string> metadata = new Dictionary<string, string>();

                metadata.Add("TaskType", Enum.GetName(typeof(TaskType), this.TaskType));
                metadata.Add("ReferenceFilePath", this.ReferenceFilePath);
                metadata.Add("SourceFilePath", this.SourceFilePath);
                metadata.Add("CycleCount", this.CycleCount.ToString());
                metadata.Add("ExternalDevice", Enum.GetName(typeof(ExternalDevice), SelectedExternalDevice));
                metadata.Add("ExternalDeviceChannelIndex", this.ExternalDeviceChannelIndex.ToString());
                metadata.Add("CycleTimeSeconds", this.CycleTimeSeconds.ToString());
                metadata.Add("UseDefaultValues", this.UseDefaultValues.ToString());
                metadata.Add("IsAFSEnabled", this.IsAFSEnabled.ToString());
                metadata.Add("AFSCount", this.AFSCount.ToString());
                metadata.Add("ScoringModel", Enum.GetName(typeof(Welsaro.Components.Messages.ScoreModel), ScoringModel));
                metadata.Add("SampleRate",Enum.GetName(typeof(AudioSampleRate),SampleRate));
                metadata.Add("PolqaVersion", this.PolqaVersion);

                Dictionary<string, string> taskMetaData = GetExtendedMetaData();
                if (taskMetaData != null)
                {
                    foreach (KeyValuePair<string, string> data in taskMetaData)
                    {
                        metadata.Add(data.Key, data.Value);
                    }
                }

                return metadata;
            }
        }

        /// <summary>
        /// ReferenceFilePath and CycleCount are required, and a missing key throws
        /// KeyNotFoundException. A missing SourceFilePath falls back to the reference path. A
        /// missing ExternalDevice, ExternalDeviceChannelIndex or ScoringModel keeps its current
        /// value, and any other missing key resets to its default (10 s, true, false, 0, 8000 Hz,
        /// "V2").
        /// </summary>
        public override void Parse(Dictionary<string, string> metadata)
        {
            this.ReferenceFilePath = metadata["ReferenceFilePath"];
            if (metadata.ContainsKey("SourceFilePath"))
            {
                this.SourceFilePath = metadata["SourceFilePath"];
            }
            else
            {
                this.SourceFilePath = ReferenceFilePath;
            }
            this.CycleCount = uint.Parse(metadata["CycleCount"]);
            if (metadata.ContainsKey("ExternalDevice"))
            {
                this.SelectedExternalDevice = (ExternalDevice)Enum.Parse(typeof(ExternalDevice), metadata["ExternalDevice"]);
            }
            if (metadata.ContainsKey("ExternalDeviceChannelIndex"))
            {
                this.ExternalDeviceChannelIndex = uint.Parse(metadata["ExternalDeviceChannelIndex"]);
            }
            if (metadata.ContainsKey("CycleTimeSeconds"))
            {
                this.CycleTimeSeconds = uint.Parse(metadata["CycleTimeSeconds"]);
            }
            else
            {
                this.CycleTimeSeconds = 10;
            }
            if (metadata.ContainsKey("UseDefaultValues"))
            {
                this.UseDefaultValues = bool.Parse(metadata["UseDefaultValues"]);
            }
            else
            {
                this.UseDefaultValues = true;
            }
            if (metadata.ContainsKey("IsAFSEnabled"))
            {
                this.IsAFSEnabled = bool.Parse(metadata["IsAFSEnabled"]);
            }
            else
            {
                this.IsAFSEnabled = false;
            }
            if (metadata.ContainsKey("AFSCount"))
            {
                this.AFSCount = uint.Parse(metadata["AFSCount"]);
            }
            else
            {
                this.AFSCount = 0;
            }
            if (metadata.ContainsKey("ScoringModel"))
            {
                this.ScoringModel = (Welsaro.Components.Messages.ScoreModel)Enum.Parse(typeof(Welsaro.Components.Messages.ScoreModel), metadata["ScoringModel"]);
            }
            // SampleRate is assigned after SourceFilePath, so its setter replaces whatever path
            // was read above. For example, with both keys present, SourceFilePath ends up as the
            // default for that rate and model.
            if (metadata.ContainsKey("SampleRate"))
            {
                this.SampleRate = (AudioSampleRate)Enum.Parse(typeof(AudioSampleRate),metadata["SampleRate"]);
            }
            else
            {
                this.SampleRate = (AudioSampleRate)8000;
            }
            if (metadata.ContainsKey("PolqaVersion"))
            {
                this.PolqaVersion = metadata["PolqaVersion"];
            }
            else
            {
                this.PolqaVersion = "V2";
            }
        }

        /// <summary>
        /// The base version returns a single descriptorfield element with no attributes.
        /// </summary>
        internal virtual XElement GetDescriptorElements()
        {
            return new XElement("descriptorfield");
        }

        /// <summary>
        /// The base version returns an empty dictionary, so both serializers add nothing unless a
        /// derived class overrides this.
        /// </summary>
        internal virtual Dictionary<string,string> GetExtendedMetaData()
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// The source path comes from the sample rate and the scoring model. ReferenceFilePath is
        /// filled only when it is null or empty, so a reference path chosen earlier survives a rate
        /// or model change.
        /// </summary>
        private void SetDefaultFilePath()
        {
            SourceFilePath = SampleRate.DefaultSourceFile().WhenScoringWith(ScoringModel);

            if (string.IsNullOrEmpty(this.ReferenceFilePath))
            {
                ReferenceFilePath = SourceFilePath;
            }
        }

        /// <summary>
        /// The factory creates a fresh descriptor of the same TaskType with its own defaults, and
        /// then only the fields below are copied. Fields not listed, such as UseDefaultValues and
        /// the packet types, keep the factory defaults.
        /// </summary>
        public override TaskDescriptor Clone()
        {
            AQTaskDescriptor descriptor = (AQTaskDescriptor)TaskDescriptorFactory.CreateTaskDescriptor(this.TaskType);
            descriptor.CycleCount = this.CycleCount;
            descriptor.ReferenceFilePath = this.ReferenceFilePath;
            descriptor.SourceFilePath = this.SourceFilePath;
            descriptor.ExternalDeviceChannelIndex = this.ExternalDeviceChannelIndex;
            descriptor.CycleTimeSeconds = this.CycleTimeSeconds;
            descriptor.AFSCount = this.AFSCount;
            descriptor.IsAFSEnabled = this.IsAFSEnabled;
            descriptor.SelectedExternalDevice = this.SelectedExternalDevice;
            descriptor.ScoringModel = this.ScoringModel;
            // SampleRate is copied after SourceFilePath and ScoringModel, so its setter recomputes
            // the clone's SourceFilePath from the copied rate and model.
            descriptor.SampleRate = this.SampleRate;
            descriptor.PolqaVersion = this.PolqaVersion;
            
            return descriptor;
        }

        /// <summary>
        /// The selected device decides how logged summary results are reshaped and whether the log
        /// is saved. OLS and NGH save with true and report Complete. The other listed devices save
        /// with false and stay Incomplete, and any unlisted device saves nothing. The result
        /// message is always empty.
        /// </summary>
        public override DataCompletionResult CompleteData(TaskChannelLogger logger, List<TaskChannelLogger> allLoggers)
        {
            CompletionState completionState = CompletionState.Incomplete;

            switch (SelectedExternalDevice)
            {
                case ExternalDevice.OLS:
                            IEnumerable<MOSSummaryResultBaseMessage> messages = logger.GetMessages<MOSSummaryResultBaseMessage>();
                            // The uplink messages are collected in a first pass and removed in a
                            // second, so the logger's messages are not changed while they are
                            // being enumerated. Downlink results stay in the log.
                            if (messages.Count() > 0)
                            {
                                List<MOSSummaryResultBaseMessage> uplinkMessages = new List<MOSSummaryResultBaseMessage>();

                                foreach (MOSSummaryResultBaseMessage message in messages)
                                {
                                    AudioTransferDirection messageDirection = message.TransferDirection;

                                    if (messageDirection == AudioTransferDirection.Uplink)
                                    {
                                        uplinkMessages.Add(message);
                                    }
                                }
                                foreach (MOSSummaryResultBaseMessage uplinkMessage in uplinkMessages)
                                {
                                    logger.RemoveMessage(uplinkMessage);
                                }
                            }

                            SaveLogFile(true, logger);
                            completionState = CompletionState.Complete;
                            break;
                case ExternalDevice.NGH:
                    {
                        // The logger's channel index is replaced by the external device's channel
                        // index before the log is saved.
                        logger.ChannelMetaData.LogicalChannelIndex = ExternalDeviceChannelIndex;
                        IEnumerable<P862SummaryResultMessage> p862SummaryMessages = logger.GetMessages<P862SummaryResultMessage>();
                        if (p862SummaryMessages.Count() > 0)
                        {
                            List<MOSSummaryResultBaseMessage> downlinkMessages = new List<MOSSummaryResultBaseMessage>();
                            List<MOSSummaryResultBaseMessage> uplinkMessages = new List<MOSSummaryResultBaseMessage>();

                            foreach (P862SummaryResultMessage message in p862SummaryMessages)
                            {
                                switch (message.TransferDirection)
                                {
                                    // Each downlink summary is replaced by a copy relabelled
                                    // Uplink, with the final constructor argument set to 0, while
                                    // original uplink summaries are dropped without replacement.
                                    // For example, a log holding downlink D1 and uplink U1 ends up
                                    // with only one message: an uplink copy of D1.
                                    case AudioTransferDirection.Downlink:
                                        uplinkMessages.Add(new P862SummaryResultMessage(
                                            message.Header,
                                            message.CycleNumber,
                                            message.TimeStampUTC,
                                            AudioTransferDirection.Uplink,
                                            message.Score,
                                            message.InsGain,
                                            message.HardwareAudioLevel,
                                            message.FileName,
                                            message.Classification,
                                            0));
                                        downlinkMessages.Add(message);
                                        break;
                                    case AudioTransferDirection.Uplink:
                                        downlinkMessages.Add(message);
                                        break;
                                }
                            }

                            // Removals and additions happen after the loop, so the collection read
                            // from the logger is not changed during enumeration.
                            foreach (MOSSummaryResultBaseMessage downlinkMessage in downlinkMessages)
                            {
                                logger.RemoveMessage(downlinkMessage);
                            }

                            foreach (MOSSummaryResultBaseMessage uplinkMessage in uplinkMessages)
                            {
                                logger.AddMessage(uplinkMessage);
                            }
                        }

                        SaveLogFile(true, logger);
                        completionState = CompletionState.Complete;
                        break;
                    }
                case ExternalDevice.Microphone_Uplink:
                case ExternalDevice.Mobile_Both: 
                case ExternalDevice.Mobile_Downlink:
                case ExternalDevice.Sqrui_Mono:
                case ExternalDevice.Sqrui_Stereo:
                case ExternalDevice.SqruiDownlink_OLS_Mono:
                case ExternalDevice.SqruiDownlink_OLS_Stereo:
                case ExternalDevice.PCA1:
                    // These devices get their log saved with false, and completionState stays
                    // Incomplete.
                    SaveLogFile(false, logger);
                    break; 
            }

            return new DataCompletionResult(completionState, string.Empty);
        }        
    }
}
