namespace Welsaro.Components.OLSClient.WelsaroOLS
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContract(Name = "ScoreRange", Namespace = "http://schemas.datacontract.org/2004/07/MuseDataService")]
    public partial class ScoreRange
    {
        [System.Runtime.Serialization.DataMember()]
        public string ANI { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public string DNIS { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public System.DateTime EndTime { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public System.DateTime StartTime { get; set; }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContract(Name = "PesqScore", Namespace = "http://schemas.datacontract.org/2004/07/MuseDataService")]
    public partial class PesqScore
    {
        [System.Runtime.Serialization.DataMember()]
        public string FileName { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public float InsertionGain { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public float MOS { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public System.DateTime TimeStamp { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public interface IMuseDataServiceChannel : IMuseDataService, System.ServiceModel.IClientChannel
    {
    }

    /// <summary>
    /// Client of the OLS data service; the endpoint "WelsaroOLS.IMuseDataService" comes from the
    /// application's configuration.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public partial class MuseDataServiceClient : System.ServiceModel.ClientBase<IMuseDataService>, IMuseDataService
    {
        public MuseDataServiceClient()
        {
        }

        public MuseDataServiceClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        public MuseDataServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        public string[] GetUsers()
        {
            return base.Channel.GetUsers();
        }

        public System.IAsyncResult BeginGetUsers(System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetUsers(callback, asyncState);
        }

        public string[] EndGetUsers(System.IAsyncResult result)
        {
            return base.Channel.EndGetUsers(result);
        }

        public int[] GetUplinkScoreCount(ScoreRange[] scoreRanges, string audioServer)
        {
            return base.Channel.GetUplinkScoreCount(scoreRanges, audioServer);
        }

        public System.IAsyncResult BeginGetUplinkScoreCount(ScoreRange[] scoreRanges, string audioServer, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetUplinkScoreCount(scoreRanges, audioServer, callback, asyncState);
        }

        public int[] EndGetUplinkScoreCount(System.IAsyncResult result)
        {
            return base.Channel.EndGetUplinkScoreCount(result);
        }

        public int GetUplinkScoreCountForUser(string userName, System.DateTime startTime, System.DateTime endTime)
        {
            return base.Channel.GetUplinkScoreCountForUser(userName, startTime, endTime);
        }

        public System.IAsyncResult BeginGetUplinkScoreCountForUser(string userName, System.DateTime startTime, System.DateTime endTime, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetUplinkScoreCountForUser(userName, startTime, endTime, callback, asyncState);
        }

        public int EndGetUplinkScoreCountForUser(System.IAsyncResult result)
        {
            return base.Channel.EndGetUplinkScoreCountForUser(result);
        }

        public PesqScore[][] GetUplinkScores(ScoreRange[] scoreRanges, string audioServer)
        {
            return base.Channel.GetUplinkScores(scoreRanges, audioServer);
        }

        public System.IAsyncResult BeginGetUplinkScores(ScoreRange[] scoreRanges, string audioServer, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetUplinkScores(scoreRanges, audioServer, callback, asyncState);
        }

        public PesqScore[][] EndGetUplinkScores(System.IAsyncResult result)
        {
            return base.Channel.EndGetUplinkScores(result);
        }
    }
}
