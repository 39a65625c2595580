/*
 * Holds one VQ cycle as report data, along with the session, device, call, radio, battery, Wi-Fi
 * and location readings taken with it. Properties in the Exportable region mostly carry a
 * Description caption. Captions shared with SingleDelayCycleData use the same text even where the
 * property names differ. Equals compares all but four properties one by one and hands the two
 * label dictionaries to LabelsEqual, which treats each as a set of key/value pairs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Quaredex.DTO.ReportExcel
{
    public class SingleVqCycleDataV2
    {
        #region Exportable

        /// <summary>
        /// SessionName and SessionCreationTimeUtc sit inside the Exportable region but have no
        /// Description caption, and Equals does not compare them.
        /// </summary>
        public string SessionName { get; set; }

        public DateTime? SessionCreationTimeUtc { get; set; }

        /// <summary>
        /// The caption reads "Probe Channel Number", the same text SingleDelayCycleData uses,
        /// although this property is named ChannelNumber. NomadSerialNumber and HardwareId below
        /// likewise carry the delay type's captions.
        /// </summary>
        [Description("Probe Channel Number")]
        public int? ChannelNumber { get; set; }

        [Description("Probe Serial Number")]
        public string NomadSerialNumber { get; set; }

        [Description("Device Hardware ID")]
        public string HardwareId { get; set; }

        /// <summary>
        /// DeviceMake and DeviceModel are left out of Equals, so two cycles that differ only in
        /// make or model compare equal.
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

        /// <summary>
        /// SessionId is a nullable long and ClientSessionId a nullable Guid. Each is matched by
        /// value in Equals, with two nulls counting as equal.
        /// </summary>
        [Description("Session ID")]
        public long? SessionId { get; set; }

        [Description("Client Session ID")]
        public Guid? ClientSessionId { get; set; }

        [Description("Uploaded By")]
        public string UploadedBy { get; set; }

        /// <summary>
        /// TaskTypeId is a non-nullable int, so Required never reports it missing, and an unset
        /// value is 0.
        /// </summary>
        [Description("Task Type")]
        [Required]
        public int TaskTypeId { get; set; }

        [Description("Task Type Caption")]
        public string TaskTypeCaption { get; set; }

        /// <summary>
        /// The CallId text and CallIdGuid are stored and compared independently. Nothing here keeps
        /// them in step, so objects whose texts match but whose Guids differ are unequal.
        /// </summary>
        [Description("Call ID")]
        public string CallId { get; set; }

        public Guid? CallIdGuid { get; set; }

        /// <summary>
        /// Compared with DateTime ==, which looks at ticks only. The same ticks with a different
        /// Kind therefore still match.
        /// </summary>
        [Description("TimeStamp (UTC)")]
        public DateTime VQCycleTimeStampUTC { get; set; }

        /// <summary>
        /// Mos is a nullable double compared with ==. MosCycleNumber below is a plain int, so an
        /// unset value is 0 and matches another unset one.
        /// </summary>
        [Description("MOS")]
        public double? Mos { get; set; }

        [Description("MOS Result")]
        public string MosResult { get; set; }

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

        /// <summary>
        /// Under the attribute's default settings, Required on a string fails for null, empty or
        /// whitespace-only text, unlike on the value-type TaskTypeId.
        /// </summary>
        [Description("Time")]
        [Required]
        public string Time { get; set; }

        /// <summary>
        /// Time_DateTime is nullable and has no caption. Equals checks it separately from Time, so
        /// matching text with differing Time_DateTime values, or the reverse, makes the objects
        /// unequal.
        /// </summary>
        public DateTime? Time_DateTime { get; set; }

        [Description("Phone Type")]
        public string PhoneType { get; set; }

        [Description("Network Type")]
        public string NetworkType { get; set; }

        /// <summary>
        /// Decimal equality is numeric, so a Latitude of 51.50 and one of 51.5 compare equal in
        /// Equals. Longitude follows the same rule.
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

        /// <summary>
        /// SignalStrength and the LTE readings are nullable doubles or ints, each compared with ==
        /// after the null check that nullable lifting performs.
        /// </summary>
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

        /// <summary>
        /// SimOperator and NetworkOperator are held as nullable ints, while the country ISO fields
        /// beside them are strings compared as exact text.
        /// </summary>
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

        /// <summary>
        /// CellSignalStrength is a float, unlike the double signal readings, and Equals compares it
        /// with float ==.
        /// </summary>
        [Description("Cell Signal Strength")]
        public float? CellSignalStrength { get; set; }

        [Description("Radio Access Technology")]
        public string RadioAccessTechnology { get; set; }

        [Description("Data Radio Access Technology")]
        public string DataRadioAccessTechnology { get; set; }

        [Description("WIFI SSID")]
        public string WiFiSSID { get; set; }

        [Description("WIFI-B SSID")]
        public string WiFiBSSID { get; set; }

        /// <summary>
        /// WiFiRSSI and the radio fields below are kept as strings, so Equals matches them as exact
        /// ordinal text. For example, "-60" and "-60.0" differ.
        /// </summary>
        [Description("WIFI RSSI")]
        public string WiFiRSSI { get; set; }

        [Description("GPS Satellite PNR")]
        public string GPSSatellitePNR { get; set; }

        [Description("GPS Satellite SNR")]
        public string GPSSatelliteSNR { get; set; }

        [Description("LTE PCI")]
        public string LTE_PCI { get; set; }

        [Description("LTE Timing Advance")]
        public string LTE_TimingAdvance { get; set; }

        [Description("CDMA ECIO")]
        public string CDMA_ECIO { get; set; }

        [Description("EVDO ECIO")]
        public string EVDO_ECIO { get; set; }

        [Description("EVDO SNR")]
        public string EVDO_SNR { get; set; }

        [Description("WCDMA PSC")]
        public string WCDMA_PSC { get; set; }

        [Description("WIFI Frequency")]
        public string WiFiFrequency { get; set; }

        #endregion Exportable

        /// <summary>
        /// DeviceLabels and ScenarioLabels are compared with string ==, and their dictionary forms
        /// are compared through LabelsEqual.
        /// </summary>
        public string DeviceLabels { get; set; }

        public string ScenarioLabels { get; set; }

        /// <summary>
        /// Entry order does not matter to Equals, because LabelsEqual compares the pairs as sets.
        /// </summary>
        public Dictionary<string, string> DeviceLabelsDictionary { get; set; }

        public Dictionary<string, string> ScenarioLabelsDictionary { get; set; }

        /// <summary>
        /// Returns true only when each of the listed properties matches. Nullable values match when
        /// both are null or both hold equal values, and strings compare ordinally and
        /// case-sensitively. SessionName, SessionCreationTimeUtc, DeviceMake and DeviceModel play
        /// no part, so instances that differ only in those are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // A null argument or an object of another type fails the pattern match and returns
            // false before any property is read.
            if (!(obj is SingleVqCycleDataV2 that))
                return false;

            // DeviceLabelsDictionary and ScenarioLabelsDictionary are compared through LabelsEqual,
            // so a null dictionary matches only another null dictionary.
            if (that.Attenuation == this.Attenuation &&
                that.BatteryHealth == this.BatteryHealth &&
                that.BatteryLevel == this.BatteryLevel &&
                that.BatteryTemp == this.BatteryTemp &&
                that.CallId == this.CallId &&
                that.CallIdGuid == this.CallIdGuid &&
                that.CallState == this.CallState &&
                that.CellId == this.CellId &&
                that.CellIdUnmasked == this.CellIdUnmasked &&
                that.ChannelNumber == this.ChannelNumber &&
                that.ClientSessionId == this.ClientSessionId &&
                that.ConnectionSubType == this.ConnectionSubType &&
                that.ConnectionType == this.ConnectionType &&
                that.DataConnectionActivity == this.DataConnectionActivity &&
                that.DataConnectionState == this.DataConnectionState &&
                that.DeviceCode == this.DeviceCode &&
                that.DeviceLabels == this.DeviceLabels &&
                LabelsEqual(that.DeviceLabelsDictionary, this.DeviceLabelsDictionary) &&
                that.Direction == this.Direction &&
                that.GsmBitErrorRate == this.GsmBitErrorRate &&
                that.HardwareId == this.HardwareId &&
                that.InCallBytesRx == this.InCallBytesRx &&
                that.InCallBytesTx == this.InCallBytesTx &&
                that.InsertionGain == this.InsertionGain &&
                that.Lac == this.Lac &&
                that.Latitude == this.Latitude &&
                that.Longitude == this.Longitude &&
                that.LteCqi == this.LteCqi &&
                that.LteRsrp == this.LteRsrp &&
                that.LteRsrq == this.LteRsrq &&
                that.LteRssnr == this.LteRssnr &&
                that.CellSignalStrength == this.CellSignalStrength &&
                that.RadioAccessTechnology == this.RadioAccessTechnology &&
                that.DataRadioAccessTechnology == this.DataRadioAccessTechnology &&
                that.WiFiSSID == this.WiFiSSID &&
                that.WiFiBSSID == this.WiFiBSSID &&
                that.WiFiRSSI == this.WiFiRSSI &&
                that.GPSSatellitePNR == this.GPSSatellitePNR &&
                that.GPSSatelliteSNR == this.GPSSatelliteSNR &&
                that.LTE_PCI == this.LTE_PCI &&
                that.LTE_TimingAdvance == this.LTE_TimingAdvance &&
                that.CDMA_ECIO == this.CDMA_ECIO &&
                that.EVDO_ECIO == this.EVDO_ECIO &&
                that.EVDO_SNR == this.EVDO_SNR &&
                that.WCDMA_PSC == this.WCDMA_PSC &&
                that.WiFiFrequency == this.WiFiFrequency &&
                that.VQCycleTimeStampUTC == this.VQCycleTimeStampUTC &&
                that.Mos == this.Mos &&
                that.MosResult == this.MosResult &&
                that.MosCycleNumber == this.MosCycleNumber &&
                that.MosType == this.MosType &&
                that.NetworkCountryIso == this.NetworkCountryIso &&
                that.NetworkOperator == this.NetworkOperator &&
                that.NetworkType == this.NetworkType &&
                that.NomadSerialNumber == this.NomadSerialNumber &&
                that.NumberOfLteReportsDuringCall == this.NumberOfLteReportsDuringCall &&
                that.NumberOfOtherReportsDuringCall == this.NumberOfOtherReportsDuringCall &&
                that.PhoneType == this.PhoneType &&
                that.ScenarioLabels == this.ScenarioLabels &&
                LabelsEqual(that.ScenarioLabelsDictionary, this.ScenarioLabelsDictionary) &&
                that.SessionId == this.SessionId &&
                that.SignalStrength == this.SignalStrength &&
                that.SimCountryIso == this.SimCountryIso &&
                that.SimOperator == this.SimOperator &&
                that.TaskTypeCaption == this.TaskTypeCaption &&
                that.TaskTypeId == this.TaskTypeId &&
                that.Time == this.Time &&
                that.Time_DateTime == this.Time_DateTime &&
                that.QuaredexProjectId == this.QuaredexProjectId &&
                that.QuaredexProjectName == this.QuaredexProjectName &&
                that.QuaredexScenarioId == this.QuaredexScenarioId &&
                that.QuaredexTestId == this.QuaredexTestId &&
                that.QuaredexTestName == this.QuaredexTestName &&
                that.UploadedBy == this.UploadedBy)
            {
                return true;
            }

            // Reached on the first mismatching condition, since && stops evaluating once one
            // comparison is false.
            return false;
        }

        /// <summary>
        /// Compares two label dictionaries as sets of key/value pairs. Both null gives true, and
        /// exactly one null gives false. Otherwise the counts must match and Except must find no
        /// pair of a that is absent from b.
        /// </summary>
        private static bool LabelsEqual(Dictionary<string, string> a, Dictionary<string, string> b)
        {
            // At this point at least one argument is null, so the reference check a == b is true
            // only when both are null.
            if (a == null || b == null)
                return a == b;
            // Except alone only proves that all of a's pairs appear in b, and the count check
            // rules out extra pairs in b. Example: a {x:1} and b {x:1,y:2} give an empty Except,
            // but the counts 1 and 2 differ, so the result is false. Pairs are matched by
            // KeyValuePair's default equality, so keys and values compare as ordinal text even if
            // a dictionary was built with a case-insensitive comparer.
            return a.Count == b.Count && !a.Except(b).Any();
        }
    }
}
