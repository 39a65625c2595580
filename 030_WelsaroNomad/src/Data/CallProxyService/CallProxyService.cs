using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Welsaro.Nomad.Data.CallProxyService
{
    /// <summary>
    /// The call proxy service's contract: it keeps the mobile-terminated call campaigns that the
    /// call servers dial, and reports each channel's call attempts back.
    /// </summary>
    [ServiceContract(ConfigurationName = "Welsaro.Nomad.Data.CallProxyService.ICallProxyService, Welsaro.Nomad")]
    public interface ICallProxyService
    {
        [OperationContract]
        ServerTimes GetServerTimes(string callServerAlias);

        [OperationContract]
        OutboundCallServer[] GetCallServers();

        [OperationContract]
        void AddSession(Guid sessionId, CallCampaign[] campaigns);

        [OperationContract]
        void TerminateSession(Guid sessionId);

        [OperationContract]
        CallChannel[] GetCallsByCampaign(Guid campaignId);

        [OperationContract]
        CallCampaign GetCampaign(Guid campaignId);
    }

    /// <summary>
    /// Client of the call proxy service; the parameterless constructor takes the endpoint whose
    /// contract is "Welsaro.Nomad.Data.CallProxyService.ICallProxyService, Welsaro.Nomad" from the program's
    /// configuration (named by its type, Mono finds the contract without loading every type of every assembly).
    /// </summary>
    public class CallProxyServiceClient : ClientBase<ICallProxyService>, ICallProxyService
    {
        public CallProxyServiceClient()
        {
        }

        public CallProxyServiceClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public ServerTimes GetServerTimes(string callServerAlias)
        {
            return Channel.GetServerTimes(callServerAlias);
        }

        public OutboundCallServer[] GetCallServers()
        {
            return Channel.GetCallServers();
        }

        public void AddSession(Guid sessionId, CallCampaign[] campaigns)
        {
            Channel.AddSession(sessionId, campaigns);
        }

        public void TerminateSession(Guid sessionId)
        {
            Channel.TerminateSession(sessionId);
        }

        public CallChannel[] GetCallsByCampaign(Guid campaignId)
        {
            return Channel.GetCallsByCampaign(campaignId);
        }

        public CallCampaign GetCampaign(Guid campaignId)
        {
            return Channel.GetCampaign(campaignId);
        }
    }

    [DataContract]
    public class ServerTimes
    {
        [DataMember]
        public DateTime CallProxyTime { get; set; }

        [DataMember]
        public DateTime CallServerTime { get; set; }
    }

    [DataContract]
    public class OutboundCallServer
    {
        [DataMember]
        public string Alias { get; set; }

        [DataMember]
        public string CampaignTerminationNo { get; set; }
    }

    [DataContract]
    public enum CampaignMode
    {
        [EnumMember]
        Synchronous,
        [EnumMember]
        Asynchronous
    }

    [DataContract]
    public enum CampaignCallResult
    {
        [EnumMember]
        Undefined,
        [EnumMember]
        Success,
        [EnumMember]
        AccessTimeout,
        [EnumMember]
        Busy,
        [EnumMember]
        FastBusy,
        [EnumMember]
        Voicemail,
        [EnumMember]
        Drop,
        [EnumMember]
        Terminated,
        [EnumMember]
        NoCapacity,
        [EnumMember]
        OtherIncomplete
    }

    /// <summary>
    /// One campaign: its timing, the call server that dials it and its channels.
    /// </summary>
    [DataContract]
    public class CallCampaign
    {
        [DataMember]
        public Guid ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ClientID { get; set; }

        [DataMember]
        public string CallServerAlias { get; set; }

        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public int AccessTimeout { get; set; }

        [DataMember]
        public int Attempts { get; set; }

        [DataMember]
        public int Duration { get; set; }

        [DataMember]
        public int WaitTime { get; set; }

        [DataMember]
        public CampaignMode Mode { get; set; }

        [DataMember]
        public CallChannel[] Channels { get; set; }
    }

    /// <summary>
    /// One channel of a campaign: the number dialled and, when read back, its attempts.
    /// </summary>
    [DataContract]
    public class CallChannel
    {
        [DataMember]
        public int ChannelNo { get; set; }

        [DataMember]
        public string DNIS { get; set; }

        [DataMember]
        public CallAttempt[] CallAttempts { get; set; }
    }

    /// <summary>
    /// One call attempt as the call server made it; the times a call never reached stay null.
    /// </summary>
    [DataContract]
    public class CallAttempt
    {
        [DataMember]
        public int ChannelNo { get; set; }

        [DataMember]
        public int Attempt { get; set; }

        [DataMember]
        public string DNIS { get; set; }

        [DataMember]
        public DateTime AttemptTime { get; set; }

        [DataMember]
        public DateTime? ScheduledStartTime { get; set; }

        [DataMember]
        public DateTime? ScheduledEndTime { get; set; }

        [DataMember]
        public DateTime? ConnectTime { get; set; }

        [DataMember]
        public DateTime? EndTime { get; set; }

        [DataMember]
        public CampaignCallResult Result { get; set; }
    }
}
