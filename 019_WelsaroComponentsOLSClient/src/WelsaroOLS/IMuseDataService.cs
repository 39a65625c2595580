namespace Welsaro.Components.OLSClient.WelsaroOLS
{
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContract(ConfigurationName = "WelsaroOLS.IMuseDataService")]
    public interface IMuseDataService
    {
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IMuseDataService/GetUsers", ReplyAction = "http://tempuri.org/IMuseDataService/GetUsersResponse")]
        string[] GetUsers();

        [System.ServiceModel.OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IMuseDataService/GetUsers", ReplyAction = "http://tempuri.org/IMuseDataService/GetUsersResponse")]
        System.IAsyncResult BeginGetUsers(System.AsyncCallback callback, object asyncState);

        string[] EndGetUsers(System.IAsyncResult result);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IMuseDataService/GetUplinkScoreCount", ReplyAction = "http://tempuri.org/IMuseDataService/GetUplinkScoreCountResponse")]
        int[] GetUplinkScoreCount(ScoreRange[] scoreRanges, string audioServer);

        [System.ServiceModel.OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IMuseDataService/GetUplinkScoreCount", ReplyAction = "http://tempuri.org/IMuseDataService/GetUplinkScoreCountResponse")]
        System.IAsyncResult BeginGetUplinkScoreCount(ScoreRange[] scoreRanges, string audioServer, System.AsyncCallback callback, object asyncState);

        int[] EndGetUplinkScoreCount(System.IAsyncResult result);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IMuseDataService/GetUplinkScoreCountForUser", ReplyAction = "http://tempuri.org/IMuseDataService/GetUplinkScoreCountForUserResponse")]
        int GetUplinkScoreCountForUser(string userName, System.DateTime startTime, System.DateTime endTime);

        [System.ServiceModel.OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IMuseDataService/GetUplinkScoreCountForUser", ReplyAction = "http://tempuri.org/IMuseDataService/GetUplinkScoreCountForUserResponse")]
        System.IAsyncResult BeginGetUplinkScoreCountForUser(string userName, System.DateTime startTime, System.DateTime endTime, System.AsyncCallback callback, object asyncState);

        int EndGetUplinkScoreCountForUser(System.IAsyncResult result);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/IMuseDataService/GetUplinkScores", ReplyAction = "http://tempuri.org/IMuseDataService/GetUplinkScoresResponse")]
        PesqScore[][] GetUplinkScores(ScoreRange[] scoreRanges, string audioServer);

        [System.ServiceModel.OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IMuseDataService/GetUplinkScores", ReplyAction = "http://tempuri.org/IMuseDataService/GetUplinkScoresResponse")]
        System.IAsyncResult BeginGetUplinkScores(ScoreRange[] scoreRanges, string audioServer, System.AsyncCallback callback, object asyncState);

        PesqScore[][] EndGetUplinkScores(System.IAsyncResult result);
    }
}
