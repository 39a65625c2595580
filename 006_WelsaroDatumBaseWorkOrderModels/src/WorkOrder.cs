/*
 * Carries one work order as a data contract with an empty XML namespace. ID and SessionID are
 * optional, while every other member must appear in incoming data or deserialization fails.
 */
using System;
using System.Runtime.Serialization;

namespace Welsaro.DatumBase.WorkOrderModels
{
    [DataContract(Name = "WorkOrder", Namespace = "")]
    public class WorkOrder
    {
        /// <summary>
        /// When absent from input, these two stay null instead of causing deserialization to fail.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ID { get; set; }
        [DataMember(IsRequired = false)]
        public string SessionID { get; set; }
        [DataMember(IsRequired = true)]
        public string DeviceCode { get; set; }
        [DataMember(IsRequired = true)]
        public string Type { get; set; }
        [DataMember(IsRequired = true)]
        public string CallServerDatumReferenceName { get; set; }
        [DataMember(IsRequired = true)]
        public DateTime ExpirationTimeUTC { get; set; }
        [DataMember(IsRequired = true)]
        public int Duration { get; set; }
        [DataMember(IsRequired = true)]
        public int AccessTimeout { get; set; }
        [DataMember(IsRequired = true)]
        public DateTime StartTime { get; set; }
    }
}
