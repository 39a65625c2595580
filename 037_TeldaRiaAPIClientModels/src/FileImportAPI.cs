#pragma warning disable 1591

namespace TeldaRia.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Record for one tracked call, sent to the service as JSON. Only ChannelNumber, HardwareId,
    /// CallId and Time are non-nullable. Every other member is nullable, so a reading the device
    /// did not report stays null instead of taking a fake zero or empty value.
    /// </summary>
    public class UxRTTMCP
    {
        /// <summary>
        /// Initializes a new instance of the UxRTTMCP class.
        /// </summary>
        public UxRTTMCP()
        {
        }

        /// <summary>
        /// Initializes a new instance of the UxRTTMCP class.
        /// </summary>
        /// <param name="channelNumber">The result channelNumber for each
        /// message.</param>
        /// <param name="hardwareId">The result hardwareId for each
        /// message.</param>
        /// <param name="callId">The result callId for each message.</param>
        /// <param name="time">The result time for each message.</param>
        /// <param name="clientStartTimeUtc">The result clientStartTimeUtc for
        /// each message.</param>
        /// <param name="clientEndTimeUtc">The result clientEndTimeUtc for each
        /// message.</param>
        /// <param name="serverStartTimeUtc">The result serverStartTimeUtc for
        /// each message.</param>
        /// <param name="serverEndTimeUtc">The result serverEndTimeUtc for each
        /// message.</param>
        /// <param name="serverCallDurationSeconds">The result
        /// serverCallDurationSeconds for each message.</param>
        /// <param name="networkTypeAtClientStartTimeUtc">The result
        /// networkTypeAtClientStartTimeUtc for each
        /// message.</param>
        /// <param name="networkTypeAfterCallSetup">The result
        /// networkTypeAfterCallSetup for each
        /// message.</param>
        /// <param name="networkTypeAtClientEndTimeUtc">The result
        /// networkTypeAtClientEndTimeUtc for each
        /// message.</param>
        /// <param name="dataTypeAtClientStartTimeUtc">The result
        /// dataTypeAtClientStartTimeUtc for each
        /// message.</param>
        /// <param name="dataTypeAfterCallSetup">The result
        /// dataTypeAfterCallSetup for each
        /// message.</param>
        /// <param name="dataTypeAtClientEndTimeUtc">The result
        /// dataTypeAtClientEndTimeUtc for each message.</param>
        /// <param name="dataHandover">The result dataHandover for each
        /// message.</param>
        /// <param name="iratHandover">The result iratHandover for each
        /// message.</param>
        /// <param name="numberOfLTEReportsDuringCall">The result
        /// numberOfLTEReportsDuringCall for each
        /// message.</param>
        /// <param name="numberOfOtherReportsDuringCall">The result
        /// numberOfOtherReportsDuringCall for each
        /// message.</param>
        /// <param name="phoneType">The result phoneType for each
        /// message.</param>
        /// <param name="networkType">The result networkType for each
        /// message.</param>
        /// <param name="latitude">The result latitude for each
        /// message.</param>
        /// <param name="longitude">The result longitude for each
        /// message.</param>
        /// <param name="dataConnectionActivity">The result
        /// dataConnectionActivity for each message.</param>
        /// <param name="cellId">The result cellId for each message.</param>
        /// <param name="cellIdUnmasked">The result cellIdUnmasked for each
        /// message.</param>
        /// <param name="signalStrength">The result signalStrength for each
        /// message.</param>
        /// <param name="inCallBytesTx">The result inCallBytesTx for each
        /// message.</param>
        /// <param name="inCallBytesRx">The result inCallBytesRx for each
        /// message.</param>
        /// <param name="connectionType">The result connectionType for each
        /// message.</param>
        /// <param name="connectionSubtype">The result connectionSubtype for
        /// each message.</param>
        /// <param name="batteryLevel">The result batteryLevel for each
        /// message.</param>
        /// <param name="batteryTemp">The result batteryTemp for each
        /// message.</param>
        /// <param name="batteryHealth">The result batteryHealth for each
        /// message.</param>
        /// <param name="callState">The result callState for each
        /// message.</param>
        /// <param name="dataConnectionState">The result dataConnectionState for
        /// each message.</param>
        /// <param name="lac">The result lac for each message.</param>
        /// <param name="gsmBitErrorRate">The result gsmBitErrorRate for each
        /// message.</param>
        /// <param name="simCountryIso">The result simCountryIso for each
        /// message.</param>
        /// <param name="simOperator">The result simOperator for each
        /// message.</param>
        /// <param name="networkCountryIso">The result networkCountryIso for
        /// each message.</param>
        /// <param name="networkOperator">The result networkOperator for each
        /// message.</param>
        /// <param name="lteRsrp">The result lteRsrp for each
        /// message.</param>
        /// <param name="lteRsrq">The result lteRsrq for each
        /// message.</param>
        /// <param name="lteRssnr">The result lteRssnr for each
        /// message.</param>
        /// <param name="lteCqi">The result lteCqi for each message.</param>
        /// <param name="cellSignalStrength">The result cellSignalStrength for
        /// each message.</param>
        /// <param name="radioAccessTechnology">The result
        /// radioAccessTechnology for each message.</param>
        /// <param name="dataRadioAccessTechnology">The result
        /// dataRadioAccessTechnology for each message.</param>
        /// <param name="wiFiSSID">The result wiFiSSID for each
        /// message.</param>
        /// <param name="wiFiBSSID">The result wiFiBSSID for each
        /// message.</param>
        /// <param name="wiFiRSSI">The result wiFiRSSI for each
        /// message.</param>
        /// <param name="gpsSatellitePNR">The result gpsSatellitePNR for each
        /// message.</param>
        /// <param name="gpsSatelliteSNR">The result gpsSatelliteSNR for each
        /// message.</param>
        /// <param name="ltEPCI">The result ltEPCI for each message.</param>
        /// <param name="ltETimingAdvance">The result ltETimingAdvance for each
        /// message.</param>
        /// <param name="cdmAECIO">The result cdmAECIO for each
        /// message.</param>
        /// <param name="evdOECIO">The result evdOECIO for each
        /// message.</param>
        /// <param name="evdOSNR">The result evdOSNR for each
        /// message.</param>
        /// <param name="wcdmAPSC">The result wcdmAPSC for each
        /// message.</param>
        /// <param name="wiFiFrequency">The result wiFiFrequency for each
        /// message.</param>
        public UxRTTMCP(int channelNumber, string hardwareId, int callId, System.DateTime time, System.DateTime? clientStartTimeUtc = default(System.DateTime?), System.DateTime? clientEndTimeUtc = default(System.DateTime?), System.DateTime? serverStartTimeUtc = default(System.DateTime?), System.DateTime? serverEndTimeUtc = default(System.DateTime?), double? serverCallDurationSeconds = default(double?), string networkTypeAtClientStartTimeUtc = default(string), string networkTypeAfterCallSetup = default(string), string networkTypeAtClientEndTimeUtc = default(string), string dataTypeAtClientStartTimeUtc = default(string), string dataTypeAfterCallSetup = default(string), string dataTypeAtClientEndTimeUtc = default(string), bool? dataHandover = default(bool?), bool? iratHandover = default(bool?), int? numberOfLTEReportsDuringCall = default(int?), int? numberOfOtherReportsDuringCall = default(int?), string phoneType = default(string), string networkType = default(string), double? latitude = default(double?), double? longitude = default(double?), string dataConnectionActivity = default(string), string cellId = default(string), string cellIdUnmasked = default(string), double? signalStrength = default(double?), int? inCallBytesTx = default(int?), int? inCallBytesRx = default(int?), string connectionType = default(string), string connectionSubtype = default(string), int? batteryLevel = default(int?), double? batteryTemp = default(double?), string batteryHealth = default(string), string callState = default(string), string dataConnectionState = default(string), int? lac = default(int?), int? gsmBitErrorRate = default(int?), string simCountryIso = default(string), int? simOperator = default(int?), string networkCountryIso = default(string), int? networkOperator = default(int?), double? lteRsrp = default(double?), double? lteRsrq = default(double?), int? lteRssnr = default(int?), int? lteCqi = default(int?), int? cellSignalStrength = default(int?), string radioAccessTechnology = default(string), string dataRadioAccessTechnology = default(string), string wiFiSSID = default(string), string wiFiBSSID = default(string), string wiFiRSSI = default(string), string gpsSatellitePNR = default(string), string gpsSatelliteSNR = default(string), string ltEPCI = default(string), string ltETimingAdvance = default(string), string cdmAECIO = default(string), string evdOECIO = default(string), string evdOSNR = default(string), string wcdmAPSC = default(string), string wiFiFrequency = default(string))
        {
            // The constructor copies each argument straight to its property, with no checks or
            // conversion. A null HardwareId is accepted here and is only caught when Validate
            // runs. Callers may pass arguments by position, so any new parameter belongs at the
            // end of the list; inserting one in the middle would shift every later argument onto
            // the wrong property.
            ChannelNumber = channelNumber;
            HardwareId = hardwareId;
            // CallId is a plain int, so it is always written to the JSON. An instance built with
            // the parameterless constructor and never assigned sends 0, which the receiver cannot
            // tell apart from a real call id of 0.
            CallId = callId;
            // Time is a non-nullable DateTime, unlike the four client and server timestamps that
            // follow. It is always present in the JSON, and after the parameterless constructor it
            // holds DateTime.MinValue unless it is set.
            Time = time;
            // The client and server start and end times are independent nullable values. Nothing
            // here requires start to precede end, requires both ends of a pair to be present, or
            // requires ServerCallDurationSeconds to match ServerEnd minus ServerStart. For
            // example, a server start of 10:00:00 and a server end of 10:01:30 fit a duration of
            // 90 seconds, but the class keeps whatever values it is given.
            ClientStartTimeUtc = clientStartTimeUtc;
            ClientEndTimeUtc = clientEndTimeUtc;
            ServerStartTimeUtc = serverStartTimeUtc;
            ServerEndTimeUtc = serverEndTimeUtc;
            // The duration is a double, in seconds going by its name, so fractional values such as
            // 12.5 survive the round trip.
            ServerCallDurationSeconds = serverCallDurationSeconds;
            // The network and data types are each captured at three points: client start, after
            // call setup, and client end. They are stored as free strings with no set of allowed
            // values enforced here.
            NetworkTypeAtClientStartTimeUtc = networkTypeAtClientStartTimeUtc;
            NetworkTypeAfterCallSetup = networkTypeAfterCallSetup;
            NetworkTypeAtClientEndTimeUtc = networkTypeAtClientEndTimeUtc;
            DataTypeAtClientStartTimeUtc = dataTypeAtClientStartTimeUtc;
            DataTypeAfterCallSetup = dataTypeAfterCallSetup;
            DataTypeAtClientEndTimeUtc = dataTypeAtClientEndTimeUtc;
            // DataHandover and IratHandover are three-state values: true, false, or null when not
            // reported. Code reading them has to handle null separately rather than treating it as
            // false.
            DataHandover = dataHandover;
            IratHandover = iratHandover;
            // The report counts are nullable ints. Null means "not supplied", which is different
            // from 0.
            NumberOfLTEReportsDuringCall = numberOfLTEReportsDuringCall;
            NumberOfOtherReportsDuringCall = numberOfOtherReportsDuringCall;
            PhoneType = phoneType;
            NetworkType = networkType;
            // Latitude and longitude are independent doubles. This class does not enforce that
            // both are set together, and it does not check their ranges.
            Latitude = latitude;
            Longitude = longitude;
            DataConnectionActivity = dataConnectionActivity;
            // CellId and CellIdUnmasked are separate strings. They are kept as text, so any
            // leading zeros or formatting in them is preserved rather than lost to a numeric
            // conversion.
            CellId = cellId;
            CellIdUnmasked = cellIdUnmasked;
            SignalStrength = signalStrength;
            // The in-call byte counters are int, so each is capped at 2,147,483,647 bytes, about 2
            // GiB. Larger counts cannot be stored in these properties.
            InCallBytesTx = inCallBytesTx;
            InCallBytesRx = inCallBytesRx;
            ConnectionType = connectionType;
            ConnectionSubtype = connectionSubtype;
            // BatteryLevel is an int and BatteryTemp is a double. Neither has a range check here.
            BatteryLevel = batteryLevel;
            BatteryTemp = batteryTemp;
            BatteryHealth = batteryHealth;
            CallState = callState;
            DataConnectionState = dataConnectionState;
            Lac = lac;
            GsmBitErrorRate = gsmBitErrorRate;
            // The SIM and network country ISO values are strings, while the SIM and network
            // operator values are ints. Because the operators are ints, any leading zero in an
            // operator code does not survive.
            SimCountryIso = simCountryIso;
            SimOperator = simOperator;
            NetworkCountryIso = networkCountryIso;
            NetworkOperator = networkOperator;
            // LteRsrp and LteRsrq are doubles, while LteRssnr, LteCqi and CellSignalStrength are
            // ints. Whole-number readings sent for the double fields are accepted, but fractional
            // readings sent for the int fields do not fit.
            LteRsrp = lteRsrp;
            LteRsrq = lteRsrq;
            LteRssnr = lteRssnr;
            LteCqi = lteCqi;
            CellSignalStrength = cellSignalStrength;
            RadioAccessTechnology = radioAccessTechnology;
            DataRadioAccessTechnology = dataRadioAccessTechnology;
            // From here on the radio and Wi-Fi readings, including WiFiRSSI and WiFiFrequency, are
            // strings even where the value looks numeric. The service receives them as JSON
            // strings, not numbers.
            WiFiSSID = wiFiSSID;
            WiFiBSSID = wiFiBSSID;
            WiFiRSSI = wiFiRSSI;
            GpsSatellitePNR = gpsSatellitePNR;
            GpsSatelliteSNR = gpsSatelliteSNR;
            // The next five properties serialize under names with an underscore (ltE_PCI,
            // ltE_TimingAdvance, cdmA_ECIO, evdO_ECIO, evdO_SNR), and WcdmAPSC serializes as
            // wcdmA_PSC. The C# names do not match these keys. Renaming a property leaves the JSON
            // key unchanged, and editing a JsonProperty name changes the wire contract.
            LtEPCI = ltEPCI;
            LtETimingAdvance = ltETimingAdvance;
            CdmAECIO = cdmAECIO;
            EvdOECIO = evdOECIO;
            EvdOSNR = evdOSNR;
            WcdmAPSC = wcdmAPSC;
            WiFiFrequency = wiFiFrequency;
        }

        /// <summary>
        /// Gets or sets the result channelNumber for each message.
        /// </summary>
        [JsonProperty(PropertyName = "channelNumber")]
        public int ChannelNumber { get; set; }

        /// <summary>
        /// Gets or sets the result hardwareId for each message.
        /// </summary>
        [JsonProperty(PropertyName = "hardwareId")]
        public string HardwareId { get; set; }

        /// <summary>
        /// Gets or sets the result callId for each message.
        /// </summary>
        [JsonProperty(PropertyName = "callId")]
        public int CallId { get; set; }

        /// <summary>
        /// Gets or sets the result time for each message.
        /// </summary>
        [JsonProperty(PropertyName = "time")]
        public System.DateTime Time { get; set; }

        /// <summary>
        /// Gets or sets the result clientStartTimeUtc for each message.
        /// </summary>
        [JsonProperty(PropertyName = "clientStartTimeUtc")]
        public System.DateTime? ClientStartTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the result clientEndTimeUtc for each message.
        /// </summary>
        [JsonProperty(PropertyName = "clientEndTimeUtc")]
        public System.DateTime? ClientEndTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the result serverStartTimeUtc for each message.
        /// </summary>
        [JsonProperty(PropertyName = "serverStartTimeUtc")]
        public System.DateTime? ServerStartTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the result serverEndTimeUtc for each message.
        /// </summary>
        [JsonProperty(PropertyName = "serverEndTimeUtc")]
        public System.DateTime? ServerEndTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the result serverCallDurationSeconds for each message.
        /// </summary>
        [JsonProperty(PropertyName = "serverCallDurationSeconds")]
        public double? ServerCallDurationSeconds { get; set; }

        /// <summary>
        /// Gets or sets the result networkTypeAtClientStartTimeUtc for each
        /// message.
        /// </summary>
        [JsonProperty(PropertyName = "networkTypeAtClientStartTimeUtc")]
        public string NetworkTypeAtClientStartTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the result networkTypeAfterCallSetup for each message.
        /// </summary>
        [JsonProperty(PropertyName = "networkTypeAfterCallSetup")]
        public string NetworkTypeAfterCallSetup { get; set; }

        /// <summary>
        /// Gets or sets the result networkTypeAtClientEndTimeUtc for each
        /// message.
        /// </summary>
        [JsonProperty(PropertyName = "networkTypeAtClientEndTimeUtc")]
        public string NetworkTypeAtClientEndTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the result dataTypeAtClientStartTimeUtc for each
        /// message.
        /// </summary>
        [JsonProperty(PropertyName = "dataTypeAtClientStartTimeUtc")]
        public string DataTypeAtClientStartTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the result dataTypeAfterCallSetup for each message.
        /// </summary>
        [JsonProperty(PropertyName = "dataTypeAfterCallSetup")]
        public string DataTypeAfterCallSetup { get; set; }

        /// <summary>
        /// Gets or sets the result dataTypeAtClientEndTimeUtc for each
        /// message.
        /// </summary>
        [JsonProperty(PropertyName = "dataTypeAtClientEndTimeUtc")]
        public string DataTypeAtClientEndTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the result dataHandover for each message.
        /// </summary>
        [JsonProperty(PropertyName = "dataHandover")]
        public bool? DataHandover { get; set; }

        /// <summary>
        /// Gets or sets the result iratHandover for each message.
        /// </summary>
        [JsonProperty(PropertyName = "iratHandover")]
        public bool? IratHandover { get; set; }

        /// <summary>
        /// Gets or sets the result numberOfLTEReportsDuringCall for each
        /// message.
        /// </summary>
        [JsonProperty(PropertyName = "numberOfLTEReportsDuringCall")]
        public int? NumberOfLTEReportsDuringCall { get; set; }

        /// <summary>
        /// Gets or sets the result numberOfOtherReportsDuringCall for each
        /// message.
        /// </summary>
        [JsonProperty(PropertyName = "numberOfOtherReportsDuringCall")]
        public int? NumberOfOtherReportsDuringCall { get; set; }

        /// <summary>
        /// Gets or sets the result phoneType for each message.
        /// </summary>
        [JsonProperty(PropertyName = "phoneType")]
        public string PhoneType { get; set; }

        /// <summary>
        /// Gets or sets the result networkType for each message.
        /// </summary>
        [JsonProperty(PropertyName = "networkType")]
        public string NetworkType { get; set; }

        /// <summary>
        /// Gets or sets the result latitude for each message.
        /// </summary>
        [JsonProperty(PropertyName = "latitude")]
        public double? Latitude { get; set; }

        /// <summary>
        /// Gets or sets the result longitude for each message.
        /// </summary>
        [JsonProperty(PropertyName = "longitude")]
        public double? Longitude { get; set; }

        /// <summary>
        /// Gets or sets the result dataConnectionActivity for each message.
        /// </summary>
        [JsonProperty(PropertyName = "dataConnectionActivity")]
        public string DataConnectionActivity { get; set; }

        /// <summary>
        /// Gets or sets the result cellId for each message.
        /// </summary>
        [JsonProperty(PropertyName = "cellId")]
        public string CellId { get; set; }

        /// <summary>
        /// Gets or sets the result cellIdUnmasked for each message.
        /// </summary>
        [JsonProperty(PropertyName = "cellIdUnmasked")]
        public string CellIdUnmasked { get; set; }

        /// <summary>
        /// Gets or sets the result signalStrength for each message.
        /// </summary>
        [JsonProperty(PropertyName = "signalStrength")]
        public double? SignalStrength { get; set; }

        /// <summary>
        /// Gets or sets the result inCallBytesTx for each message.
        /// </summary>
        [JsonProperty(PropertyName = "inCallBytesTx")]
        public int? InCallBytesTx { get; set; }

        /// <summary>
        /// Gets or sets the result inCallBytesRx for each message.
        /// </summary>
        [JsonProperty(PropertyName = "inCallBytesRx")]
        public int? InCallBytesRx { get; set; }

        /// <summary>
        /// Gets or sets the result connectionType for each message.
        /// </summary>
        [JsonProperty(PropertyName = "connectionType")]
        public string ConnectionType { get; set; }

        /// <summary>
        /// Gets or sets the result connectionSubtype for each message.
        /// </summary>
        [JsonProperty(PropertyName = "connectionSubtype")]
        public string ConnectionSubtype { get; set; }

        /// <summary>
        /// Gets or sets the result batteryLevel for each message.
        /// </summary>
        [JsonProperty(PropertyName = "batteryLevel")]
        public int? BatteryLevel { get; set; }

        /// <summary>
        /// Gets or sets the result batteryTemp for each message.
        /// </summary>
        [JsonProperty(PropertyName = "batteryTemp")]
        public double? BatteryTemp { get; set; }

        /// <summary>
        /// Gets or sets the result batteryHealth for each message.
        /// </summary>
        [JsonProperty(PropertyName = "batteryHealth")]
        public string BatteryHealth { get; set; }

        /// <summary>
        /// Gets or sets the result callState for each message.
        /// </summary>
        [JsonProperty(PropertyName = "callState")]
        public string CallState { get; set; }

        /// <summary>
        /// Gets or sets the result dataConnectionState for each message.
        /// </summary>
        [JsonProperty(PropertyName = "dataConnectionState")]
        public string DataConnectionState { get; set; }

        /// <summary>
        /// Gets or sets the result lac for each message.
        /// </summary>
        [JsonProperty(PropertyName = "lac")]
        public int? Lac { get; set; }

        /// <summary>
        /// Gets or sets the result gsmBitErrorRate for each message.
        /// </summary>
        [JsonProperty(PropertyName = "gsmBitErrorRate")]
        public int? GsmBitErrorRate { get; set; }

        /// <summary>
        /// Gets or sets the result simCountryIso for each message.
        /// </summary>
        [JsonProperty(PropertyName = "simCountryIso")]
        public string SimCountryIso { get; set; }

        /// <summary>
        /// Gets or sets the result simOperator for each message.
        /// </summary>
        [JsonProperty(PropertyName = "simOperator")]
        public int? SimOperator { get; set; }

        /// <summary>
        /// Gets or sets the result networkCountryIso for each message.
        /// </summary>
        [JsonProperty(PropertyName = "networkCountryIso")]
        public string NetworkCountryIso { get; set; }

        /// <summary>
        /// Gets or sets the result networkOperator for each message.
        /// </summary>
        [JsonProperty(PropertyName = "networkOperator")]
        public int? NetworkOperator { get; set; }

        /// <summary>
        /// Gets or sets the result lteRsrp for each message.
        /// </summary>
        [JsonProperty(PropertyName = "lteRsrp")]
        public double? LteRsrp { get; set; }

        /// <summary>
        /// Gets or sets the result lteRsrq for each message.
        /// </summary>
        [JsonProperty(PropertyName = "lteRsrq")]
        public double? LteRsrq { get; set; }

        /// <summary>
        /// Gets or sets the result lteRssnr for each message.
        /// </summary>
        [JsonProperty(PropertyName = "lteRssnr")]
        public int? LteRssnr { get; set; }

        /// <summary>
        /// Gets or sets the result lteCqi for each message.
        /// </summary>
        [JsonProperty(PropertyName = "lteCqi")]
        public int? LteCqi { get; set; }

        /// <summary>
        /// Gets or sets the result cellSignalStrength for each message.
        /// </summary>
        [JsonProperty(PropertyName = "cellSignalStrength")]
        public int? CellSignalStrength { get; set; }

        /// <summary>
        /// Gets or sets the result radioAccessTechnology for each message.
        /// </summary>
        [JsonProperty(PropertyName = "radioAccessTechnology")]
        public string RadioAccessTechnology { get; set; }

        /// <summary>
        /// Gets or sets the result dataRadioAccessTechnology for each message.
        /// </summary>
        [JsonProperty(PropertyName = "dataRadioAccessTechnology")]
        public string DataRadioAccessTechnology { get; set; }

        /// <summary>
        /// Gets or sets the result wiFiSSID for each message.
        /// </summary>
        [JsonProperty(PropertyName = "wiFiSSID")]
        public string WiFiSSID { get; set; }

        /// <summary>
        /// Gets or sets the result wiFiBSSID for each message.
        /// </summary>
        [JsonProperty(PropertyName = "wiFiBSSID")]
        public string WiFiBSSID { get; set; }

        /// <summary>
        /// Gets or sets the result wiFiRSSI for each message.
        /// </summary>
        [JsonProperty(PropertyName = "wiFiRSSI")]
        public string WiFiRSSI { get; set; }

        /// <summary>
        /// Gets or sets the result gpsSatellitePNR for each message.
        /// </summary>
        [JsonProperty(PropertyName = "gpsSatellitePNR")]
        public string GpsSatellitePNR { get; set; }

        /// <summary>
        /// Gets or sets the result gpsSatelliteSNR for each message.
        /// </summary>
        [JsonProperty(PropertyName = "gpsSatelliteSNR")]
        public string GpsSatelliteSNR { get; set; }

        /// <summary>
        /// Gets or sets the result ltEPCI for each message.
        /// </summary>
        [JsonProperty(PropertyName = "ltE_PCI")]
        public string LtEPCI { get; set; }

        /// <summary>
        /// Gets or sets the result ltETimingAdvance for each message.
        /// </summary>
        [JsonProperty(PropertyName = "ltE_TimingAdvance")]
        public string LtETimingAdvance { get; set; }

        /// <summary>
        /// Gets or sets the result cdmAECIO for each message.
        /// </summary>
        [JsonProperty(PropertyName = "cdmA_ECIO")]
        public string CdmAECIO { get; set; }

        /// <summary>
        /// Gets or sets the result evdOECIO for each message.
        /// </summary>
        [JsonProperty(PropertyName = "evdO_ECIO")]
        public string EvdOECIO { get; set; }

        /// <summary>
        /// Gets or sets the result evdOSNR for each message.
        /// </summary>
        [JsonProperty(PropertyName = "evdO_SNR")]
        public string EvdOSNR { get; set; }

        /// <summary>
        /// Gets or sets the result wcdmAPSC for each message.
        /// </summary>
        [JsonProperty(PropertyName = "wcdmA_PSC")]
        public string WcdmAPSC { get; set; }

        /// <summary>
        /// Gets or sets the result wiFiFrequency for each message.
        /// </summary>
        [JsonProperty(PropertyName = "wiFiFrequency")]
        public string WiFiFrequency { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="Microsoft.Rest.ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Validate checks only HardwareId. An empty string passes, and so does every nullable
            // reading left null. The value-type members ChannelNumber, CallId and Time cannot be
            // null, so they always pass.
            if (HardwareId == null)
            {
                // ValidationRules.CannotBeNull together with the property name "HardwareId" tells
                // the caller which rule failed and which member caused it. The exception is raised
                // before anything is sent.
                throw new Microsoft.Rest.ValidationException(Microsoft.Rest.ValidationRules.CannotBeNull, "HardwareId");
            }
        }
    }

    /// <summary>
    /// Record for one voice-quality measurement. It carries most of the call readings plus
    /// MosScore, MosResult and several signal-strength values. Unlike the call record, every member
    /// here is optional, including HardwareId, CallId and Time, and there is no Validate method, so
    /// an instance with nothing set is still a legal value to serialize.
    /// </summary>
    public class UxRTTMVQ
    {
        /// <summary>
        /// Initializes a new instance of the UxRTTMVQ class.
        /// </summary>
        public UxRTTMVQ()
        {
        }

        /// <summary>
        /// Initializes a new instance of the UxRTTMVQ class.
        /// </summary>
        /// <param name="channelNumber">The channel number for the SQL
        /// database.</param>
        /// <param name="quaredexTestDeviceId">The QuaredexTestDeviceId for the
        /// SQL database.</param>
        /// <param name="taskType">The TaskType for the SQL database.</param>
        /// <param name="channel">The Channel for the SQL
        /// database.</param>
        /// <param name="hardwareId">The HardwareId for the SQL
        /// database.</param>
        /// <param name="callId">The CallId for the SQL database.</param>
        /// <param name="direction">The Direction for the SQL
        /// database.</param>
        /// <param name="numberOfLTEReportsDuringCall">The
        /// NumberOfLTEReportsDuringCall for the SQL database.</param>
        /// <param name="numberOfOtherReportsDuringCall">The
        /// NumberOfOtherReportsDuringCall for the SQL database.</param>
        /// <param name="time">The Time for the SQL database.</param>
        /// <param name="phoneType">The PhoneType for the SQL
        /// database.</param>
        /// <param name="networkType">The NetworkType for the SQL
        /// database.</param>
        /// <param name="latitude">The Latitude for the SQL database.</param>
        /// <param name="longitude">The Longitude for the SQL
        /// database.</param>
        /// <param name="dataConnectionActivity">The DataConnectionActivity for
        /// the SQL database.</param>
        /// <param name="cellId">The CellId for the SQL database.</param>
        /// <param name="cellIdUnmasked">The CellIdUnmasked for the SQL
        /// database.</param>
        /// <param name="signalStrength">The SignalStrength for the SQL
        /// database.</param>
        /// <param name="inCallBytesTx">The InCallBytesTx for the SQL
        /// database.</param>
        /// <param name="inCallBytesRx">The InCallBytesRx for the SQL
        /// database.</param>
        /// <param name="connectionType">The ConnectionType for the SQL
        /// database.</param>
        /// <param name="connectionSubtype">The ConnectionSubtype for the SQL
        /// database.</param>
        /// <param name="batteryLevel">The BatteryLevel for the SQL
        /// database.</param>
        /// <param name="batteryTemp">The BatteryTemp for the SQL
        /// database.</param>
        /// <param name="batteryHealth">The BatteryHealth for the SQL
        /// database.</param>
        /// <param name="callState">The CallState for the SQL database.</param>
        /// <param name="dataConnectionState">The DataConnectionState for the
        /// SQL database.</param>
        /// <param name="lac">The Lac for the SQL database.</param>
        /// <param name="gsmBitErrorRate">The GsmBitErrorRate for the SQL
        /// database.</param>
        /// <param name="simCountryIso">The SimCountryIso for the SQL
        /// database.</param>
        /// <param name="simOperator">The SimOperator for the SQL
        /// database.</param>
        /// <param name="networkCountryIso">The NetworkCountryIso for the SQL
        /// database.</param>
        /// <param name="networkOperator">The NetworkOperator for the SQL
        /// database.</param>
        /// <param name="lteRsrp">The LteRsrp for the SQL database.</param>
        /// <param name="lteRsrq">The LteRsrq for the SQL database.</param>
        /// <param name="lteRssnr">The LteRssnr for the SQL database.</param>
        /// <param name="lteCqi">The LteCqi for the SQL
        /// database.</param>
        /// <param name="mosScore">The MosScore for the SQL
        /// database.</param>
        /// <param name="gsmSignalStrength">The GsmSignalStrength for the SQL
        /// database.</param>
        /// <param name="cellSignalStrength">The CellSignalStrength for the SQL
        /// database.</param>
        /// <param name="lteSignalStrength">The LteSignalStrength for the SQL
        /// database.</param>
        /// <param name="mosResult">The MosResult for the SQL
        /// database.</param>
        /// <param name="radioAccessTechnology">The RadioAccessTechnology for
        /// the SQL database.</param>
        /// <param name="dataRadioAccessTechnology">The
        /// DataRadioAccessTechnology for the SQL database.</param>
        /// <param name="wiFiSSID">The WiFiSSID for the SQL database.</param>
        /// <param name="wiFiBSSID">The WiFiBSSID for the SQL
        /// database.</param>
        /// <param name="wiFiRSSI">The WiFiRSSI for the SQL database.</param>
        /// <param name="gpsSatellitePNR">The GpsSatellitePNR for the SQL
        /// database.</param>
        /// <param name="gpsSatelliteSNR">The GpsSatelliteSNR for the SQL
        /// database.</param>
        /// <param name="ltEPCI">The LtEPCI for the SQL database.</param>
        /// <param name="ltETimingAdvance">The LtETimingAdvance for the SQL
        /// database.</param>
        /// <param name="cdmAECIO">The CdmAECIO for the SQL database.</param>
        /// <param name="evdOECIO">The EvdOECIO for the SQL database.</param>
        /// <param name="evdOSNR">The EvdOSNR for the SQL database.</param>
        /// <param name="wcdmAPSC">The WcdmAPSC for the SQL database.</param>
        /// <param name="wiFiFrequency">The WiFiFrequency for the SQL
        /// database.</param>
        public UxRTTMVQ(int? channelNumber = default(int?), int? quaredexTestDeviceId = default(int?), string taskType = default(string), int? channel = default(int?), string hardwareId = default(string), int? callId = default(int?), string direction = default(string), int? numberOfLTEReportsDuringCall = default(int?), int? numberOfOtherReportsDuringCall = default(int?), System.DateTime? time = default(System.DateTime?), string phoneType = default(string), string networkType = default(string), double? latitude = default(double?), double? longitude = default(double?), string dataConnectionActivity = default(string), string cellId = default(string), string cellIdUnmasked = default(string), double? signalStrength = default(double?), int? inCallBytesTx = default(int?), int? inCallBytesRx = default(int?), string connectionType = default(string), string connectionSubtype = default(string), int? batteryLevel = default(int?), double? batteryTemp = default(double?), string batteryHealth = default(string), string callState = default(string), string dataConnectionState = default(string), int? lac = default(int?), int? gsmBitErrorRate = default(int?), string simCountryIso = default(string), int? simOperator = default(int?), string networkCountryIso = default(string), int? networkOperator = default(int?), double? lteRsrp = default(double?), double? lteRsrq = default(double?), int? lteRssnr = default(int?), int? lteCqi = default(int?), double? mosScore = default(double?), int? gsmSignalStrength = default(int?), int? cellSignalStrength = default(int?), int? lteSignalStrength = default(int?), string mosResult = default(string), string radioAccessTechnology = default(string), string dataRadioAccessTechnology = default(string), string wiFiSSID = default(string), string wiFiBSSID = default(string), string wiFiRSSI = default(string), string gpsSatellitePNR = default(string), string gpsSatelliteSNR = default(string), string ltEPCI = default(string), string ltETimingAdvance = default(string), string cdmAECIO = default(string), string evdOECIO = default(string), string evdOSNR = default(string), string wcdmAPSC = default(string), string wiFiFrequency = default(string))
        {
            // The constructor is a straight copy of its arguments, every one of which defaults to
            // null. Callers can set only the readings they have by using named arguments. New
            // parameters belong at the end of the list so that existing positional calls keep
            // lining up.
            ChannelNumber = channelNumber;
            QuaredexTestDeviceId = quaredexTestDeviceId;
            TaskType = taskType;
            Channel = channel;
            HardwareId = hardwareId;
            // CallId is nullable here, unlike the call record, so a measurement can be sent
            // without being tied to a call.
            CallId = callId;
            Direction = direction;
            NumberOfLTEReportsDuringCall = numberOfLTEReportsDuringCall;
            NumberOfOtherReportsDuringCall = numberOfOtherReportsDuringCall;
            // Time is nullable here, so it is omitted from the object's state when not supplied
            // rather than defaulting to DateTime.MinValue.
            Time = time;
            PhoneType = phoneType;
            NetworkType = networkType;
            Latitude = latitude;
            Longitude = longitude;
            DataConnectionActivity = dataConnectionActivity;
            CellId = cellId;
            CellIdUnmasked = cellIdUnmasked;
            SignalStrength = signalStrength;
            // As in the call record, the in-call byte counters are int and top out at
            // 2,147,483,647 bytes.
            InCallBytesTx = inCallBytesTx;
            InCallBytesRx = inCallBytesRx;
            ConnectionType = connectionType;
            ConnectionSubtype = connectionSubtype;
            BatteryLevel = batteryLevel;
            BatteryTemp = batteryTemp;
            BatteryHealth = batteryHealth;
            CallState = callState;
            DataConnectionState = dataConnectionState;
            Lac = lac;
            GsmBitErrorRate = gsmBitErrorRate;
            SimCountryIso = simCountryIso;
            SimOperator = simOperator;
            NetworkCountryIso = networkCountryIso;
            NetworkOperator = networkOperator;
            LteRsrp = lteRsrp;
            LteRsrq = lteRsrq;
            LteRssnr = lteRssnr;
            LteCqi = lteCqi;
            // MosScore is the numeric quality score, stored as a double. MosResult is a separate
            // string, and nothing here keeps the two consistent.
            MosScore = mosScore;
            // GsmSignalStrength, CellSignalStrength and LteSignalStrength are independent nullable
            // ints. Each is stored and serialized on its own, with no derivation from the others
            // or from SignalStrength.
            GsmSignalStrength = gsmSignalStrength;
            CellSignalStrength = cellSignalStrength;
            LteSignalStrength = lteSignalStrength;
            MosResult = mosResult;
            RadioAccessTechnology = radioAccessTechnology;
            DataRadioAccessTechnology = dataRadioAccessTechnology;
            WiFiSSID = wiFiSSID;
            WiFiBSSID = wiFiBSSID;
            WiFiRSSI = wiFiRSSI;
            GpsSatellitePNR = gpsSatellitePNR;
            GpsSatelliteSNR = gpsSatelliteSNR;
            // The same underscore JSON keys as in the call record apply here (ltE_PCI,
            // ltE_TimingAdvance, cdmA_ECIO, evdO_ECIO, evdO_SNR, wcdmA_PSC). The two classes share
            // these keys, so changing one without the other makes the two payloads diverge.
            LtEPCI = ltEPCI;
            LtETimingAdvance = ltETimingAdvance;
            CdmAECIO = cdmAECIO;
            EvdOECIO = evdOECIO;
            EvdOSNR = evdOSNR;
            WcdmAPSC = wcdmAPSC;
            WiFiFrequency = wiFiFrequency;
        }

        /// <summary>
        /// Gets or sets the channel number for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "channelNumber")]
        public int? ChannelNumber { get; set; }

        /// <summary>
        /// Gets or sets the QuaredexTestDeviceId for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "quaredexTestDeviceId")]
        public int? QuaredexTestDeviceId { get; set; }

        /// <summary>
        /// Gets or sets the TaskType for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "taskType")]
        public string TaskType { get; set; }

        /// <summary>
        /// Gets or sets the Channel for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "channel")]
        public int? Channel { get; set; }

        /// <summary>
        /// Gets or sets the HardwareId for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "hardwareId")]
        public string HardwareId { get; set; }

        /// <summary>
        /// Gets or sets the CallId for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "callId")]
        public int? CallId { get; set; }

        /// <summary>
        /// Gets or sets the Direction for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "direction")]
        public string Direction { get; set; }

        /// <summary>
        /// Gets or sets the NumberOfLTEReportsDuringCall for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "numberOfLTEReportsDuringCall")]
        public int? NumberOfLTEReportsDuringCall { get; set; }

        /// <summary>
        /// Gets or sets the NumberOfOtherReportsDuringCall for the SQL
        /// database.
        /// </summary>
        [JsonProperty(PropertyName = "numberOfOtherReportsDuringCall")]
        public int? NumberOfOtherReportsDuringCall { get; set; }

        /// <summary>
        /// Gets or sets the Time for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "time")]
        public System.DateTime? Time { get; set; }

        /// <summary>
        /// Gets or sets the PhoneType for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "phoneType")]
        public string PhoneType { get; set; }

        /// <summary>
        /// Gets or sets the NetworkType for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "networkType")]
        public string NetworkType { get; set; }

        /// <summary>
        /// Gets or sets the Latitude for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "latitude")]
        public double? Latitude { get; set; }

        /// <summary>
        /// Gets or sets the Longitude for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "longitude")]
        public double? Longitude { get; set; }

        /// <summary>
        /// Gets or sets the DataConnectionActivity for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "dataConnectionActivity")]
        public string DataConnectionActivity { get; set; }

        /// <summary>
        /// Gets or sets the CellId for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "cellId")]
        public string CellId { get; set; }

        /// <summary>
        /// Gets or sets the CellIdUnmasked for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "cellIdUnmasked")]
        public string CellIdUnmasked { get; set; }

        /// <summary>
        /// Gets or sets the SignalStrength for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "signalStrength")]
        public double? SignalStrength { get; set; }

        /// <summary>
        /// Gets or sets the InCallBytesTx for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "inCallBytesTx")]
        public int? InCallBytesTx { get; set; }

        /// <summary>
        /// Gets or sets the InCallBytesRx for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "inCallBytesRx")]
        public int? InCallBytesRx { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionType for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "connectionType")]
        public string ConnectionType { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionSubtype for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "connectionSubtype")]
        public string ConnectionSubtype { get; set; }

        /// <summary>
        /// Gets or sets the BatteryLevel for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "batteryLevel")]
        public int? BatteryLevel { get; set; }

        /// <summary>
        /// Gets or sets the BatteryTemp for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "batteryTemp")]
        public double? BatteryTemp { get; set; }

        /// <summary>
        /// Gets or sets the BatteryHealth for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "batteryHealth")]
        public string BatteryHealth { get; set; }

        /// <summary>
        /// Gets or sets the CallState for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "callState")]
        public string CallState { get; set; }

        /// <summary>
        /// Gets or sets the DataConnectionState for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "dataConnectionState")]
        public string DataConnectionState { get; set; }

        /// <summary>
        /// Gets or sets the Lac for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "lac")]
        public int? Lac { get; set; }

        /// <summary>
        /// Gets or sets the GsmBitErrorRate for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "gsmBitErrorRate")]
        public int? GsmBitErrorRate { get; set; }

        /// <summary>
        /// Gets or sets the SimCountryIso for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "simCountryIso")]
        public string SimCountryIso { get; set; }

        /// <summary>
        /// Gets or sets the SimOperator for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "simOperator")]
        public int? SimOperator { get; set; }

        /// <summary>
        /// Gets or sets the NetworkCountryIso for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "networkCountryIso")]
        public string NetworkCountryIso { get; set; }

        /// <summary>
        /// Gets or sets the NetworkOperator for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "networkOperator")]
        public int? NetworkOperator { get; set; }

        /// <summary>
        /// Gets or sets the LteRsrp for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "lteRsrp")]
        public double? LteRsrp { get; set; }

        /// <summary>
        /// Gets or sets the LteRsrq for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "lteRsrq")]
        public double? LteRsrq { get; set; }

        /// <summary>
        /// Gets or sets the LteRssnr for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "lteRssnr")]
        public int? LteRssnr { get; set; }

        /// <summary>
        /// Gets or sets the LteCqi for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "lteCqi")]
        public int? LteCqi { get; set; }

        /// <summary>
        /// Gets or sets the MosScore for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "mosScore")]
        public double? MosScore { get; set; }

        /// <summary>
        /// Gets or sets the GsmSignalStrength for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "gsmSignalStrength")]
        public int? GsmSignalStrength { get; set; }

        /// <summary>
        /// Gets or sets the CellSignalStrength for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "cellSignalStrength")]
        public int? CellSignalStrength { get; set; }

        /// <summary>
        /// Gets or sets the LteSignalStrength for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "lteSignalStrength")]
        public int? LteSignalStrength { get; set; }

        /// <summary>
        /// Gets or sets the MosResult for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "mosResult")]
        public string MosResult { get; set; }

        /// <summary>
        /// Gets or sets the RadioAccessTechnology for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "radioAccessTechnology")]
        public string RadioAccessTechnology { get; set; }

        /// <summary>
        /// Gets or sets the DataRadioAccessTechnology for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "dataRadioAccessTechnology")]
        public string DataRadioAccessTechnology { get; set; }

        /// <summary>
        /// Gets or sets the WiFiSSID for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "wiFiSSID")]
        public string WiFiSSID { get; set; }

        /// <summary>
        /// Gets or sets the WiFiBSSID for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "wiFiBSSID")]
        public string WiFiBSSID { get; set; }

        /// <summary>
        /// Gets or sets the WiFiRSSI for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "wiFiRSSI")]
        public string WiFiRSSI { get; set; }

        /// <summary>
        /// Gets or sets the GpsSatellitePNR for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "gpsSatellitePNR")]
        public string GpsSatellitePNR { get; set; }

        /// <summary>
        /// Gets or sets the GpsSatelliteSNR for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "gpsSatelliteSNR")]
        public string GpsSatelliteSNR { get; set; }

        /// <summary>
        /// Gets or sets the LtEPCI for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "ltE_PCI")]
        public string LtEPCI { get; set; }

        /// <summary>
        /// Gets or sets the LtETimingAdvance for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "ltE_TimingAdvance")]
        public string LtETimingAdvance { get; set; }

        /// <summary>
        /// Gets or sets the CdmAECIO for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "cdmA_ECIO")]
        public string CdmAECIO { get; set; }

        /// <summary>
        /// Gets or sets the EvdOECIO for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "evdO_ECIO")]
        public string EvdOECIO { get; set; }

        /// <summary>
        /// Gets or sets the EvdOSNR for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "evdO_SNR")]
        public string EvdOSNR { get; set; }

        /// <summary>
        /// Gets or sets the WcdmAPSC for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "wcdmA_PSC")]
        public string WcdmAPSC { get; set; }

        /// <summary>
        /// Gets or sets the WiFiFrequency for the SQL database.
        /// </summary>
        [JsonProperty(PropertyName = "wiFiFrequency")]
        public string WiFiFrequency { get; set; }

    }
}
