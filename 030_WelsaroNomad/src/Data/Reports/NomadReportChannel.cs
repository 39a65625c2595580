/*
 * Keeps one measurement channel's report: identity and configuration values, the list of received
 * messages, and statistics derived from those messages, all exposed as properties that mostly
 * raise change notifications for data binding. Assigning TaskMetaData copies the recognized keys
 * into individual string properties. Callers fill MessageList and then call CalculateValues, which
 * derives battery and signal means, call-result percentages and error counts, audio verification
 * counts, the scoring algorithm name and the narrowband/wideband shares. An empty message list
 * instead zeroes the call-result statistics and error counts. CalculateNBWB is also public, so it
 * can be run on another list with updateUL true to fill the uplink ratio properties.
 */
using log4net;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Nomad.Data.CallCollections;
using System;
using System.Collections.Generic;
using System.Linq;
using Welsaro.Components.MVVM.Classes;

namespace Welsaro.Nomad.Data.Reports
{
    /// <summary>
    /// Most properties notify through the base class's SetProperty or OnPropertyChanged with the
    /// property name passed as a literal string, so renaming a property means changing that string
    /// as well or bindings stop updating.
    /// </summary>
    public class NomadReportChannel : ObservableObject
    {
        /// <summary>
        /// Downlink narrowband share as text, rounded to two decimals by CalculateNBWB when
        /// updateUL is false; double.ToString uses the current culture, so the decimal separator
        /// depends on it.
        /// </summary>
        public string NbRatioString
        {
            get { return _nbrationstring; }
            set { SetProperty(ref _nbrationstring, value, "NbRatioString"); }
        }
        /// <summary>
        /// Downlink wideband share as text, filled the same way as NbRatioString.
        /// </summary>
        public string WbRatioString
        {
            get { return _wbrationstring; }
            set { SetProperty(ref _wbrationstring, value, "WbRatioString"); }
        }

        /// <summary>
        /// Uplink counterpart of NbRatioString, written only when CalculateNBWB runs with updateUL
        /// true.
        /// </summary>
        public string NbRatioStringUL
        {
            get { return _nbrationstringul; }
            set { SetProperty(ref _nbrationstringul, value, "NbRatioStringUL"); }
        }
        /// <summary>
        /// Uplink counterpart of WbRatioString, written only when CalculateNBWB runs with updateUL
        /// true.
        /// </summary>
        public string WbRatioStringUL
        {
            get { return _wbrationstringul; }
            set { SetProperty(ref _wbrationstringul, value, "WbRatioStringUL"); }
        }
        /// <summary>
        /// Percentage from 0 to 100 of Normal downlink detail results whose WidebandRatio is below
        /// 0.09.
        /// </summary>
        public double NarrowBandRatioPercent
        {
            get { return _narrowbandratio; }
            set { SetProperty(ref _narrowbandratio, value, "NarrowBandRatioPercent"); }
        }
        /// <summary>
        /// Percentage from 0 to 100 of Normal downlink detail results whose WidebandRatio is 0.09
        /// or more; the notification string uses the same spelling as the property name, so
        /// bindings must use it too.
        /// </summary>
        public double WideBandRaitoPercent
        {
            get { return _widebandratio; }
            set { SetProperty(ref _widebandratio, value, "WideBandRaitoPercent"); }
        }
        /// <summary>
        /// Same narrowband share as NarrowBandRatioPercent, stored here instead when CalculateNBWB
        /// is called with updateUL true.
        /// </summary>
        public double NarrowBandRatioPercentUL
        {
            get { return _narrowbandratioUL; }
            set { SetProperty(ref _narrowbandratioUL, value, "NarrowBandRatioPercentUL"); }
        }
        /// <summary>
        /// Same wideband share as WideBandRaitoPercent, stored here instead when CalculateNBWB is
        /// called with updateUL true.
        /// </summary>
        public double WideBandRaitoPercentUL
        {
            get { return _widebandratioUL; }
            set { SetProperty(ref _widebandratioUL, value, "WideBandRaitoPercentUL"); }
        }
        /// <summary>
        /// Set by SetScoringAlgorithmUplinkDownlink to "PESQ", "POLQA" or "PESQ &amp; POLQA" from
        /// the counts of summary result messages.
        /// </summary>
        public string ScoringAlgorithm
        {
            get { return _scoringAlgorithm; }
            set { SetProperty(ref _scoringAlgorithm, value, "ScoringAlgorithm"); }
        }
        /// <summary>
        /// Filled from the metadata key of the same name; SetTaskMetaData puts "V2.4" here whenever
        /// that key is absent.
        /// </summary>
        public string PolqaVersion
        {
            get { return _polqaVersion; }
            set { SetProperty(ref _polqaVersion, value, "PolqaVersion"); }
        }
        /// <summary>
        /// Written through DefineScoringAlgorithm when its flag is true; the downlink counterpart
        /// below is written when the flag is false.
        /// </summary>
        public string ScoringAlgorithmUpLink
        {
            get { return _scoringAlgorithmUpLink; }
            set { SetProperty(ref _scoringAlgorithmUpLink, value, "ScoringAlgorithmUpLink"); }
        }
        public string ScoringAlgorithmDownLink
        {
            get { return _scoringAlgorithmDownLink; }
            set { SetProperty(ref _scoringAlgorithmDownLink, value, "ScoringAlgorithmDownLink"); }
        }


        /// <summary>
        /// Assigned by the constructor, so a change notification is raised during construction.
        /// </summary>
        public uint ChannelIndex
        {
            get { return channelIndex; }
            set { SetProperty(ref channelIndex, value, "ChannelIndex"); }
        }
        public uint OriginalChannelIndex
        {
            get { return originalchannelIndex; }
            set { SetProperty(ref originalchannelIndex, value, "OriginalChannelIndex"); }
        }
        public string AudioQualityDeviceName
        {
            get { return audioQualityDeviceName; }
            set { SetProperty(ref audioQualityDeviceName, value, "AudioQualityDeviceName"); }
        }
        public string CallPerformanceDeviceName
        {
            get { return callPerformanceDeviceName; }
            set { SetProperty(ref callPerformanceDeviceName, value, "CallPerformanceDeviceName"); }
        }
        public string NumberToDial
        {
            get { return numberToDial; }
            set { SetProperty(ref numberToDial, value, "NumberToDial"); }
        }
        public string NumberDialingFrom
        {
            get { return numberDialingFrom; }
            set { SetProperty(ref numberDialingFrom, value, "NumberDialingFrom"); }
        }
        public string BTDeviceName
        {
            get { return bTDeviceName; }
            set { SetProperty(ref bTDeviceName, value, "BTDeviceName"); }
        }
        public string BTDeviceAddr
        {
            get { return bTDeviceAddr; }
            set { SetProperty(ref bTDeviceAddr, value, "BTDeviceAddr"); }
        }
        /// <summary>
        /// Seconds of active call time summed by the call result collection; CalculateCallResults
        /// writes it, and the empty-list reset leaves it unchanged.
        /// </summary>
        public float TotalCallDuration
        {
            get { return totalCallDuration; }
            set { SetProperty(ref totalCallDuration, value, "TotalCallDuration"); }
        }
        /// <summary>
        /// Replaced only when the message list holds PTT data; otherwise it keeps whatever object
        /// it held before, which is null for a new channel.
        /// </summary>
        public PTTStatistics PTTStats
        {
            get { return pTTStats; }
            set { SetProperty(ref pTTStats, value, "PTTStats"); }
        }
        public ExternalDevice SelectedExternalDevice
        {
            get { return selectedExternalDevice; }
            set { SetProperty(ref selectedExternalDevice, value, "SelectedExternalDevice"); }
        }
        public AudioInterface AudioInterface
        {
            get { return audioInterface; }
            set { SetProperty(ref audioInterface, value, "AudioInterface"); }
        }

        public string InternetTimeSyncServer
        {
            get { return internetTimeSyncServer; }
            set { SetProperty(ref internetTimeSyncServer, value, "InternetTimeSyncServer"); }
        }

        public TimeSpan BluetoothWaitBeforeAnswer
        {
            get { return bluetoothWaitBeforeAnswer; }
            set { SetProperty(ref bluetoothWaitBeforeAnswer, value, "BluetoothWaitBeforeAnswer"); }
        }

        public TimeSpan MobileToMobileCallTimeTolerance
        {
            get { return mobileToMobileCallTimeTolerance; }
            set { SetProperty(ref mobileToMobileCallTimeTolerance, value, "MobileToMobileCallTimeTolerance"); }
        }
        /// <summary>
        /// The setter copies recognized keys into the flat properties below before the dictionary
        /// itself is stored.
        /// </summary>
        public Dictionary<string, string> TaskMetaData
        {
            get { return taskMetaData; }
            set
            {
                // Assigning null stores null but copies nothing, so properties filled from an
                // earlier dictionary keep their values.
                if (value != null)
                {
                    // Runs before SetProperty, so any handler reacting to the TaskMetaData
                    // notification already sees the copied properties updated.
                    SetTaskMetaData(value);
                }
                SetProperty(ref taskMetaData, value, "TaskMetaData");
            }
        }

        /// <summary>
        /// These three are plain auto properties with no change notification; TaskType is filled
        /// from the metadata key of the same name.
        /// </summary>
        public int InputLevel { get; set; }
        public int OutputLevel { get; set; }
        public string TaskType { get; set; }

        /// <summary>
        /// Each key is copied only if present, looked up with the dictionary's own comparer; an
        /// absent key leaves the matching property as it was, so values from an earlier assignment
        /// can survive. Values stay raw strings, so a CycleCount of "10" is stored as the text "10"
        /// and nothing is parsed or checked here.
        /// </summary>
        private void SetTaskMetaData(Dictionary<string, string> value)
        {
            if (value.ContainsKey("TaskType"))
                TaskType = value["TaskType"];
            if (value.ContainsKey("ReferenceFilePath"))
                ReferenceFilePath = value["ReferenceFilePath"];
            if (value.ContainsKey("SourceFilePath"))
                SourceFilePath = value["SourceFilePath"];
            if (value.ContainsKey("CycleCount"))
                CycleCount = value["CycleCount"];
            if (value.ContainsKey("ExternalDevice"))
                ExternalDevice = value["ExternalDevice"];
            if (value.ContainsKey("ExternalDeviceChannelIndex"))
                ExternalDeviceChannelIndex = value["ExternalDeviceChannelIndex"];
            if (value.ContainsKey("CycleTimeSeconds"))
                CycleTimeSeconds = value["CycleTimeSeconds"];
            if (value.ContainsKey("UseDefaultValues"))
                UseDefaultValues = value["UseDefaultValues"];
            if (value.ContainsKey("IsAFSEnabled"))
                IsAFSEnabled = value["IsAFSEnabled"];
            if (value.ContainsKey("AFSCount"))
                AFSCount = value["AFSCount"];
            if (value.ContainsKey("ScoringModel"))
                ScoringModel = value["ScoringModel"];
            if (value.ContainsKey("SampleRate"))
                SampleRate = value["SampleRate"];
            if (value.ContainsKey("CollectUplinkFiles"))
                CollectUplinkFiles = value["CollectUplinkFiles"];
            if (value.ContainsKey("CollectUplinkScores"))
                CollectUplinkScores = value["CollectUplinkScores"];

            // Keys with the "Connection." prefix map to properties named with that prefix and
            // without the dots; the codec keys map to names using underscores.
            if (value.ContainsKey("Connection.Host"))
                ConnectionHost = value["Connection.Host"];
            if (value.ContainsKey("Connection.Port"))
                ConnectionPort = value["Connection.Port"];
            if (value.ContainsKey("Connection.PublicIdentity"))
                ConnectionPublicIdentity = value["Connection.PublicIdentity"];
            if (value.ContainsKey("Connection.PrivateIdentity"))
                ConnectionPrivateIdentity = value["Connection.PrivateIdentity"];
            if (value.ContainsKey("Connection.Password"))
                ConnectionPassword = value["Connection.Password"];
            if (value.ContainsKey("Connection.Realm"))
                ConnectionRealm = value["Connection.Realm"];
            if (value.ContainsKey("Connection.IpVersion"))
                ConnectionIpVersion = value["Connection.IpVersion"];
            if (value.ContainsKey("Connection.Transport"))
                ConnectionTransport = value["Connection.Transport"];
            if (value.ContainsKey("Connection.Codec.nb_be"))
                ConnectionCodec_nb_be = value["Connection.Codec.nb_be"];
            if (value.ContainsKey("Connection.Codec.nb_oa"))
                ConnectionCodec_nb_oa = value["Connection.Codec.nb_oa"];
            if (value.ContainsKey("Connection.Codec.wb_be"))
                ConnectionCodec_wb_be = value["Connection.Codec.wb_be"];
            if (value.ContainsKey("Connection.Codec.wb_oa"))
                ConnectionCodec_wb_oa = value["Connection.Codec.wb_oa"];

            // PolqaVersion is the only key with a fallback, so every assignment either copies the
            // supplied value or resets it to "V2.4", and, unlike the other targets here, it raises
            // a change notification.
            if (value.ContainsKey("PolqaVersion"))
                PolqaVersion = value["PolqaVersion"];
            else
                PolqaVersion = "V2.4";
        }

        /// <summary>
        /// The connection properties below are plain auto properties with no change notification;
        /// they hold raw strings from the metadata.
        /// </summary>
        public string ConnectionCodec_wb_oa
        {
            get; set;
        }

        /// <summary>
        /// Private setter, so within this class only SetTaskMetaData writes it; the nb_be codec
        /// value below is handled the same way.
        /// </summary>
        public string ConnectionCodec_wb_be
        {
            get; private set;
        }

        public string ConnectionCodec_nb_be
        {
            get; private set;
        }

        public string ConnectionCodec_nb_oa
        {
            get; set;
        }

        public string ConnectionTransport
        {
            get; set;
        }

        public string ConnectionIpVersion
        {
            get; set;
        }

        public string ConnectionRealm
        {
            get; set;
        }

        public string ConnectionPassword
        {
            get; set;
        }

        public string ConnectionPrivateIdentity
        {
            get; set;
        }

        public string ConnectionPublicIdentity
        {
            get; set;
        }

        public string ConnectionPort
        {
            get; set;
        }

        public string ConnectionHost
        {
            get; set;
        }

        /// <summary>
        /// Flag-like and numeric settings are kept as the strings given in metadata; any parsing is
        /// left to whoever reads them.
        /// </summary>
        public string CollectUplinkFiles
        {
            get;
            set;
        }

        public string SampleRate
        {
            get;
            set;
        }

        public string ScoringModel
        {
            get;
            set;
        }

        public string AFSCount
        {
            get;
            set;
        }

        public string UseDefaultValues
        {
            get;
            set;
        }

        public string IsAFSEnabled
        {
            get;
            set;
        }

        public string CycleTimeSeconds
        {
            get;
            set;
        }

        public string ExternalDeviceChannelIndex
        {
            get;
            set;
        }

        public string ExternalDevice
        {
            get;
            set;
        }

        public string CycleCount
        {
            get;
            set;
        }

        public string SourceFilePath
        {
            get;
            set;
        }

        public string ReferenceFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Skips the notification when the new string equals the current one, using string
        /// equality, so assigning the same name twice raises one event.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Unlike Name, this setter has no equality check and raises a notification on every
        /// assignment, even with an unchanged value; Model, Role, HardwareID and Adapter behave the
        /// same.
        /// </summary>
        public string Make
        {
            get { return _make; }
            set
            {
                _make = value;
                OnPropertyChanged("Make");
            }
        }

        public string Model
        {
            get { return _model; }
            set
            {
                _model = value;
                OnPropertyChanged("Model");
            }
        }

        public string Role
        {
            get { return _role; }
            set
            {
                _role = value;
                OnPropertyChanged("Role");
            }
        }

        public string HardwareID
        {
            get { return _hardwareID; }
            set
            {
                _hardwareID = value;
                OnPropertyChanged("HardwareID");
            }
        }

        public string Adapter
        {
            get { return _adapter; }
            set
            {
                _adapter = value;
                OnPropertyChanged("Adapter");
            }
        }

        /// <summary>
        /// Raises a notification only when the value actually changes, like Name.
        /// </summary>
        public string DeviceID
        {
            get { return _deviceID; }
            set
            {
                if (_deviceID == value)
                    return;
                _deviceID = value;
                OnPropertyChanged("DeviceID");
            }
        }

        public string NomadHWSerialNumber
        {
            get
            {
                return _nomadHWSerialNumber;
            }
            set
            {
                if (_nomadHWSerialNumber == value)
                    return;
                _nomadHWSerialNumber = value;
                OnPropertyChanged("NomadHWSerialNumber");
            }
        }

        /// <summary>
        /// Holds the call result collection's TotalCount as a float; the private setter compares
        /// exactly and raises a notification only on a change.
        /// </summary>
        public float Attempts
        {
            get { return _attempts; }
            private set
            {
                if (_attempts == value)
                    return;
                _attempts = value;
                OnPropertyChanged("Attempts");
            }
        }

        /// <summary>
        /// Average access time in seconds as reported by the call result collection.
        /// </summary>
        public float MeanSetupTime
        {
            get { return _meanSetupTime; }
            private set
            {
                if (_meanSetupTime == value)
                    return;
                _meanSetupTime = value;
                OnPropertyChanged("MeanSetupTime");
            }
        }

        /// <summary>
        /// The percentages from here to AccessTimeoutPercent are copied from CallResultCollection
        /// by CalculateCallResults, and are only reset to zero when the message list is empty.
        /// </summary>
        public float SuccessInitPercent
        {
            get { return _successInitPercent; }
            private set
            {
                if (_successInitPercent == value)
                    return;
                _successInitPercent = value;
                OnPropertyChanged("SuccessInitPercent");
            }
        }

        public float SuccessRetentionPercent
        {
            get { return _successRetentionPercent; }
            private set
            {
                if (_successRetentionPercent == value)
                    return;
                _successRetentionPercent = value;
                OnPropertyChanged("SuccessRetentionPercent");
            }
        }

        public float FailedInitPercent
        {
            get { return _failedInitPercent; }
            private set
            {
                if (_failedInitPercent == value)
                    return;
                _failedInitPercent = value;
                OnPropertyChanged("FailedInitPercent");
            }
        }

        /// <summary>
        /// Written by CalculateCallResults but not touched by the empty-list reset, so it keeps its
        /// last computed value.
        /// </summary>
        public float InvalidAttemptPercent
        {
            get { return _invalidAttemptPercent; }
            private set
            {
                if (_invalidAttemptPercent == value)
                    return;
                _invalidAttemptPercent = value;
                OnPropertyChanged("InvalidAttemptPercent");
            }
        }

        public float NoServicePercent
        {
            get { return _noServicePercent; }
            private set
            {
                if (_noServicePercent == value)
                    return;
                _noServicePercent = value;
                OnPropertyChanged("NoServicePercent");
            }
        }

        public float DropPercent
        {
            get { return _dropPercent; }
            private set
            {
                if (_dropPercent == value)
                    return;
                _dropPercent = value;
                OnPropertyChanged("DropPercent");
            }
        }

        public float VoicemailPercent
        {
            get { return _voicemailPercent; }
            private set
            {
                if (_voicemailPercent == value)
                    return;
                _voicemailPercent = value;
                OnPropertyChanged("VoicemailPercent");
            }
        }

        public float BusyPercent
        {
            get { return _busyPercent; }
            private set
            {
                if (_busyPercent == value)
                    return;
                _busyPercent = value;
                OnPropertyChanged("BusyPercent");
            }
        }

        public float FastBusyPercent
        {
            get { return _fastBusyPercent; }
            private set
            {
                if (_fastBusyPercent == value)
                    return;
                _fastBusyPercent = value;
                OnPropertyChanged("FastBusyPercent");
            }
        }

        public float AccessTimeoutPercent
        {
            get { return _accessTimeoutPercent; }
            private set
            {
                if (_accessTimeoutPercent == value)
                    return;
                _accessTimeoutPercent = value;
                OnPropertyChanged("AccessTimeoutPercent");
            }
        }

        /// <summary>
        /// Number of RemoteDeviceSignalMessage entries found in the message list.
        /// </summary>
        public uint SignalStrengthMessageCount
        {
            get { return _signalStengthMessageCount; }
            private set
            {
                if (_signalStengthMessageCount == value)
                    return;
                _signalStengthMessageCount = value;
                OnPropertyChanged("SignalStrengthMessageCount");
            }
        }

        /// <summary>
        /// Time-based mean produced by MeanValueTimeGenerator over the signal messages, narrowed
        /// from its MeanValue to float.
        /// </summary>
        public float MeanSignalStrength
        {
            get { return _meanSignalStrength; }
            private set
            {
                if (_meanSignalStrength == value)
                    return;
                _meanSignalStrength = value;
                OnPropertyChanged("MeanSignalStrength");
            }
        }

        /// <summary>
        /// Number of RemoteDeviceBatteryMessage entries found in the message list.
        /// </summary>
        public uint BatteryMessageCount
        {
            get { return _batteryMessageCount; }
            private set
            {
                if (_batteryMessageCount == value)
                    return;
                _batteryMessageCount = value;
                OnPropertyChanged("BatteryMessageCount");
            }
        }

        /// <summary>
        /// Time-based mean of the battery messages, computed the same way as MeanSignalStrength.
        /// </summary>
        public float MeanBatteryLevel
        {
            get { return _meanBatteryLevel; }
            private set
            {
                if (_meanBatteryLevel == value)
                    return;
                _meanBatteryLevel = value;
                OnPropertyChanged("MeanBatteryLevel");
            }
        }

        /// <summary>
        /// Copied from the call result collection; zeroed along with the other error counts when
        /// the message list is empty.
        /// </summary>
        public uint BCErrorCount
        {
            get { return _bcErrorCount; }
            private set
            {
                if (_bcErrorCount == value)
                    return;
                _bcErrorCount = value;
                OnPropertyChanged("BCErrorCount");
            }
        }

        public uint PhysicalLinkErrorCount
        {
            get { return _physicalLinkErrorCount; }
            private set
            {
                if (_physicalLinkErrorCount == value)
                    return;
                _physicalLinkErrorCount = value;
                OnPropertyChanged("PhysicalLinkErrorCount");
            }
        }

        /// <summary>
        /// Sum of the collection's own logical device error count and the number of calls whose
        /// result is DEVICE_ERROR_DEPRECATED.
        /// </summary>
        public uint LogicalDeviceErrorCount
        {
            get { return _logicalDeviceErrorCount; }
            private set
            {
                if (_logicalDeviceErrorCount == value)
                    return;
                _logicalDeviceErrorCount = value;
                OnPropertyChanged("LogicalDeviceErrorCount");
            }
        }

        /// <summary>
        /// The audio verification values below are written only when the list contains audio
        /// verification messages; otherwise they keep their previous values.
        /// </summary>
        public uint VerifiedAudioAttempts
        {
            get { return _verifiedAudioAttempts; }
            private set
            {
                if (_verifiedAudioAttempts == value)
                    return;
                _verifiedAudioAttempts = value;
                OnPropertyChanged("VerifiedAudioAttempts");
            }
        }

        public uint VerifiedAudioCount
        {
            get { return _verifiedAudioCount; }
            private set
            {
                if (_verifiedAudioCount == value)
                    return;
                _verifiedAudioCount = value;
                OnPropertyChanged("VerifiedAudioCount");
            }
        }

        /// <summary>
        /// Attempts minus verified count, computed in unsigned arithmetic.
        /// </summary>
        public uint AudioVerificationFailedCount
        {
            get { return _audioVerificationFailedCount; }
            private set
            {
                if (_audioVerificationFailedCount == value)
                    return;
                _audioVerificationFailedCount = value;
                OnPropertyChanged("AudioVerificationFailedCount");
            }
        }

        /// <summary>
        /// Stored as a fraction of attempts between 0 and 1, not scaled by 100; for example 2
        /// failures out of 8 attempts give 0.25.
        /// </summary>
        public float AudioVerificationFailedPercent
        {
            get { return _audioVerificationFailedPercent; }
            private set
            {
                if (_audioVerificationFailedPercent == value)
                    return;
                _audioVerificationFailedPercent = value;
                OnPropertyChanged("AudioVerificationFailedPercent");
            }
        }

        /// <summary>
        /// Returns the single list created by the constructor; there is no setter, so callers add,
        /// remove or clear messages through this reference and CalculateValues reads the same
        /// instance.
        /// </summary>
        public List<IMessage> MessageList
        {
            get { return _messages; }
        }

        /// <summary>
        /// Separate auto property; the constructor does not create it, so it starts as null, and
        /// CalculateValues does not read it.
        /// </summary>
        public List<IMessage> MessageListVQ { get; set; }
        #region Private definitions
        /// <summary>
        /// Logger for this instance, created once in the constructor.
        /// </summary>
        protected ILog LogTo { get; private set; }
        public string CollectUplinkScores { get; private set; }
        public object Connection { get; private set; }

        /// <summary>
        /// Readonly, so the list instance handed out by MessageList never changes for the life of
        /// the object.
        /// </summary>
        private readonly List<IMessage> _messages;
        private readonly List<IMessage> _messagesvq;

        private float _accessTimeoutPercent;
        private string _adapter;
        private float _attempts;
        private uint _audioVerificationFailedCount;
        private float _audioVerificationFailedPercent;
        private uint _batteryMessageCount;
        private uint _bcErrorCount;
        private float _busyPercent;

        private string _deviceID;

        private float _dropPercent;
        private float _failedInitPercent;
        private float _fastBusyPercent;

        private string _hardwareID;

        private float _invalidAttemptPercent;
        private uint _logicalDeviceErrorCount;
        private string _make;
        private float _meanBatteryLevel;
        private float _meanSetupTime;
        private float _meanSignalStrength;
        private string _model;
        private string _name;
        private float _noServicePercent;
        private string _nomadHWSerialNumber;
        private uint _physicalLinkErrorCount;
        private string _role;
        private uint _signalStengthMessageCount;
        private float _successInitPercent;
        private float _successRetentionPercent;

        private uint _verifiedAudioAttempts;
        private uint _verifiedAudioCount;
        private float _voicemailPercent;
        private string _scoringAlgorithm;
        private string _scoringAlgorithmUpLink;
        private string _scoringAlgorithmDownLink;
        private double _narrowbandratio;
        private double _widebandratio;
        private double _narrowbandratioUL;
        private double _widebandratioUL;
        private string _polqaVersion;
        private string _nbrationstring;
        private string _wbrationstring;
        private string _nbrationstringul;
        private string _wbrationstringul;
        private uint channelIndex;
        private uint originalchannelIndex;
        private string audioQualityDeviceName;
        private string callPerformanceDeviceName;
        private string numberToDial;
        private string numberDialingFrom;
        private string bTDeviceName;
        private string bTDeviceAddr;
        private float totalCallDuration;
        private PTTStatistics pTTStats;
        private ExternalDevice selectedExternalDevice;
        private AudioInterface audioInterface;
        private string internetTimeSyncServer;
        private TimeSpan bluetoothWaitBeforeAnswer;
        private TimeSpan mobileToMobileCallTimeTolerance;
        private Dictionary<string, string> taskMetaData;
        #endregion Private definitions
        #region Public functions and methods

        /// <summary>
        /// The list is created before ChannelIndex is set so MessageList is never null once
        /// construction finishes.
        /// </summary>
        public NomadReportChannel(uint channelIndex)
        {
            _messages = new List<IMessage>();
            ChannelIndex = channelIndex;
            // GetType returns the runtime type, so an instance of a derived class logs under that
            // derived type's name.
            LogTo = LogManager.GetLogger(GetType());
        }

        /// <summary>
        /// Recomputes every derived statistic from MessageList; call it after the list has been
        /// filled, and again after it changes, because none of the statistics update on their own.
        /// </summary>
        public void CalculateValues()
        {
            // The count check also protects the Last() calls below, which would throw on an empty
            // list.
            if (MessageList.Count > 0)
            {
                // PTT statistics are rebuilt from scratch each time and calculated right away;
                // without PTT data the previous PTTStats object stays.
                if (PTTStatistics.ContainsPTTData(MessageList))
                {
                    PTTStats = new PTTStatistics(MessageList);
                    PTTStats.CalculateValues();
                }
                BatteryMessageCount =
                    (uint)MessageList.Count(param => param is RemoteDeviceBatteryMessage);

                // The reference time passed to the generator comes from the last message by list
                // position, not necessarily the one with the latest timestamp, so the order of
                // MessageList affects the result.
                var batteryMean = new MeanValueTimeGenerator<RemoteDeviceBatteryMessage>(MessageList.Last().Header.DateTime);
                foreach (var message in MessageList.Where(param => param is RemoteDeviceBatteryMessage))
                {
                    batteryMean.AddMessage((RemoteDeviceBatteryMessage)message);
                }
                // MeanValue is read only after CalculateMeanValue has run on all added messages.
                batteryMean.CalculateMeanValue();
                MeanBatteryLevel = (float)batteryMean.MeanValue;

                SignalStrengthMessageCount =
                    (uint)MessageList.Count(param => param is RemoteDeviceSignalMessage);

                // Same procedure as for battery, with the same reference time taken from the last
                // message in the list.
                var signalMean = new MeanValueTimeGenerator<RemoteDeviceSignalMessage>(MessageList.Last().Header.DateTime);
                foreach (var message in MessageList.Where(param => param is RemoteDeviceSignalMessage))
                {
                    signalMean.AddMessage((RemoteDeviceSignalMessage)message);
                }
                signalMean.CalculateMeanValue();
                MeanSignalStrength = (float)signalMean.MeanValue;

                // The helpers below run only for a non-empty list; audio verification and band
                // ratio values are left unchanged when the matching message types are missing.
                CalculateCallResults();
                CalculateAudioVerificationResults();
                SetScoringAlgorithmUplinkDownlink();
            }
            else
            {
                // The empty-list path resets only call-result statistics and error counts; battery
                // and signal means, PTT stats, audio verification and band ratios keep their
                // previous values.
                SetAllFieldsToZero(true);
            }
        }

        public void UpdateUplinkNBWB()
        {
        }

        /// <summary>
        /// Decides ScoringAlgorithm from the counts of P.862 and P.863 summary messages, then fills
        /// the downlink band ratios from the same list.
        /// </summary>
        private void SetScoringAlgorithmUplinkDownlink()
        {
            try
            {
                var rr = MessageList.Where(a => a is MOSSummaryResultBaseMessage);
                var vmoss = rr.Cast<MOSSummaryResultBaseMessage>();
                var p862Count = vmoss.Count(m => m is P862SummaryResultMessage);
                var p863Count = vmoss.Count(m => m is P863SummaryResultMessage);
                // For example, 3 P.862 and 5 P.863 summaries give "POLQA"; a tie, including no
                // summary messages at all, gives "PESQ & POLQA", because the final equality test
                // covers every remaining case.
                if (p862Count > p863Count)
                    ScoringAlgorithm = "PESQ";
                else if (p863Count > p862Count)
                    ScoringAlgorithm = "POLQA";
                else if (p863Count == p862Count)
                    ScoringAlgorithm = "PESQ & POLQA";

                // Passing false stores the results in the downlink ratio properties rather than
                // the UL ones.
                CalculateNBWB(MessageList, false);

            }
            catch (Exception ex)
            {
                // Any exception is logged at debug level and not rethrown, so properties set
                // before the failure keep their new values and CalculateValues returns normally.
                LogTo.Debug(ex.ToString());
            }
        }
        /// <summary>
        /// Splits Normal detail results at a WidebandRatio of 0.09 into narrowband and wideband
        /// shares; updateUL picks whether the UL or the plain properties receive them.
        /// </summary>
        public void CalculateNBWB(List<IMessage> messagelist, bool updateUL = false)
        {
            IEnumerable<P862DetailResultMessage> p862messages = null;
            IEnumerable<P863DetailResultMessage> p863messages = null;
            try
            {
                // Where followed by Cast yields only messages of the exact detail type, so the
                // cast cannot meet another message type.
                p862messages = messagelist.Where(m => m is P862DetailResultMessage).Cast<P862DetailResultMessage>().AsEnumerable();
            }
            catch (Exception ex)
            {
                Console.Write("Supress the error : " + ex.Message);
            }

            try
            {
                p863messages = messagelist.Where(m => m is P863DetailResultMessage).Cast<P863DetailResultMessage>().AsEnumerable();
            }
            catch (Exception ex)
            {
                Console.Write("Supress the error : " + ex.Message);
            }

            // This block runs only when at least one P.862 detail message exists; with none, the
            // ratio properties keep their previous values unless the P.863 block below sets them.
            if (p862messages != null && p862messages.Any())
            {
                int total;
                // Only Normal results in the downlink direction are counted, whatever updateUL is
                // set to. updateUL only picks which properties receive the result. This is a
                // deferred query, so each Count below walks the message list again.
                var audiotransferfilter = p862messages.Where(x => x.TransferDirection == AudioTransferDirection.Downlink && x.Classification == AudioClassification.Normal);
                var wbtotal = audiotransferfilter.Where(x => x.WidebandRatio >= 0.09).Sum(x => x.WidebandRatio);
                var nbtotal = audiotransferfilter.Where(x => x.WidebandRatio < 0.09).Sum(x => x.WidebandRatio);
                // Total counts every filtered result, so narrowband plus wideband counts equal it
                // and the two shares add up to 100 before rounding.
                total = audiotransferfilter.Count();
                var widebandcondition = (audiotransferfilter.Count(x => x.WidebandRatio >= 0.09));
                var narrowbandcondition = (audiotransferfilter.Count(x => x.WidebandRatio < 0.09));

                // For example, 3 results out of 10 below 0.09 give 30; 2 out of 3 give 66.666...,
                // shown as "66.67" after rounding. When narrowband count is above zero, total is
                // above zero as well, so the division is never by zero.
                if (narrowbandcondition > 0)
                {
                    if (updateUL)
                    {
                        NarrowBandRatioPercentUL = 100 * (Convert.ToDouble(narrowbandcondition) / Convert.ToDouble(total));
                        NbRatioStringUL = Math.Round(NarrowBandRatioPercentUL, 2).ToString();
                    }
                    else
                    {
                        NarrowBandRatioPercent = 100 * (Convert.ToDouble(narrowbandcondition) / Convert.ToDouble(total));
                        NbRatioString = Math.Round(NarrowBandRatioPercent, 2).ToString();
                    }


                }
                else
                {
                    // With no narrowband results, including the case where the filter matched
                    // nothing, the share is set to 0 and its text to "0".
                    if (updateUL)
                    {
                        NarrowBandRatioPercentUL = 0;
                        NbRatioStringUL = NarrowBandRatioPercentUL.ToString();
                    }
                    else
                    {
                        NarrowBandRatioPercent = 0;
                        NbRatioString = NarrowBandRatioPercent.ToString();
                    }
                }

                // The wideband share follows the same pattern, with 0.09 itself counted as
                // wideband.
                if (widebandcondition > 0)
                {
                    if (updateUL)
                    {
                        WideBandRaitoPercentUL = 100 * (Convert.ToDouble(widebandcondition) / Convert.ToDouble(total));
                        WbRatioStringUL = Math.Round(WideBandRaitoPercentUL, 2).ToString();
                    }
                    else
                    {
                        WideBandRaitoPercent = 100 * (Convert.ToDouble(widebandcondition) / Convert.ToDouble(total));
                        WbRatioString = Math.Round(WideBandRaitoPercent, 2).ToString();
                    }
                }
                else
                {
                    if (updateUL)
                    {
                        WideBandRaitoPercentUL = 0;
                        WbRatioStringUL = WideBandRaitoPercentUL.ToString();
                    }
                    else
                    {
                        WideBandRaitoPercent = 0;
                        WbRatioString = WideBandRaitoPercent.ToString();
                    }
                }

            }
            // Runs after the P.862 block and writes the same properties, so when both detail types
            // exist the P.863 figures are the ones left.
            if (p863messages != null && p863messages.Any())
            {
                int total;
                // Same Normal-downlink filter and 0.09 threshold as the P.862 block.
                var audiotransferfilter = p863messages.Where(x => x.TransferDirection == AudioTransferDirection.Downlink && x.Classification == AudioClassification.Normal);
                var wbtotal = audiotransferfilter.Where(x => x.WidebandRatio >= 0.09).Sum(x => x.WidebandRatio);
                var nbtotal = audiotransferfilter.Where(x => x.WidebandRatio < 0.09).Sum(x => x.WidebandRatio);
                total = audiotransferfilter.Count();
                var widebandcondition = (audiotransferfilter.Count(x => x.WidebandRatio >= 0.09));
                var narrowbandcondition = (audiotransferfilter.Count(x => x.WidebandRatio < 0.09));

                // Same narrowband calculation as above, for example 1 of 4 results below 0.09
                // giving 25.
                if (narrowbandcondition > 0)
                {
                    if (updateUL)
                    {
                        NarrowBandRatioPercentUL = 100 * (Convert.ToDouble(narrowbandcondition) / Convert.ToDouble(total));
                        NbRatioStringUL = Math.Round(NarrowBandRatioPercentUL, 2).ToString();
                    }
                    else
                    {
                        NarrowBandRatioPercent = 100 * (Convert.ToDouble(narrowbandcondition) / Convert.ToDouble(total));
                        NbRatioString = Math.Round(NarrowBandRatioPercent, 2).ToString();
                    }
                }
                else
                {
                    if (updateUL)
                    {
                        NarrowBandRatioPercentUL = 0;
                        NbRatioStringUL = NarrowBandRatioPercentUL.ToString();
                    }
                    else
                    {
                        NarrowBandRatioPercent = 0;
                        NbRatioString = NarrowBandRatioPercent.ToString();
                    }
                }

                // Same wideband calculation as above, with 0.09 and higher counted as wideband.
                if (widebandcondition > 0)
                {
                    if (updateUL)
                    {
                        WideBandRaitoPercentUL = 100 * (Convert.ToDouble(widebandcondition) / Convert.ToDouble(total));
                        WbRatioStringUL = Math.Round(WideBandRaitoPercentUL, 2).ToString();
                    }
                    else
                    {
                        WideBandRaitoPercent = 100 * (Convert.ToDouble(widebandcondition) / Convert.ToDouble(total));
                        WbRatioString = Math.Round(WideBandRaitoPercent, 2).ToString();
                    }

                }
                else
                {
                    if (updateUL)
                    {
                        WideBandRaitoPercentUL = 0;
                        WbRatioStringUL = WideBandRaitoPercentUL.ToString();
                    }
                    else
                    {
                        WideBandRaitoPercent = 0;
                        WbRatioString = WideBandRaitoPercent.ToString();
                    }
                }
            }
        }


        /// <summary>
        /// Same tie rule as SetScoringAlgorithmUplinkDownlink: equal counts, including both zero,
        /// give "PESQ &amp; POLQA"; the result goes to the uplink or downlink property depending on
        /// istUplink.
        /// </summary>
        private void SetScoringAlgorithm(int p862Count, int p863Count, bool istUplink)
        {
            if (p862Count > p863Count)
                DefineScoringAlgorithm(istUplink, "PESQ");
            else if (p863Count > p862Count)
                DefineScoringAlgorithm(istUplink, "POLQA");
            else if (p863Count == p862Count)
                DefineScoringAlgorithm(istUplink, "PESQ & POLQA");
        }

        /// <summary>
        /// True writes ScoringAlgorithmUpLink, false writes ScoringAlgorithmDownLink;
        /// ScoringAlgorithm itself is not touched.
        /// </summary>
        private void DefineScoringAlgorithm(bool istUplink, string scoringAlgorithm)
        {
            if (istUplink)
                ScoringAlgorithmUpLink = scoringAlgorithm;
            else
                ScoringAlgorithmDownLink = scoringAlgorithm;
        }

        /// <summary>
        /// Forwards the flag to the call-result reset; the only call shown passes true, so the
        /// error counts are cleared too.
        /// </summary>
        private void SetAllFieldsToZero(bool includeErrors)
        {
            SetAllCallResultValuesToZero(includeErrors);
        }

        /// <summary>
        /// Loads every call result message into a fresh CallResultCollection and copies its totals,
        /// averages and percentages into this channel's properties.
        /// </summary>
        private void CalculateCallResults()
        {
            IEnumerable<IMessage> callResultMessages =
                   MessageList.Where(param => param is CallResultMessageBase);

            var collection = new CallResultCollection();

            foreach (IMessage message in callResultMessages)
            {
                collection.Add((CallResultMessageBase)message);
            }

            // TotalCount is stored in a float property, so counts are held as floating-point
            // values.
            Attempts = collection.TotalCount;
            TotalCallDuration = (float)collection.TotalActiveCallDuration.TotalSeconds;
            BCErrorCount = collection.BCErrorCount;
            PhysicalLinkErrorCount = collection.PhysicalLinkErrorCount;

            // Counts results equal to DEVICE_ERROR_DEPRECATED using the collection's enumeration
            // of its added messages.
            int failedCalls = collection.Count(param => param.Result == CallResult.DEVICE_ERROR_DEPRECATED);

            // Device error (DEVICE_ERROR) results are added to the collection's own logical device error count.
            // For example, 2 collection errors and 3 failed calls give 5.
            LogicalDeviceErrorCount = collection.LogicalDeviceErrorCount + (uint)failedCalls;

            MeanSetupTime = collection.AverageAccessTimeSeconds;

            SuccessRetentionPercent = collection.SuccessfulRetentionPercent;
            SuccessInitPercent = collection.SuccessfulInitiationPercent;
            FailedInitPercent = collection.FailedInitiationPercent;

            // Only DropPercent is guarded: a NaN from the collection, such as when there are no
            // calls to divide by, becomes 0 instead of being shown as NaN.
            DropPercent = double.IsNaN(collection.DropPercent) ? 0.0F : (float)collection.DropPercent;

            NoServicePercent = collection.NoServicePercent;

            // The voicemail, busy and fast busy values are narrowed to float as given, without a
            // NaN check.
            VoicemailPercent = (float)collection.VoicemailPercent;

            BusyPercent = (float)collection.BusyPercent;

            FastBusyPercent = (float)collection.FastBusyPercent;

            AccessTimeoutPercent = collection.AccessTimeoutPercent;

            InvalidAttemptPercent = collection.InvalidAttemptPercent;
        }

        /// <summary>
        /// InvalidAttemptPercent and TotalCallDuration are not reset here and keep their last
        /// values.
        /// </summary>
        private void SetAllCallResultValuesToZero(bool includeErrors)
        {
            Attempts = 0.0F;
            MeanSetupTime = 0.0F;
            SuccessInitPercent = 0.0F;
            SuccessRetentionPercent = 0.0F;
            FailedInitPercent = 0.0F;
            NoServicePercent = 0.0F;
            DropPercent = 0.0F;
            VoicemailPercent = 0.0F;
            BusyPercent = 0.0F;
            FastBusyPercent = 0.0F;
            AccessTimeoutPercent = 0.0F;

            // With includeErrors false, the three error counts are left as they were.
            if (includeErrors)
            {
                BCErrorCount = 0;
                PhysicalLinkErrorCount = 0;
                LogicalDeviceErrorCount = 0;
            }
        }

        /// <summary>
        /// Fills the audio verification counts and failure fraction from AudioVerificationMessage
        /// entries through AudioVerificationResultCollection.
        /// </summary>
        private void CalculateAudioVerificationResults()
        {
            IEnumerable<IMessage> messages = MessageList.Where(param => param is AudioVerificationMessage);

            // With no audio verification messages the method returns early, leaving the previous
            // verification values in place.
            if (messages.Count() <= 0)
                return;

            var collection = new AudioVerificationResultCollection();

            foreach (IMessage message in messages)
            {
                collection.Add((AudioVerificationMessage)message);
            }

            // Stats must be calculated before the attempt and verified counts are read below.
            collection.CalculateStats();

            // A second guard: if the collection reports no entries after adding, the properties
            // are left unchanged.
            if (collection.Count == 0)
                return;

            VerifiedAudioAttempts = collection.AudioVerificationAttempts;
            VerifiedAudioCount = collection.VerifiedAudioCount;
            // For example 8 attempts and 6 verified give a failed count of 2.
            AudioVerificationFailedCount = collection.AudioVerificationAttempts - collection.VerifiedAudioCount;
            // Reads the VerifiedAudioAttempts and AudioVerificationFailedCount properties set just
            // above, so these lines must stay in this order; with 2 failed and 8 attempts the
            // result is 0.25.
            AudioVerificationFailedPercent = (float)AudioVerificationFailedCount / (float)VerifiedAudioAttempts;
        }
        #endregion Public functions and methods
    }
}
