/*
 * Holds one delay measurement cycle as report data and gives it value-based equality. Every
 * property in the Exportable region carries a Description caption. Three label strings and their
 * dictionary forms sit outside that region. Equals compares most properties one by one and treats
 * DestDeviceLabelsDictionary as a set of key/value pairs. It leaves seven properties out of the
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Quaredex.DTO.ReportExcel
{
    public class SingleDelayCycleData
    {
        #region Exportable

        [Description("Probe Channel Number")]
        public int? ProbeChannelNumber { get; set; }

        [Description("Probe Serial Number")]
        public string ProbeSerialNumber { get; set; }
        
        [Description("Device Hardware ID")]
        public string DeviceHardwareId { get; set; }

        [Description("Destination Device Hardware ID")]
        public string DestDeviceHardwareId { get; set; }

        [Description("Device Make")]
        public string DeviceMake { get; set; }

        [Description("Destination Device Make")]
        public string DestDeviceMake { get; set; }

        [Description("Device Model")]
        public string DeviceModel { get; set; }
        
        [Description("Destination Device Model")]
        public string DestDeviceModel { get; set; }

        [Description("Quaredex Device Code")]
        public string QuaredexDeviceCode { get; set; }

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
        /// TaskType is a non-nullable int, so Required never finds it missing, and an unset value
        /// is 0.
        /// </summary>
        [Description("Task Type")]
        [Required]
        public int TaskType { get; set; }

        [Description("Task Type Caption")]
        public string TaskTypeCaption { get; set; }

        [Description("TimeStamp (UTC)")]
        public DateTime TimeStampUTC { get; set; }

        [Description("Destination Device Code")]
        public string DestDeviceCode { get; set; }

        [Description("Cycle")]
        public int Cycle { get; set; }

        [Description("Measurement")]
        public int Measurement { get; set; }

        [Description("Source Channel")]
        public int SourceChannel { get; set; }

        [Description("Destination Channel")]
        public int DestChannel { get; set; }

        /// <summary>
        /// DelayMeasurement, NoiseFloorDB and SignalLevelDB are nullable. Equals treats two nulls
        /// as a match, and a null against a number as a mismatch.
        /// </summary>
        [Description("Delay Measurement (s)")]
        public double? DelayMeasurement { get; set; }

        [Description("Result")]
        public string Result { get; set; }

        [Description("OutputLevel")]
        public int OutputLevel { get; set; }

        [Description("InputLevel")]
        public int InputLevel { get; set; }

        [Description("MeasurementMethod")]
        public string MeasurementMethod { get; set; }

        [Description("NoiseFloorDB")]
        public double? NoiseFloorDB { get; set; }

        [Description("SignalLevelDB")]
        public double? SignalLevelDB { get; set; }
        
        #endregion Exportable
        
        /// <summary>
        /// The labels are kept as plain text. Only DestDeviceLabels takes part in Equals, while
        /// DeviceLabels and ScenarioLabels do not.
        /// </summary>
        public string DeviceLabels { get; set; }
        public string ScenarioLabels { get; set; }
        public string DestDeviceLabels { get; set; }

        /// <summary>
        /// These are the dictionary forms of the labels. Equals looks only at
        /// DestDeviceLabelsDictionary, so two objects that differ just in the other two
        /// dictionaries compare equal.
        /// </summary>
        public Dictionary<string, string> DeviceLabelsDictionary { get; set; }
        public Dictionary<string, string> ScenarioLabelsDictionary { get; set; }
        public Dictionary<string, string> DestDeviceLabelsDictionary { get; set; }

        /// <summary>
        /// Returns true when every compared property matches. Nullable values match when both are
        /// null or both hold equal values, strings compare ordinally and case-sensitively, and
        /// DateTime compares ticks only. DestDeviceHardwareId, DestDeviceMake and DestDeviceModel
        /// are not compared. The dictionary test needs equal counts and an empty Except of that's
        /// pairs against this one, which with unique keys means the same pairs. Example: {a:1,b:2}
        /// and {b:2,a:1} match, but {a:1} against {a:2} leaves (a,1) in Except and fails.
        /// </summary>
        public override bool Equals(object obj)
        {
            // A null argument or an object of another type fails the pattern match and returns
            // false before any property is read.
            if (!(obj is SingleDelayCycleData that))
                return false;

            // Two null DestDeviceLabelsDictionary values match; a null one never matches a
            // dictionary that is set.
            if (that.ProbeChannelNumber == this.ProbeChannelNumber &&
                that.ClientSessionId == this.ClientSessionId &&
                that.Cycle == this.Cycle &&
                that.DelayMeasurement == this.DelayMeasurement &&
                that.DestDeviceCode == this.DestDeviceCode &&
                that.DestDeviceLabels == this.DestDeviceLabels &&
                (that.DestDeviceLabelsDictionary == this.DestDeviceLabelsDictionary ||
                 (that.DestDeviceLabelsDictionary != null && this.DestDeviceLabelsDictionary != null &&
                  that.DestDeviceLabelsDictionary.Count == this.DestDeviceLabelsDictionary.Count &&
                  !that.DestDeviceLabelsDictionary.Except(this.DestDeviceLabelsDictionary).Any())) &&
                that.QuaredexDeviceCode == this.QuaredexDeviceCode &&
                that.DeviceMake == this.DeviceMake &&
                that.DeviceModel == this.DeviceModel &&
                that.DeviceHardwareId == this.DeviceHardwareId &&
                that.InputLevel == this.InputLevel &&
                that.Measurement == this.Measurement &&
                that.MeasurementMethod == this.MeasurementMethod &&
                that.NoiseFloorDB == this.NoiseFloorDB &&
                that.ProbeSerialNumber == this.ProbeSerialNumber &&
                that.OutputLevel == this.OutputLevel &&
                that.SourceChannel == this.SourceChannel &&
                that.Result == this.Result &&
                that.SessionId == this.SessionId &&
                that.SignalLevelDB == this.SignalLevelDB &&
                that.DestChannel == this.DestChannel &&
                that.TaskTypeCaption == this.TaskTypeCaption &&
                that.TaskType == this.TaskType &&
                that.TimeStampUTC == this.TimeStampUTC &&
                that.QuaredexProjectId == this.QuaredexProjectId &&
                that.QuaredexProjectName == this.QuaredexProjectName &&
                that.QuaredexScenarioId == this.QuaredexScenarioId &&
                that.QuaredexTestId == this.QuaredexTestId &&
                that.QuaredexTestName == this.QuaredexTestName &&
                that.UploadedBy == this.UploadedBy)
            {
                return true;
            }

            // Reached on the first mismatch, since && stops evaluating at the first false
            // condition and skips the rest.
            return false;
        }
    }

}
