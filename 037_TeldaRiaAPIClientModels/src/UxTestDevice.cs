using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TeldaRia.API.Client.Models
{
    /// <summary>
    /// Captures the device use in a test.
    /// </summary>
    public partial class UxTestDevice
    {
        /// <summary>
        /// Initializes a new instance of the UxTestDevice class.
        /// </summary>
        public UxTestDevice()
        {
        }

        /// <summary>
        /// Initializes a new instance of the UxTestDevice class.
        /// </summary>
        public UxTestDevice(int? quaredexTestDeviceId = default(int?), IDictionary<string, string> quaredexDeviceLabels = default(IDictionary<string, string>), string hardwareID = default(string), string make = default(string), string model = default(string), string deviceCode = default(string), string ani = default(string), string dnis = default(string), int? channelNumber = default(int?), bool? externalDevice = default(bool?), int? externalDeviceChannelNumber = default(int?), string nomadHWSerialNumber = default(string), string adapter = default(string), string sessionGUID = default(string), string taskGUID = default(string), string appVersion = default(string), string connectedDeviceName = default(string), string connectedDeviceID = default(string), string audioInterface = default(string), int? cycleCount = default(int?), int? cycleTimeSeconds = default(int?), string taskType = default(string), bool? useDefaultValues = default(bool?), bool? isAFSEnabled = default(bool?), int? afsCount = default(int?), string scoringModel = default(string), string sampleRate = default(string), bool? collectUplinkFiles = default(bool?), bool? collectUplinkScores = default(bool?), string connectionHost = default(string), int? connectionPort = default(int?), string connectionPublicIdentity = default(string), string connectionPrivateIdentity = default(string), string connectionPassword = default(string), string connectionRealm = default(string), string connectionIPVersion = default(string), string connectionTransport = default(string), bool? connectionCodecNBBE = default(bool?), bool? connectionCodecNBOA = default(bool?), bool? connectionCodecWBBE = default(bool?), bool? connectionCodecWBOA = default(bool?), string afsLogFile = default(string), bool? isComplete = default(bool?), int? originalChannelIndex = default(int?), int? accessTimeoutSeconds = default(int?), int? durationSeconds = default(int?), int? waitTimeSeconds = default(int?), int? attempts = default(int?), string callInitMode = default(string), string sourceFilePath = default(string), string referenceFilePath = default(string), bool? disableAnswering = default(bool?), string fileHeaderPath = default(string), System.DateTime? startTimeUTC = default(System.DateTime?), System.DateTime? endTimeUTC = default(System.DateTime?), string audioServerAlias = default(string), string callServerAlias = default(string), string userName = default(string), string routeLocation = default(string), string description = default(string), bool? useCDR = default(bool?), string culture = default(string), string machineName = default(string), string osVersion = default(string), int? processorCount = default(int?), bool? userInteractive = default(bool?), string machineUserName = default(string), string clrVersion = default(string), int? workingSet = default(int?), string utcOffset = default(string), string fileExtendedPath = default(string), int? endInputLevel = default(int?), int? endOutputLevel = default(int?), int? reportIndex = default(int?), int? logicalChannelIndex = default(int?), string externalDeviceName = default(string))
        {
            // The assignments follow the parameter order. When adding a field, add the parameter,
            // the assignment and the property together, so that named-argument callers keep
            // compiling.
            QuaredexTestDeviceId = quaredexTestDeviceId;
            // The label dictionary is kept by reference. Entries added to it later are still
            // serialized with this device.
            QuaredexDeviceLabels = quaredexDeviceLabels;
            HardwareID = hardwareID;
            Make = make;
            Model = model;
            DeviceCode = deviceCode;
            Ani = ani;
            Dnis = dnis;
            ChannelNumber = channelNumber;
            ExternalDevice = externalDevice;
            ExternalDeviceChannelNumber = externalDeviceChannelNumber;
            NomadHWSerialNumber = nomadHWSerialNumber;
            Adapter = adapter;
            // The session and task GUIDs are plain strings, so no format is checked when they are
            // set or deserialized.
            SessionGUID = sessionGUID;
            TaskGUID = taskGUID;
            AppVersion = appVersion;
            ConnectedDeviceName = connectedDeviceName;
            ConnectedDeviceID = connectedDeviceID;
            AudioInterface = audioInterface;
            CycleCount = cycleCount;
            CycleTimeSeconds = cycleTimeSeconds;
            TaskType = taskType;
            UseDefaultValues = useDefaultValues;
            IsAFSEnabled = isAFSEnabled;
            AfsCount = afsCount;
            ScoringModel = scoringModel;
            // The sample rate is a string here, not a number. Any unit or format rule belongs to
            // the service, and this class does not parse it.
            SampleRate = sampleRate;
            CollectUplinkFiles = collectUplinkFiles;
            CollectUplinkScores = collectUplinkScores;
            ConnectionHost = connectionHost;
            // The port is an unconstrained nullable int. No range check happens here, so zero,
            // negative or values above 65535 pass through unchanged.
            ConnectionPort = connectionPort;
            ConnectionPublicIdentity = connectionPublicIdentity;
            ConnectionPrivateIdentity = connectionPrivateIdentity;
            // The password is an ordinary string property with a JsonProperty name. It is
            // serialized in the same way as every other field on this device.
            ConnectionPassword = connectionPassword;
            ConnectionRealm = connectionRealm;
            ConnectionIPVersion = connectionIPVersion;
            ConnectionTransport = connectionTransport;
            // The four codec flags map to JSON names with underscores ("connectionCodec_NB_BE" and
            // so on). The C# names drop the underscores, so the JsonProperty attribute is what
            // keeps the wire names.
            ConnectionCodecNBBE = connectionCodecNBBE;
            ConnectionCodecNBOA = connectionCodecNBOA;
            ConnectionCodecWBBE = connectionCodecWBBE;
            ConnectionCodecWBOA = connectionCodecWBOA;
            AfsLogFile = afsLogFile;
            IsComplete = isComplete;
            // OriginalChannelIndex, ReportIndex and LogicalChannelIndex are separate nullable
            // ints. Nothing here ties them to ChannelNumber or to each other.
            OriginalChannelIndex = originalChannelIndex;
            AccessTimeoutSeconds = accessTimeoutSeconds;
            DurationSeconds = durationSeconds;
            WaitTimeSeconds = waitTimeSeconds;
            Attempts = attempts;
            CallInitMode = callInitMode;
            SourceFilePath = sourceFilePath;
            ReferenceFilePath = referenceFilePath;
            DisableAnswering = disableAnswering;
            FileHeaderPath = fileHeaderPath;
            // As on the session, both times are copied without any check for UTC kind or ordering.
            StartTimeUTC = startTimeUTC;
            EndTimeUTC = endTimeUTC;
            AudioServerAlias = audioServerAlias;
            CallServerAlias = callServerAlias;
            UserName = userName;
            RouteLocation = routeLocation;
            Description = description;
            UseCDR = useCDR;
            Culture = culture;
            MachineName = machineName;
            OsVersion = osVersion;
            ProcessorCount = processorCount;
            UserInteractive = userInteractive;
            MachineUserName = machineUserName;
            ClrVersion = clrVersion;
            // The working set is held as a nullable 32-bit int. A value is taken as given, with no
            // scaling or conversion done here.
            WorkingSet = workingSet;
            // The UTC offset is a free-form string. No parsing or range check is done in this
            // class.
            UtcOffset = utcOffset;
            FileExtendedPath = fileExtendedPath;
            EndInputLevel = endInputLevel;
            EndOutputLevel = endOutputLevel;
            ReportIndex = reportIndex;
            LogicalChannelIndex = logicalChannelIndex;
            ExternalDeviceName = externalDeviceName;
        }

        /// <summary>
        /// Gets or sets quaredexTestDeviceId
        /// </summary>
        [JsonProperty(PropertyName = "quaredexTestDeviceId")]
        public int? QuaredexTestDeviceId { get; set; }

        /// <summary>
        /// Gets or sets quaredexDeviceLabels
        /// </summary>
        [JsonProperty(PropertyName = "quaredexDeviceLabels")]
        public IDictionary<string, string> QuaredexDeviceLabels { get; set; }

        /// <summary>
        /// Gets or sets hardwareID
        /// </summary>
        [JsonProperty(PropertyName = "hardwareID")]
        public string HardwareID { get; set; }

        /// <summary>
        /// Gets or sets make
        /// </summary>
        [JsonProperty(PropertyName = "make")]
        public string Make { get; set; }

        /// <summary>
        /// Gets or sets model
        /// </summary>
        [JsonProperty(PropertyName = "model")]
        public string Model { get; set; }

        /// <summary>
        /// Gets or sets deviceCode
        /// </summary>
        [JsonProperty(PropertyName = "deviceCode")]
        public string DeviceCode { get; set; }

        /// <summary>
        /// Gets or sets ani
        /// </summary>
        [JsonProperty(PropertyName = "ani")]
        public string Ani { get; set; }

        /// <summary>
        /// Gets or sets dnis
        /// </summary>
        [JsonProperty(PropertyName = "dnis")]
        public string Dnis { get; set; }

        /// <summary>
        /// Gets or sets channelNumber
        /// </summary>
        [JsonProperty(PropertyName = "channelNumber")]
        public int? ChannelNumber { get; set; }

        /// <summary>
        /// Gets or sets externalDevice
        /// </summary>
        [JsonProperty(PropertyName = "externalDevice")]
        public bool? ExternalDevice { get; set; }

        /// <summary>
        /// Gets or sets externalDeviceChannelNumber
        /// </summary>
        [JsonProperty(PropertyName = "externalDeviceChannelNumber")]
        public int? ExternalDeviceChannelNumber { get; set; }

        /// <summary>
        /// Gets or sets nomadHWSerialNumber
        /// </summary>
        [JsonProperty(PropertyName = "nomadHWSerialNumber")]
        public string NomadHWSerialNumber { get; set; }

        /// <summary>
        /// Gets or sets adapter
        /// </summary>
        [JsonProperty(PropertyName = "adapter")]
        public string Adapter { get; set; }

        /// <summary>
        /// Gets or sets sessionGUID
        /// </summary>
        [JsonProperty(PropertyName = "sessionGUID")]
        public string SessionGUID { get; set; }

        /// <summary>
        /// Gets or sets taskGUID
        /// </summary>
        [JsonProperty(PropertyName = "taskGUID")]
        public string TaskGUID { get; set; }

        /// <summary>
        /// Gets or sets appVersion
        /// </summary>
        [JsonProperty(PropertyName = "appVersion")]
        public string AppVersion { get; set; }

        /// <summary>
        /// Gets or sets connectedDeviceName
        /// </summary>
        [JsonProperty(PropertyName = "connectedDeviceName")]
        public string ConnectedDeviceName { get; set; }

        /// <summary>
        /// Gets or sets connectedDeviceID
        /// </summary>
        [JsonProperty(PropertyName = "connectedDeviceID")]
        public string ConnectedDeviceID { get; set; }

        /// <summary>
        /// Gets or sets audioInterface
        /// </summary>
        [JsonProperty(PropertyName = "audioInterface")]
        public string AudioInterface { get; set; }

        /// <summary>
        /// Gets or sets cycleCount
        /// </summary>
        [JsonProperty(PropertyName = "cycleCount")]
        public int? CycleCount { get; set; }

        /// <summary>
        /// Gets or sets cycleTimeSeconds
        /// </summary>
        [JsonProperty(PropertyName = "cycleTimeSeconds")]
        public int? CycleTimeSeconds { get; set; }

        /// <summary>
        /// Gets or sets taskType
        /// </summary>
        [JsonProperty(PropertyName = "taskType")]
        public string TaskType { get; set; }

        /// <summary>
        /// Gets or sets useDefaultValues
        /// </summary>
        [JsonProperty(PropertyName = "useDefaultValues")]
        public bool? UseDefaultValues { get; set; }

        /// <summary>
        /// Gets or sets isAFSEnabled
        /// </summary>
        [JsonProperty(PropertyName = "isAFSEnabled")]
        public bool? IsAFSEnabled { get; set; }

        /// <summary>
        /// Gets or sets afsCount
        /// </summary>
        [JsonProperty(PropertyName = "afsCount")]
        public int? AfsCount { get; set; }

        /// <summary>
        /// Gets or sets scoringModel
        /// </summary>
        [JsonProperty(PropertyName = "scoringModel")]
        public string ScoringModel { get; set; }

        /// <summary>
        /// Gets or sets sampleRate
        /// </summary>
        [JsonProperty(PropertyName = "sampleRate")]
        public string SampleRate { get; set; }

        /// <summary>
        /// Gets or sets collectUplinkFiles
        /// </summary>
        [JsonProperty(PropertyName = "collectUplinkFiles")]
        public bool? CollectUplinkFiles { get; set; }

        /// <summary>
        /// Gets or sets collectUplinkScores
        /// </summary>
        [JsonProperty(PropertyName = "collectUplinkScores")]
        public bool? CollectUplinkScores { get; set; }

        /// <summary>
        /// Gets or sets connectionHost
        /// </summary>
        [JsonProperty(PropertyName = "connectionHost")]
        public string ConnectionHost { get; set; }

        /// <summary>
        /// Gets or sets connectionPort
        /// </summary>
        [JsonProperty(PropertyName = "connectionPort")]
        public int? ConnectionPort { get; set; }

        /// <summary>
        /// Gets or sets connectionPublicIdentity
        /// </summary>
        [JsonProperty(PropertyName = "connectionPublicIdentity")]
        public string ConnectionPublicIdentity { get; set; }

        /// <summary>
        /// Gets or sets connectionPrivateIdentity
        /// </summary>
        [JsonProperty(PropertyName = "connectionPrivateIdentity")]
        public string ConnectionPrivateIdentity { get; set; }

        /// <summary>
        /// Gets or sets connectionPassword
        /// </summary>
        [JsonProperty(PropertyName = "connectionPassword")]
        public string ConnectionPassword { get; set; }

        /// <summary>
        /// Gets or sets connectionRealm
        /// </summary>
        [JsonProperty(PropertyName = "connectionRealm")]
        public string ConnectionRealm { get; set; }

        /// <summary>
        /// Gets or sets connectionIPVersion
        /// </summary>
        [JsonProperty(PropertyName = "connectionIPVersion")]
        public string ConnectionIPVersion { get; set; }

        /// <summary>
        /// Gets or sets connectionTransport
        /// </summary>
        [JsonProperty(PropertyName = "connectionTransport")]
        public string ConnectionTransport { get; set; }

        /// <summary>
        /// Gets or sets connectionCodec_NB_BE
        /// </summary>
        [JsonProperty(PropertyName = "connectionCodec_NB_BE")]
        public bool? ConnectionCodecNBBE { get; set; }

        /// <summary>
        /// Gets or sets connectionCodec_NB_OA
        /// </summary>
        [JsonProperty(PropertyName = "connectionCodec_NB_OA")]
        public bool? ConnectionCodecNBOA { get; set; }

        /// <summary>
        /// Gets or sets connectionCodec_WB_BE
        /// </summary>
        [JsonProperty(PropertyName = "connectionCodec_WB_BE")]
        public bool? ConnectionCodecWBBE { get; set; }

        /// <summary>
        /// Gets or sets connectionCodec_WB_OA
        /// </summary>
        [JsonProperty(PropertyName = "connectionCodec_WB_OA")]
        public bool? ConnectionCodecWBOA { get; set; }

        /// <summary>
        /// Gets or sets afsLogFile
        /// </summary>
        [JsonProperty(PropertyName = "afsLogFile")]
        public string AfsLogFile { get; set; }

        /// <summary>
        /// Gets or sets isComplete
        /// </summary>
        [JsonProperty(PropertyName = "isComplete")]
        public bool? IsComplete { get; set; }

        /// <summary>
        /// Gets or sets originalChannelIndex
        /// </summary>
        [JsonProperty(PropertyName = "originalChannelIndex")]
        public int? OriginalChannelIndex { get; set; }

        /// <summary>
        /// Gets or sets accessTimeoutSeconds
        /// </summary>
        [JsonProperty(PropertyName = "accessTimeoutSeconds")]
        public int? AccessTimeoutSeconds { get; set; }

        /// <summary>
        /// Gets or sets durationSeconds
        /// </summary>
        [JsonProperty(PropertyName = "durationSeconds")]
        public int? DurationSeconds { get; set; }

        /// <summary>
        /// Gets or sets waitTimeSeconds
        /// </summary>
        [JsonProperty(PropertyName = "waitTimeSeconds")]
        public int? WaitTimeSeconds { get; set; }

        /// <summary>
        /// Gets or sets attempts
        /// </summary>
        [JsonProperty(PropertyName = "attempts")]
        public int? Attempts { get; set; }

        /// <summary>
        /// Gets or sets callInitMode
        /// </summary>
        [JsonProperty(PropertyName = "callInitMode")]
        public string CallInitMode { get; set; }

        /// <summary>
        /// Gets or sets sourceFilePath
        /// </summary>
        [JsonProperty(PropertyName = "sourceFilePath")]
        public string SourceFilePath { get; set; }

        /// <summary>
        /// Gets or sets referenceFilePath
        /// </summary>
        [JsonProperty(PropertyName = "referenceFilePath")]
        public string ReferenceFilePath { get; set; }

        /// <summary>
        /// Gets or sets disableAnswering
        /// </summary>
        [JsonProperty(PropertyName = "disableAnswering")]
        public bool? DisableAnswering { get; set; }

        /// <summary>
        /// Gets or sets fileHeaderPath
        /// </summary>
        [JsonProperty(PropertyName = "fileHeaderPath")]
        public string FileHeaderPath { get; set; }

        /// <summary>
        /// Gets or sets startTimeUTC
        /// </summary>
        [JsonProperty(PropertyName = "startTimeUTC")]
        public System.DateTime? StartTimeUTC { get; set; }

        /// <summary>
        /// Gets or sets endTimeUTC
        /// </summary>
        [JsonProperty(PropertyName = "endTimeUTC")]
        public System.DateTime? EndTimeUTC { get; set; }

        /// <summary>
        /// Gets or sets audioServerAlias
        /// </summary>
        [JsonProperty(PropertyName = "audioServerAlias")]
        public string AudioServerAlias { get; set; }

        /// <summary>
        /// Gets or sets callServerAlias
        /// </summary>
        [JsonProperty(PropertyName = "callServerAlias")]
        public string CallServerAlias { get; set; }

        /// <summary>
        /// Gets or sets userName
        /// </summary>
        [JsonProperty(PropertyName = "userName")]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets routeLocation
        /// </summary>
        [JsonProperty(PropertyName = "routeLocation")]
        public string RouteLocation { get; set; }

        /// <summary>
        /// Gets or sets description
        /// </summary>
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets useCDR
        /// </summary>
        [JsonProperty(PropertyName = "useCDR")]
        public bool? UseCDR { get; set; }

        /// <summary>
        /// Gets or sets culture
        /// </summary>
        [JsonProperty(PropertyName = "culture")]
        public string Culture { get; set; }

        /// <summary>
        /// Gets or sets machineName
        /// </summary>
        [JsonProperty(PropertyName = "machineName")]
        public string MachineName { get; set; }

        /// <summary>
        /// Gets or sets osVersion
        /// </summary>
        [JsonProperty(PropertyName = "osVersion")]
        public string OsVersion { get; set; }

        /// <summary>
        /// Gets or sets processorCount
        /// </summary>
        [JsonProperty(PropertyName = "processorCount")]
        public int? ProcessorCount { get; set; }

        /// <summary>
        /// Gets or sets userInteractive
        /// </summary>
        [JsonProperty(PropertyName = "userInteractive")]
        public bool? UserInteractive { get; set; }

        /// <summary>
        /// Gets or sets machineUserName
        /// </summary>
        [JsonProperty(PropertyName = "machineUserName")]
        public string MachineUserName { get; set; }

        /// <summary>
        /// Gets or sets clrVersion
        /// </summary>
        [JsonProperty(PropertyName = "clrVersion")]
        public string ClrVersion { get; set; }

        /// <summary>
        /// Gets or sets workingSet
        /// </summary>
        [JsonProperty(PropertyName = "workingSet")]
        public int? WorkingSet { get; set; }

        /// <summary>
        /// Gets or sets utcOffset
        /// </summary>
        [JsonProperty(PropertyName = "utcOffset")]
        public string UtcOffset { get; set; }

        /// <summary>
        /// Gets or sets fileExtendedPath
        /// </summary>
        [JsonProperty(PropertyName = "fileExtendedPath")]
        public string FileExtendedPath { get; set; }

        /// <summary>
        /// Gets or sets endInputLevel
        /// </summary>
        [JsonProperty(PropertyName = "endInputLevel")]
        public int? EndInputLevel { get; set; }

        /// <summary>
        /// Gets or sets endOutputLevel
        /// </summary>
        [JsonProperty(PropertyName = "endOutputLevel")]
        public int? EndOutputLevel { get; set; }

        /// <summary>
        /// Gets or sets reportIndex
        /// </summary>
        [JsonProperty(PropertyName = "reportIndex")]
        public int? ReportIndex { get; set; }

        /// <summary>
        /// Gets or sets logicalChannelIndex
        /// </summary>
        [JsonProperty(PropertyName = "logicalChannelIndex")]
        public int? LogicalChannelIndex { get; set; }

        /// <summary>
        /// Gets or sets externalDeviceName
        /// </summary>
        [JsonProperty(PropertyName = "externalDeviceName")]
        public string ExternalDeviceName { get; set; }

    }
}
