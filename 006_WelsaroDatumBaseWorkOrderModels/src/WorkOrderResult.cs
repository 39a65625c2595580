/*
 * Reports a work order's outcome as a data contract, pairing the order's identifiers with a
 * CallResult code and optional timing and voice-quality measurements. Required members make
 * deserialization fail when they are missing. Nullable members stay null when absent, so consumers
 * must check HasValue before reading them.
 */
using System;
using System.Runtime.Serialization;

namespace Welsaro.DatumBase.WorkOrderModels
{
    [DataContract(Name = "WorkOrderResult", Namespace = "")]
    public class WorkOrderResult
    {
        /// <summary>
        /// Members are numbered implicitly from zero in declared order, so PENDING is the value a
        /// new result holds before ResultCode is set. Inserting or reordering members shifts every
        /// later number.
        /// </summary>
        public enum CallResult
        {
            PENDING,
            BC_ERROR,
            PHYSICAL_LINK_ERROR,
            LOGICAL_DEVICE_ERROR,
            DEVICE_ERROR_DEPRECATED,
            NO_SERVICE,
            ACTIVE,
            INVALID_ATTEMPT,
            ACCESS_TIMEOUT,
            DROP,
            SUCCESS,
            BUSY,
            FAST_BUSY,
            NO_CAPACITY,
            MT_ERROR,
            TERMINATED,
            VOICEMAIL,
            EXPIRED,
            DISCARDED
        }

        [DataMember(IsRequired = true)]
        public string WorkOrderID { get; set; }

        [DataMember(IsRequired = true)]
        public string SessionID { get; set; }
        
        [DataMember(IsRequired = true)]
        public DateTime TimeStamp { get; set; }
        
        [DataMember(IsRequired = true)]
        public string DeviceCode { get; set; }
        
        [DataMember(IsRequired = true)]
        public string WorkOrderType { get; set; }
        
        /// <summary>
        /// DataContractSerializer writes this as the enum member name, so renaming a CallResult
        /// member changes the serialized form.
        /// </summary>
        [DataMember(IsRequired = true)]
        public CallResult ResultCode { get; set; }
        
        [DataMember(IsRequired = true)]
        public string CallNumber { get; set; }
        
        [DataMember(IsRequired = true)]
        public string DeviceNumber { get; set; }
        
        /// <summary>
        /// Unlike the measured figures, this is required and non-nullable, so zero is written when
        /// no value was assigned.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Double ExpectedCallDuration { get; set; }
        
        [DataMember(IsRequired = false)]
        public Double? MeasuredCallDuration { get; set; }
        
        [DataMember(IsRequired = false)]
        public Double? CallSetupTime { get; set; }
        
        /// <summary>
        /// The device and CDR start/end times are separate optionals; nothing here requires both
        /// ends of a pair to be set.
        /// </summary>
        [DataMember(IsRequired = false)]
        public DateTime? DeviceCallStartTime { get; set; }
        
        [DataMember(IsRequired = false)]
        public DateTime? DeviceCallEndTime { get; set; }
        
        [DataMember(IsRequired = false)]
        public DateTime? CDRCallStartTime { get; set; }
        
        [DataMember(IsRequired = false)]
        public DateTime? CDRCallEndTime { get; set; }

        [DataMember(IsRequired = true)]
        public string CallServerName { get; set; }

        [DataMember(IsRequired = false)]
        public Double? CallPass { get; set; }

        [DataMember(IsRequired = false)]
        public int? CallResultCode { get; set; }

        [DataMember(IsRequired = false)]
        public string DeletedBy { get; set; }

        /// <summary>
        /// The six MOS members are independent nullables, and no ordering between the Min, Avg and
        /// Max values is enforced here.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Double? MinUplinkMosScore { get; set; }

        [DataMember(IsRequired = false)]
        public Double? MaxUplinkMosScore { get; set; }

        [DataMember(IsRequired = false)]
        public Double? AvgUplinkMosScore { get; set; }

        [DataMember(IsRequired = false)]
        public Double? MinDownlinkMosScore { get; set; }

        [DataMember(IsRequired = false)]
        public Double? MaxDownlinkMosScore { get; set; }

        [DataMember(IsRequired = false)]
        public Double? AvgDownlinkMosScore { get; set; }
    }
}
