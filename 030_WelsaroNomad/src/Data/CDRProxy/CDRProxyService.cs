using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Welsaro.Nomad.Data.CDRProxy
{
    /// <summary>
    /// The CDR proxy service's contract: the call detail records a call server holds for a
    /// dialled number within a time range.
    /// </summary>
    [ServiceContract(ConfigurationName = "Welsaro.Nomad.Data.CDRProxy.ICDRProxyService, Welsaro.Nomad")]
    public interface ICDRProxyService
    {
        [OperationContract]
        [FaultContract(typeof(CDRProxyError))]
        Call[] GetCDRRecords(string callServerAlias, DateTime startTimeUtc, DateTime endTimeUtc, string numberDialed);
    }

    /// <summary>
    /// Client of the CDR proxy service; the parameterless constructor takes the endpoint whose
    /// contract is "Welsaro.Nomad.Data.CDRProxy.ICDRProxyService, Welsaro.Nomad" from the program's configuration.
    /// </summary>
    public class CDRProxyServiceClient : ClientBase<ICDRProxyService>, ICDRProxyService
    {
        public CDRProxyServiceClient()
        {
        }

        public CDRProxyServiceClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public Call[] GetCDRRecords(string callServerAlias, DateTime startTimeUtc, DateTime endTimeUtc, string numberDialed)
        {
            return Channel.GetCDRRecords(callServerAlias, startTimeUtc, endTimeUtc, numberDialed);
        }
    }

    /// <summary>
    /// One call detail record; a call still going has no end time.
    /// </summary>
    [DataContract]
    public class Call
    {
        [DataMember]
        public string ANI { get; set; }

        [DataMember]
        public string DNIS { get; set; }

        [DataMember]
        public DateTime StartTimeUTC { get; set; }

        [DataMember]
        public DateTime? EndTimeUTC { get; set; }
    }

    /// <summary>
    /// The fault the service sends when it can't answer.
    /// </summary>
    [DataContract]
    public class CDRProxyError
    {
        [DataMember]
        public string Description { get; set; }
    }
}
