/*
 * Describes a call server as a data contract with no XML namespace; all four members are required,
 * so deserializing input that lacks any of them fails.
 */
using System.Runtime.Serialization;

namespace Welsaro.DatumBase.WorkOrderModels
{
    [DataContract(Name = "CallServerInfo", Namespace = "")]
    public class CallServerInfo
    {
        [DataMember(IsRequired = true)]
        public string Name { get; set; }
        [DataMember(IsRequired = true)]
        public string PhoneNumber { get; set; }
        [DataMember(IsRequired = true)]
        public int ReferenceDigits { get; set; }
        [DataMember(IsRequired = true)]
        public int DeviceReferenceDigits { get; set; }
    }
}
