/*
 * Defines one flat row of a call-cycle report meant for Excel. A row combines the device and probe
 * identity, the project, test and scenario it ran under, session and call timings, and a snapshot
 * of radio, network and battery state. The class has no behaviour: whatever builds the row sets
 * each property, and most properties are nullable so a missing reading stays empty rather than
 * becoming zero. Each captioned property pairs with a Description whose text, often with a unit in
 * parentheses, reads as the column header, while the label properties at the end have no caption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.ReportExcel
{
    /// <summary>
    /// Only plain settable properties and no Equals override, so two rows compare by reference,
    /// unlike SingleVqCycleData which compares values.
    /// </summary>
    public class SingleCpCycleData
    {
        [Description("Probe Channel Number")]
        public int? ChannelNumber { get; set; }
        [Description("Probe Serial Number")]
        public string NomadSerialNumber { get; set; }
        [Description("Device Hardware ID")]
        public string HardwareId { get; set; }
        [Description("Device Make")]
        public string DeviceMake { get; set; }
        [Description("Device Model")]
        public string DeviceModel { get; set; }
        [Description("Quaredex Device Code")]
        public string DeviceCode { get; set; }
        [Description("Quaredex Test Name")]
        public string QuaredexTestName { get; set; }
        [Description("Quaredex Project Name")]
        public string QuaredexProjectName { get; set; }
        [Description("Quaredex Project ID")]
        public int? QuaredexProjectId { get; set; }
        [Description("Quaredex Test ID")]
        public int? QuaredexTestId { get; set; }
        [Description("Quaredex Scenario ID")]
        public int? QuaredexScenarioId { get; set; }
        [Description("Session ID")]
        public long? SessionId { get; set; }
        [Description("Client Session ID")]
        public Guid? ClientSessionId { get; set; }
        [Description("Uploaded By")]
        public string UploadedBy { get; set; }
        /// <summary>
        /// Required on a nullable int makes DataAnnotations validation fail when TaskTypeId is
        /// null; any number, 0 included, passes. TaskTypeCaption holds the display text and nothing
        /// here keeps the two in step.
        /// </summary>
        [Description("Task Type")]
        [Required]
        public int? TaskTypeId { get; set; }
        [Description("Task Type Caption")]
        public string TaskTypeCaption { get; set; }
        [Description("Call ID")]
        public string CallId { get; set; }
        /// <summary>
        /// Timeouts and durations are doubles in seconds, per their captions, so fractional values
        /// such as 2.35 keep sub-second precision.
        /// </summary>
        [Description("Access Timeout (s)")]
        public double? AccessTimeout { get; set; }
        [Description("Actual Access Time (s)")]
        public double? ActualAccessTime { get; set; }
        [Description("Expected Duration (s)")]
        public double? ExpectedDuration { get; set; }
        [Description("Client Call Duration (s)")]
        public double? ClientCallDurationSeconds { get; set; }
        /// <summary>
        /// Same nullable Required rule as TaskTypeId: a null CallResult fails validation, while
        /// CallResultCaption is optional text.
        /// </summary>
        [Description("Call Result")]
        [Required]
        public int? CallResult { get; set; }
        [Description("Call Result Caption")]
        public string CallResultCaption { get; set; }
        /// <summary>
        /// All five UTC time columns are strings holding already formatted text, so this type
        /// neither parses them nor orders them as dates.
        /// </summary>
        [Description("TimeStamp (UTC)")]
        public string TimeStampUtc { get; set; }
        [Description("Client Start Time (UTC)")]
        public string ClientStartTimeUtc { get; set; }
        [Description("Client End Time (UTC)")]
        public string ClientEndTimeUtc { get; set; }
        [Description("Server Start Time (UTC)")]
        public string ServerStartTimeUtc { get; set; }
        [Description("Server End Time (UTC)")]
        public string ServerEndTimeUtc { get; set; }
        [Description("Server Call Duration (s)")]
        public double? ServerCallDurationSeconds { get; set; }
        /// <summary>
        /// Network and data type are each captured at client start, after call setup and at client
        /// end; despite the Utc suffix in some names these properties hold type text, not times.
        /// </summary>
        [Description("Network Type At Client Start Time")]
        public string NetworkTypeAtClientStartTimeUtc { get; set; }
        [Description("Network Type After Call Setup")]
        public string NetworkTypeAfterCallSetup { get; set; }
        [Description("Network Type At Client End Time")]
        public string NetworkTypeAtClientEndTimeUtc { get; set; }
        [Description("Data Type At Client Start Time")]
        public string DataTypeAtClientStartTimeUtc { get; set; }
        [Description("Data Type After Call Setup")]
        public string DataTypeAfterCallSetup { get; set; }
        [Description("Data Type At Client End Time")]
        public string DataTypeAtClientEndTimeUtc { get; set; }
        [Description("Data Handover")]
        public bool? DataHandover { get; set; }
        [Description("IRAT Handover")]
        public bool? IratHandover { get; set; }
        [Description("Number Of LTE Reports During Call")]
        public int? NumberOfLteReportsDuringCall { get; set; }
        [Description("Number Of Other Reports During Call")]
        public int? NumberOfOtherReportsDuringCall { get; set; }
        /// <summary>
        /// Required on a string fails validation for null, empty or whitespace-only text by
        /// default, so a row is valid only with a non-blank Time.
        /// </summary>
        [Description("Time")]
        [Required]
        public string Time { get; set; }
        [Description("Phone Type")]
        public string PhoneType { get; set; }
        [Description("Network Type")]
        public string NetworkType { get; set; }
        /// <summary>
        /// Coordinates are decimal, so they keep the exact decimal digits they were given instead
        /// of binary floating-point rounding.
        /// </summary>
        [Description("Latitude")]
        public decimal? Latitude { get; set; }
        [Description("Longitude")]
        public decimal? Longitude { get; set; }
        [Description("Data Connection Activity")]
        public string DataConnectionActivity { get; set; }
        [Description("Cell ID")]
        public string CellId { get; set; }
        [Description("Cell ID Unmasked")]
        public string CellIdUnmasked { get; set; }
        [Description("Signal Strength (dBm)")]
        public double? SignalStrength { get; set; }
        [Description("In Call Bytes Tx")]
        public int? InCallBytesTx { get; set; }
        [Description("In Call Bytes Rx")]
        public int? InCallBytesRx { get; set; }
        [Description("Connection Type")]
        public string ConnectionType { get; set; }
        [Description("Connection Subtype")]
        public string ConnectionSubType { get; set; }
        [Description("Battery Level (%)")]
        public int? BatteryLevel { get; set; }
        [Description("Battery Temp (Celsius)")]
        public double? BatteryTemp { get; set; }
        [Description("Battery Health")]
        public string BatteryHealth { get; set; }
        [Description("Call State")]
        public string CallState { get; set; }
        [Description("Data Connection State")]
        public string DataConnectionState { get; set; }
        [Description("LAC")]
        public int? Lac { get; set; }
        [Description("Gsm Bit Error Rate")]
        public int? GsmBitErrorRate { get; set; }
        [Description("Sim Country Iso")]
        public string SimCountryIso { get; set; }
        [Description("Sim Operator")]
        public int? SimOperator { get; set; }
        [Description("Network Country Iso")]
        public string NetworkCountryIso { get; set; }
        [Description("Network Operator")]
        public int? NetworkOperator { get; set; }
        /// <summary>
        /// LTE readings mix numeric types: RSRP and RSRQ are doubles, while RSSNR and CQI are whole
        /// numbers.
        /// </summary>
        [Description("LTE RSRP (dBm)")]
        public double? LteRsrp { get; set; }
        [Description("LTE RSRQ (dB)")]
        public double? LteRsrq { get; set; }
        [Description("LTE RSSNR (dB)")]
        public int? LteRssnr { get; set; }
        [Description("LTE CQI (#)")]
        public int? LteCqi { get; set; }
        // Do not show these columns in excel
        public string DeviceLabels { get; set; }
        public string ScenarioLabels { get; set; }
        /// <summary>
        /// Labels exist as a single string and as key-value dictionaries; this type derives neither
        /// form from the other, so whoever fills the row sets each one.
        /// </summary>
        public Dictionary<string, string> DeviceLabelsDictionary { get; set; }
        public Dictionary<string, string> ScenarioLabelsDictionary { get; set; }
    }
}
