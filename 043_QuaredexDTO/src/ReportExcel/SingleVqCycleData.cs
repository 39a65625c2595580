/*
 * Defines one row of a voice-quality report, holding a single MOS measurement with its cycle
 * number, direction, type, attenuation and insertion gain. Around that measurement it carries the
 * same device, project, session and radio snapshot fields as a call-cycle row. Besides the
 * captioned columns it keeps uncaptioned companions: session name and creation time, a Guid form
 * of the call id, a DateTime form of Time, and the label fields. Its Equals override gives value
 * equality over nearly every property, so two separately built rows holding the same values
 * compare equal. Label dictionaries are compared by content, in any key order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Quaredex.DTO.ReportExcel
{
    public class SingleVqCycleData
    {

        [Description("Session Info")]
        public string SessionInfo { get; set; }

        /// <summary>
        /// SessionName and SessionCreationTimeUtc have no Description, unlike SessionInfo, and
        /// Equals ignores both, so rows differing only in them still compare equal.
        /// </summary>
        public string SessionName { get; set; }

        public DateTime? SessionCreationTimeUtc { get; set; }

        [Description("Test Device")]
        public string TestDevice { get; set; }

        [Description("Probe Channel Number")]
        public int? ChannelNumber { get; set; }

        [Description("Probe Serial Number")]
        public string NomadSerialNumber { get; set; }

        [Description("Device Hardware ID")]
        public string HardwareId { get; set; }

        /// <summary>
        /// DeviceMake and DeviceModel are also skipped by Equals, while HardwareId and DeviceCode
        /// are compared.
        /// </summary>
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
        /// Here TaskTypeId is a plain int, so Required can never fail: an unset value reads as 0
        /// and passes, unlike the int? in SingleCpCycleData.
        /// </summary>
        [Description("Task Type")]
        [Required]
        public int TaskTypeId { get; set; }

        [Description("Task Type Caption")]
        public string TaskTypeCaption { get; set; }

        [Description("Call ID")]
        public string CallId { get; set; }

        /// <summary>
        /// Guid form kept beside the string CallId; Equals compares the two separately, and nothing
        /// here derives one from the other.
        /// </summary>
        public Guid? CallIdGuid { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so an unset value is DateTime.MinValue; the == in Equals
        /// compares ticks only, so DateTimeKind does not affect whether two rows match.
        /// </summary>
        [Description("TimeStamp (UTC)")]
        public DateTime VQCycleTimeStampUTC { get; set; }

        /// <summary>
        /// A null MOS means no score; in Equals two nulls match but null never matches a number,
        /// 0.0 included.
        /// </summary>
        [Description("MOS")]
        public double? Mos { get; set; }

        /// <summary>
        /// Non-nullable, so an unset cycle number reads as 0.
        /// </summary>
        [Description("MOS Cycle Number")]
        public int MosCycleNumber { get; set; }

        [Description("Direction")]
        public string Direction { get; set; }

        [Description("MOS Type")]
        public string MosType { get; set; }

        [Description("Attenuation")]
        public double? Attenuation { get; set; }

        [Description("Insertion Gain")]
        public double? InsertionGain { get; set; }

        [Description("Number Of LTE Reports During Call")]
        public int? NumberOfLteReportsDuringCall { get; set; }

        [Description("Number Of Other Reports During Call")]
        public int? NumberOfOtherReportsDuringCall { get; set; }

        [Description("Time")]
        [Required]
        public string Time { get; set; }

        /// <summary>
        /// DateTime companion of the string Time, without a caption; the two are set and compared
        /// independently.
        /// </summary>
        public DateTime? Time_DateTime { get; set; }

        [Description("Phone Type")]
        public string PhoneType { get; set; }

        [Description("Network Type")]
        public string NetworkType { get; set; }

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
        /// Dictionary forms of the two label strings; Equals compares them by content rather than
        /// by reference.
        /// </summary>
        public Dictionary<string, string> DeviceLabelsDictionary { get; set; }
        public Dictionary<string, string> ScenarioLabelsDictionary { get; set; }

        /// <summary>
        /// Value equality over the row: every compared property must match, and &amp;&amp; stops at
        /// the first difference. Nullable numbers and dates use lifted ==, so null equals null but
        /// never equals a value. Strings compare by ordinal content, so case differences count.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as SingleVqCycleData;
            // The as cast yields null both for null input and for an unrelated type, so either
            // returns false; an instance of a derived class passes the cast and is compared field
            // by field.
            if (item == null)
                return false;
            // Each label dictionary matches when both references are the same, which includes both
            // null. Otherwise both must be non-null with equal counts, and other.Except(this) must
            // leave no pair. KeyValuePair compares key and value, and dictionary keys are unique,
            // so this means identical contents in any order. Example: {a:1,b:2} against {b:2,a:1}
            // matches; {a:1} against {a:2} fails because (a,1) is left over; null against an empty
            // dictionary fails.
            return item.Attenuation == Attenuation &&
                item.BatteryHealth == BatteryHealth &&
                item.BatteryLevel == BatteryLevel &&
                item.BatteryTemp == BatteryTemp &&
                item.CallId == CallId &&
                item.CallIdGuid == CallIdGuid &&
                item.CallState == CallState &&
                item.CellId == CellId &&
                item.CellIdUnmasked == CellIdUnmasked &&
                item.ChannelNumber == ChannelNumber &&
                item.ClientSessionId == ClientSessionId &&
                item.ConnectionSubType == ConnectionSubType &&
                item.ConnectionType == ConnectionType &&
                item.DataConnectionActivity == DataConnectionActivity &&
                item.DataConnectionState == DataConnectionState &&
                item.DeviceCode == DeviceCode &&
                item.DeviceLabels == DeviceLabels &&
                (item.DeviceLabelsDictionary == DeviceLabelsDictionary || (item.DeviceLabelsDictionary != null && DeviceLabelsDictionary != null && item.DeviceLabelsDictionary.Count == DeviceLabelsDictionary.Count &&
                item.DeviceLabelsDictionary.Except(DeviceLabelsDictionary).Any() == false)) &&
                item.Direction == Direction &&
                item.GsmBitErrorRate == GsmBitErrorRate &&
                item.HardwareId == HardwareId &&
                item.InCallBytesRx == InCallBytesRx &&
                item.InCallBytesTx == InCallBytesTx &&
                item.InsertionGain == InsertionGain &&
                item.Lac == Lac &&
                item.Latitude == Latitude &&
                item.Longitude == Longitude &&
                item.LteCqi == LteCqi &&
                item.LteRsrp == LteRsrp &&
                item.LteRsrq == LteRsrq &&
                item.LteRssnr == LteRssnr &&
                item.VQCycleTimeStampUTC == VQCycleTimeStampUTC &&
                item.Mos == Mos &&
                item.MosCycleNumber == MosCycleNumber &&
                item.MosType == MosType &&
                item.NetworkCountryIso == NetworkCountryIso &&
                item.NetworkOperator == NetworkOperator &&
                item.NetworkType == NetworkType &&
                item.NomadSerialNumber == NomadSerialNumber &&
                item.NumberOfLteReportsDuringCall == NumberOfLteReportsDuringCall &&
                item.NumberOfOtherReportsDuringCall == NumberOfOtherReportsDuringCall &&
                item.PhoneType == PhoneType &&
                item.ScenarioLabels == ScenarioLabels &&
                (item.ScenarioLabelsDictionary == ScenarioLabelsDictionary || (item.ScenarioLabelsDictionary != null && ScenarioLabelsDictionary != null && item.ScenarioLabelsDictionary.Count == ScenarioLabelsDictionary.Count &&
                item.ScenarioLabelsDictionary.Except(ScenarioLabelsDictionary).Any() == false)) &&
                item.SessionId == SessionId &&
                item.SessionInfo == SessionInfo &&
                item.SignalStrength == SignalStrength &&
                item.SimCountryIso == SimCountryIso &&
                item.SimOperator == SimOperator &&
                item.TaskTypeCaption == TaskTypeCaption &&
                item.TaskTypeId == TaskTypeId &&
                item.TestDevice == TestDevice &&
                item.Time == Time &&
                item.Time_DateTime == Time_DateTime &&
                item.QuaredexProjectId == QuaredexProjectId &&
                item.QuaredexProjectName == QuaredexProjectName &&
                item.QuaredexScenarioId == QuaredexScenarioId &&
                item.QuaredexTestId == QuaredexTestId &&
                item.QuaredexTestName == QuaredexTestName &&
                item.UploadedBy == UploadedBy;
        }
    }
}
