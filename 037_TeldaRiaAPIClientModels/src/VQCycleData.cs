namespace TeldaRia.API.Client.Models
{
    using Newtonsoft.Json;
    using System;

    /// <summary>
    /// Defines the <see cref="VQCycleData" />
    /// </summary>
    public class VQCycleData
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="VQCycleData"/> class.
        /// </summary>
        public VQCycleData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="VQCycleData"/> class.
        /// </summary>
        public VQCycleData(long? id = default(long?), bool? isExcluded = default(bool?),
            DateTime? time = default(DateTime?), double? mosScore = default(double?),
            string direction = default(string), int? cycleNumber = default(int?),
            string networkType = default(string), string taskType = default(string),
            double? attenuation = default(double?), double? insertionGain = default(double?),
            string mosType = default(string), int? lteRptsDuringCall = default(int?),
            int? otherRptsDuringCall = default(int?), string phoneType = default(string),
            double? lat = default(double?), double? lon = default(double?), string dataConnectionActivity = default(string),
            string cellId = default(string), string cellIdUnmasked = default(string), double? signalStrength = default(double?),
            int? inCallBytesRx = default(int?), int? inCallBytesTx = default(int?), string connectionType = default(string),
            string connectionSubType = default(string), int? batteryLevel = default(int?), double? batteryTemp = default(double?),
            string batteryHealth = default(string), string callState = default(string), string dataConnectionState = default(string),
            int? lac = default(int?), int? gsmBitErrorRate = default(int?), string simCountryIso = default(string),
            int? simOperator = default(int?), string networkCountryIso = default(string), int? networkOperator = default(int?),
            int? lteCqi = default(int?), double? lteRsrp = default(double?), double? lteRsrq = default(double?),
            int? lteRssnr = default(int?), string sessionInfo = default(string), string callID = default(string),
            string testDevice = default(string), string testDeviceLabel = default(string), int? channel = default(int?),
            string mosResult = default(string))
        {
            // Every argument defaults to null, so a caller can name only the fields it knows and
            // the rest stay null. Each property keeps the null it was given, and each argument is
            // assigned to the property of the same name with no check, conversion or range test.
            // The JsonProperty names fix the wire keys, so renaming a C# property here leaves the
            // JSON unchanged, while editing a PropertyName string changes the contract with the
            // service.
            this.Id = id;
            // IsExcluded is nullable, so a row can carry true, false or no value at all. Code that
            // reads it must decide how to treat a null rather than assuming false.
            this.IsExcluded = isExcluded;
            // Time is a DateTime with no kind or offset handling in this class. Whether it holds
            // local or UTC time depends on how Newtonsoft.Json parses the incoming string, so
            // comparisons across rows should take that into account.
            this.Time = time;
            // MosScore is a double while MosResult further down is a string. The two are set
            // independently here, and nothing in this class keeps them consistent with each other.
            this.MosScore = mosScore;
            // Direction is free text, not an enum. Any grouping into uplink and downlink, like the
            // split in VqSummary, has to match the exact strings the service sends.
            this.Direction = direction;
            this.CycleNumber = cycleNumber;
            this.NetworkType = networkType;
            this.TaskType = taskType;
            this.Attenuation = attenuation;
            this.InsertionGain = insertionGain;
            this.MosType = mosType;
            this.LteRptsDuringCall = lteRptsDuringCall;
            this.OtherRptsDuringCall = otherRptsDuringCall;
            this.PhoneType = phoneType;
            this.Lat = lat;
            this.Lon = lon;
            this.DataConnectionActivity = dataConnectionActivity;
            // CellId and CellIdUnmasked are separate strings, and this class copies both
            // unchanged. Anything that must show only one of them has to choose between them
            // itself.
            this.CellId = cellId;
            this.CellIdUnmasked = cellIdUnmasked;
            this.SignalStrength = signalStrength;
            // The in-call byte counters are 32-bit ints. A value above int.MaxValue in the JSON
            // makes Newtonsoft.Json throw during deserialization instead of wrapping around.
            this.InCallBytesRx = inCallBytesRx;
            this.InCallBytesTx = inCallBytesTx;
            this.ConnectionType = connectionType;
            this.ConnectionSubType = connectionSubType;
            this.BatteryLevel = batteryLevel;
            this.BatteryTemp = batteryTemp;
            this.BatteryHealth = batteryHealth;
            this.CallState = callState;
            this.DataConnectionState = dataConnectionState;
            this.Lac = lac;
            this.GsmBitErrorRate = gsmBitErrorRate;
            this.SimCountryIso = simCountryIso;
            // SimOperator and NetworkOperator are stored as ints, not strings. Any leading zeros
            // in the source value are therefore lost once the value is parsed.
            this.SimOperator = simOperator;
            this.NetworkCountryIso = networkCountryIso;
            this.NetworkOperator = networkOperator;
            this.LteCqi = lteCqi;
            this.LteRsrp = lteRsrp;
            this.LteRsrq = lteRsrq;
            this.LteRssnr = lteRssnr;
            this.SessionInfo = sessionInfo;
            // The property is named CallID with a capital D, and its wire key is "callID". The key
            // must keep that exact casing, because Newtonsoft.Json prefers an exact match when it
            // binds keys to properties.
            this.CallID = callID;
            this.TestDevice = testDevice;
            this.TestDeviceLabel = testDeviceLabel;
            // Channel, together with TestDevice, is the same pair of keys that VqSummary carries.
            // Rows and summaries line up on these fields, so their types must stay the same in
            // both classes.
            this.Channel = channel;
            this.MosResult = mosResult;
        }

        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

        /// <summary>
        /// Gets or sets the IsExcluded.
        /// </summary>
        [JsonProperty(PropertyName = "isExcluded")]
        public bool? IsExcluded { get; set; }

        /// <summary>
        /// Gets or sets the Time.
        /// </summary>
        [JsonProperty(PropertyName = "time")]
        public DateTime? Time { get; set; }

        /// <summary>
        /// Gets or sets the MosScore.
        /// </summary>
        [JsonProperty(PropertyName = "mosScore")]
        public double? MosScore { get; set; }

        /// <summary>
        /// Gets or sets the Direction.
        /// </summary>
        [JsonProperty(PropertyName = "direction")]
        public string Direction { get; set; }

        /// <summary>
        /// Gets or sets the CycleNumber.
        /// </summary>
        [JsonProperty(PropertyName = "cycleNumber")]
        public int? CycleNumber { get; set; }

        /// <summary>
        /// Gets or sets the NetworkType.
        /// </summary>
        [JsonProperty(PropertyName = "networkType")]
        public string NetworkType { get; set; }

        /// <summary>
        /// Gets or sets the TaskType.
        /// </summary>
        [JsonProperty(PropertyName = "taskType")]
        public string TaskType { get; set; }

        /// <summary>
        /// Gets or sets the Attenuation.
        /// </summary>
        [JsonProperty(PropertyName = "attenuation")]
        public double? Attenuation { get; set; }

        /// <summary>
        /// Gets or sets the InsertionGain.
        /// </summary>
        [JsonProperty(PropertyName = "insertionGain")]
        public double? InsertionGain { get; set; }

        /// <summary>
        /// Gets or sets the MosType.
        /// </summary>
        [JsonProperty(PropertyName = "mosType")]
        public string MosType { get; set; }

        /// <summary>
        /// Gets or sets the LteRptsDuringCall.
        /// </summary>
        [JsonProperty(PropertyName = "lteRptsDuringCall")]
        public int? LteRptsDuringCall { get; set; }

        /// <summary>
        /// Gets or sets the OtherRptsDuringCall.
        /// </summary>
        [JsonProperty(PropertyName = "otherRptsDuringCall")]
        public int? OtherRptsDuringCall { get; set; }

        /// <summary>
        /// Gets or sets the PhoneType.
        /// </summary>
        [JsonProperty(PropertyName = "phoneType")]
        public string PhoneType { get; set; }

        /// <summary>
        /// Gets or sets the Lat.
        /// </summary>
        [JsonProperty(PropertyName = "lat")]
        public double? Lat { get; set; }

        /// <summary>
        /// Gets or sets the Lon.
        /// </summary>
        [JsonProperty(PropertyName = "lon")]
        public double? Lon { get; set; }

        /// <summary>
        /// Gets or sets the DataConnectionActivity.
        /// </summary>
        [JsonProperty(PropertyName = "dataConnectionActivity")]
        public string DataConnectionActivity { get; set; }

        /// <summary>
        /// Gets or sets the CellId.
        /// </summary>
        [JsonProperty(PropertyName = "cellId")]
        public string CellId { get; set; }

        /// <summary>
        /// Gets or sets the CellIdUnmasked.
        /// </summary>
        [JsonProperty(PropertyName = "cellIdUnmasked")]
        public string CellIdUnmasked { get; set; }

        /// <summary>
        /// Gets or sets the SignalStrength.
        /// </summary>
        [JsonProperty(PropertyName = "signalStrength")]
        public double? SignalStrength { get; set; }

        /// <summary>
        /// Gets or sets the InCallBytesRx.
        /// </summary>
        [JsonProperty(PropertyName = "inCallBytesRx")]
        public int? InCallBytesRx { get; set; }

        /// <summary>
        /// Gets or sets the InCallBytesTx.
        /// </summary>
        [JsonProperty(PropertyName = "inCallBytesTx")]
        public int? InCallBytesTx { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionType.
        /// </summary>
        [JsonProperty(PropertyName = "connectionType")]
        public string ConnectionType { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionSubType.
        /// </summary>
        [JsonProperty(PropertyName = "connectionSubType")]
        public string ConnectionSubType { get; set; }

        /// <summary>
        /// Gets or sets the BatteryLevel.
        /// </summary>
        [JsonProperty(PropertyName = "batteryLevel")]
        public int? BatteryLevel { get; set; }

        /// <summary>
        /// Gets or sets the BatteryTemp.
        /// </summary>
        [JsonProperty(PropertyName = "batteryTemp")]
        public double? BatteryTemp { get; set; }

        /// <summary>
        /// Gets or sets the BatteryHealth.
        /// </summary>
        [JsonProperty(PropertyName = "batteryHealth")]
        public string BatteryHealth { get; set; }

        /// <summary>
        /// Gets or sets the CallState.
        /// </summary>
        [JsonProperty(PropertyName = "callState")]
        public string CallState { get; set; }

        /// <summary>
        /// Gets or sets the DataConnectionState.
        /// </summary>
        [JsonProperty(PropertyName = "dataConnectionState")]
        public string DataConnectionState { get; set; }

        /// <summary>
        /// Gets or sets the Lac.
        /// </summary>
        [JsonProperty(PropertyName = "lac")]
        public int? Lac { get; set; }

        /// <summary>
        /// Gets or sets the GsmBitErrorRate.
        /// </summary>
        [JsonProperty(PropertyName = "gsmBitErrorRate")]
        public int? GsmBitErrorRate { get; set; }

        /// <summary>
        /// Gets or sets the SimCountryIso.
        /// </summary>
        [JsonProperty(PropertyName = "simCountryIso")]
        public string SimCountryIso { get; set; }

        /// <summary>
        /// Gets or sets the SimOperator.
        /// </summary>
        [JsonProperty(PropertyName = "simOperator")]
        public int? SimOperator { get; set; }

        /// <summary>
        /// Gets or sets the NetworkCountryIso.
        /// </summary>
        [JsonProperty(PropertyName = "networkCountryIso")]
        public string NetworkCountryIso { get; set; }

        /// <summary>
        /// Gets or sets the NetworkOperator.
        /// </summary>
        [JsonProperty(PropertyName = "networkOperator")]
        public int? NetworkOperator { get; set; }

        /// <summary>
        /// Gets or sets the LteCqi.
        /// </summary>
        [JsonProperty(PropertyName = "lteCqi")]
        public int? LteCqi { get; set; }

        /// <summary>
        /// Gets or sets the LteRsrp.
        /// </summary>
        [JsonProperty(PropertyName = "lteRsrp")]
        public double? LteRsrp { get; set; }

        /// <summary>
        /// Gets or sets the LteRsrq.
        /// </summary>
        [JsonProperty(PropertyName = "lteRsrq")]
        public double? LteRsrq { get; set; }

        /// <summary>
        /// Gets or sets the LteRssnr.
        /// </summary>
        [JsonProperty(PropertyName = "lteRssnr")]
        public int? LteRssnr { get; set; }

        /// <summary>
        /// Gets or sets the SessionInfo.
        /// </summary>
        [JsonProperty(PropertyName = "sessionInfo")]
        public string SessionInfo { get; set; }

        /// <summary>
        /// Gets or sets the CallID.
        /// </summary>
        [JsonProperty(PropertyName = "callID")]
        public string CallID { get; set; }

        /// <summary>
        /// Gets or sets the TestDevice.
        /// </summary>
        [JsonProperty(PropertyName = "testDevice")]
        public string TestDevice { get; set; }

        /// <summary>
        /// Gets or sets the TestDeviceLabel.
        /// </summary>
        [JsonProperty(PropertyName = "testDeviceLabel")]
        public string TestDeviceLabel { get; set; }

        /// <summary>
        /// Gets or sets the Channel.
        /// </summary>
        [JsonProperty(PropertyName = "channel")]
        public int? Channel { get; set; }

        /// <summary>
        /// Gets or sets the MosResult.
        /// </summary>
        [JsonProperty(PropertyName = "mosResult")]
        public string MosResult { get; set; }
    }
}
