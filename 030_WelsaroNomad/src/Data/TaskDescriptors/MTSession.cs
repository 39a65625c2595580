/*
 * Bridges the Nomad data layer and a call proxy web service that drives outbound test call
 * campaigns. StartSession turns a session descriptor into service campaigns, posts them and, when
 * an optional start-offset file is present, blocks until shortly before the shared campaign start
 * time; StopSession ends the session by GUID. GetMTMessages and GetCallChannels later read back
 * the recorded call attempts for one campaign channel. The first converts each attempt into dial,
 * connect and result messages; the second summarises them into MTChannelInfo statistics via
 * CalculateStats. IsSystemTimeSyncedWithServerTime gathers local, proxy and call-server clock
 * readings into one response.
 */
using log4net;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Nomad.Data.CallProxy;
using Welsaro.Nomad.Data.CallProxyService;
using Miroria.Components.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Welsaro.Nomad.Data.TaskDescriptors
{
    public static class MTSession
    {
        /// <summary>
        /// Shared by every caller of GetMTMessages, so only one thread at a time runs its pair of
        /// service queries and message build.
        /// </summary>
        private static object MTMessageLock = new object();
        public static readonly ILog LogTo = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Brackets the remote GetServerTimes call with two local UTC readings, so the response
        /// carries the round-trip time next to the proxy and call-server clocks before
        /// CalculateTimeDifferences runs on them.
        /// </summary>
        public static ServerTimeSyncResponse IsSystemTimeSyncedWithServerTime(string callServerAlias)
        {
            ServerTimeSyncResponse response = new ServerTimeSyncResponse(callServerAlias);
            CallProxyServiceClient client = new CallProxyServiceClient();
            response.RequestTimeUTC = SharedCompnentInfo.Instance.NomadDateTimeUtc;
            ServerTimes serverTimes = client.GetServerTimes(response.CallServerAlias);
            response.CallProxyTimeUTC = serverTimes.CallProxyTime;
            response.CallServerTimeUTC = serverTimes.CallServerTime;
            response.ResponseTimeUTC = SharedCompnentInfo.Instance.NomadDateTimeUtc;
            // Round-trip duration of the service call, measured on the Nomad clock.
            response.RequestTimeSpan = response.ResponseTimeUTC.Subtract(response.RequestTimeUTC);
            response.CalculateTimeDifferences();
            return response;

        }
        /// <summary>
        /// Builds one service campaign per descriptor entry, all sharing a single start time, posts
        /// them as one session and returns the termination number of the call server matched by the
        /// first campaign's alias.
        /// </summary>
        public static string StartSession(Welsaro.Nomad.Data.CallProxy.CallSessionDescriptor sessionDescriptor)
        {
            LogTo.Debug("Start of MTSession");
            string termNo = string.Empty;
            CallProxyServiceClient client = new CallProxyServiceClient();
            Welsaro.Nomad.Data.CallProxyService.OutboundCallServer[] callProxyServers = client.GetCallServers();
            CallCampaign[] campaigns = new CallCampaign[sessionDescriptor.CampaignList.Count];
            int index = 0;

            #region MT START HACK
            //Nomad can read a txt file to figure out how to start a test with the MT
            //If CampaignStartTime is x and NomadStartTime is y, the nomad will send a start call campaign to MT x seconds
            //prior to the MT campaign time, then wait for an additional y seconds before expecting the test to actually start.
            string FilePath = "MTStartHack.txt";
            // Without the file both offsets stay 0, so campaigns start at the current Nomad time
            // and the wait after posting is skipped.
            bool HackEnabled = File.Exists(FilePath);
            int MtCampaignTime = 0;
            int NomadCallStartProlongTime = 0;
            if (HackEnabled)
            {
                try
                {
                    // Expects "x,y" in whole seconds, for example "30,10"; Convert.ToInt16
                    // tolerates surrounding whitespace, but a missing comma, a non-number or a
                    // value beyond the Int16 range throws and lands in the catch.
                    string[] lines = File.ReadAllText(FilePath).Split(',');
                    MtCampaignTime = Convert.ToInt16(lines[0]);
                    NomadCallStartProlongTime = Convert.ToInt16(lines[1]);
                    SharedCompnentInfo.Instance.MTStartHack.CampaignStartTime = MtCampaignTime;
                    SharedCompnentInfo.Instance.MTStartHack.NomadStartTime = NomadCallStartProlongTime;
                    SharedCompnentInfo.Instance.MTStartHack.InfiniteFirstCallWaitTime = false;
                }
                catch(Exception ex)
                {
                    SharedCompnentInfo.Instance.MTStartHack.CampaignStartTime = 0;
                    SharedCompnentInfo.Instance.MTStartHack.NomadStartTime = 0;
                    SharedCompnentInfo.Instance.MTStartHack.InfiniteFirstCallWaitTime = false;
                    LogTo.Debug($"MT Hack is not in a proper format.", ex);
                }
            }
            //Offset the start time by the hack time
            DateTime campaignStartTime = SharedCompnentInfo.Instance.NomadDateTimeUtc;
            // With "30,10" and a Nomad time of 12:00:00, every campaign is scheduled to start at
            // 12:00:30.
            campaignStartTime = campaignStartTime.AddSeconds(MtCampaignTime);
            #endregion

            foreach (Welsaro.Nomad.Data.CallProxy.CallCampaignDescriptor campaignDescriptor in sessionDescriptor.CampaignList)
            {
                LogTo.Debug("Get the CampaignList");
                CallCampaign newCampaign = new Welsaro.Nomad.Data.CallProxyService.CallCampaign();

                newCampaign.AccessTimeout = campaignDescriptor.AccessTimeoutSeconds;
                newCampaign.Attempts = campaignDescriptor.Attempts;
                newCampaign.CallServerAlias = campaignDescriptor.CallServerAlias;
                newCampaign.Duration = campaignDescriptor.DurationSeconds;
                newCampaign.ID = campaignDescriptor.CampaignGuid;
                newCampaign.WaitTime = campaignDescriptor.WaitTimeSeconds;
                newCampaign.StartTime = campaignStartTime;
                newCampaign.Name = campaignDescriptor.Name;
                newCampaign.ClientID = sessionDescriptor.ClientID;
                // Fixed initiation maps to Synchronous and every other mode to Asynchronous;
                // GetMTMessages applies the reverse mapping.
                newCampaign.Mode = (campaignDescriptor.CallInitiationMode == CallInitMode.Fixed ? CampaignMode.Synchronous : CampaignMode.Asynchronous);
                // INIT CHANNELS
                newCampaign.Channels = new CallChannel[campaignDescriptor.ChannelList.Count];
                for (int i = 0; i < campaignDescriptor.ChannelList.Count; i++)
                {
                    var cd = campaignDescriptor.ChannelList[i];
                    var cc = new CallChannel();
                    cc.ChannelNo = cd.ChannelNumber;
                    cc.DNIS = cd.NumberToDial;
                    // US call servers need the country code prefixed to 10-digit numbers
                    if (cc.DNIS.Length == 10 && (newCampaign.CallServerAlias == "US2" || newCampaign.CallServerAlias == "US3"))
                    {
                        // A 10-digit number becomes 11 digits with a leading 1; numbers of any
                        // other length, or on other aliases, are sent unchanged.
                        cc.DNIS = cc.DNIS.Insert(0, "1");
                    }
                    newCampaign.Channels[i] = cc;
                }

                foreach (var server in callProxyServers)
                {
                    // Once termNo is non-empty it is kept, so later campaigns on other servers
                    // never replace the number found first.
                    if (server.Alias == newCampaign.CallServerAlias && termNo == string.Empty)
                    {
                        termNo = server.CampaignTerminationNo;
                        break;
                    }
                }
                campaigns[index] = newCampaign;
                index++;
                // Overwritten on every pass, so after the loop the shared value holds the ID of
                // the last campaign in the list.
                SharedCompnentInfo.Instance.MTCallCampaignId = newCampaign.ID;
            }

            //After going through the campaign list, we now have an approximate Nomad based campaigns start time
            //As long as the MT time is accurate, we should be able to calculate out a countdown for the nomad to wait XXXX seconds before expecting to see calls.
            //This should line up the APP, and nomad starting the calls, and actually getting data start time together.

            LogTo.Debug($"campaignstartime:{campaignStartTime}");
            _ = SharedCompnentInfo.Instance.NomadDateTimeUtc;
            LogTo.Debug("Call the webservice (client.AddSession) to post the campaign");
            client.AddSession(sessionDescriptor.SessionGuid, campaigns);
            LogTo.Debug("After webservice call(client.AddSession)");
            //After the webservice call has returned, then see when the hack time lines up, then sleep from current time to the campaign start
            DateTime dtNow = SharedCompnentInfo.Instance.NomadDateTimeUtc;
            // Time still left until the scheduled start after the service call returned; if the
            // call took longer than the offset this is negative and no wait happens.
            TimeSpan timeSpaninEquation = campaignStartTime - dtNow;
            if(HackEnabled && timeSpaninEquation > TimeSpan.Zero)
            {
                TimeSpan prolongTime = TimeSpan.FromSeconds(NomadCallStartProlongTime);

                if (timeSpaninEquation - prolongTime > TimeSpan.Zero)
                {      
                    LogTo.DebugFormat("Wait for {0}sec for the test to begin",NomadCallStartProlongTime);
                    // Continuing the "30,10" example, if posting finished at 12:00:02 the gap is
                    // 28 s and the thread blocks for 28 - 10 = 18 s, leaving the last 10 s before
                    // the campaign start for the caller.
                    Thread.Sleep(timeSpaninEquation - prolongTime);
                }
            }

            return termNo;
        }
        /// <summary>
        /// Any exception from creating the client or terminating the session is swallowed and
        /// reported only as false.
        /// </summary>
        public static bool StopSession(Guid sessionGuid)
        {
            try
            {
                CallProxyServiceClient client = new CallProxyServiceClient();
                client.TerminateSession(sessionGuid);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Queries the service for all channels and the campaign settings, then flattens every
        /// attempt on the channel whose number equals channelIndex into messages, in the order the
        /// service returns the attempts.
        /// </summary>
        public static List<IMessage> GetMTMessages(Guid campaignGuid, int channelIndex)
        {
            lock (MTMessageLock)
            {
                List<IMessage> messageList = new List<IMessage>();
                CallProxyServiceClient client = new CallProxyServiceClient();
                CallChannel[] mtChannels = client.GetCallsByCampaign(campaignGuid);
                CallCampaign mtCampaign = client.GetCampaign(campaignGuid);
                foreach (var mtChannel in mtChannels)
                {
                    if (mtChannel.ChannelNo == channelIndex)
                    {
                        var nomadCallTaskDescriptor = TaskDescriptorFactory.CreateTaskDescriptor(TaskType.CPMTVQ) as CallPerformanceTaskDescriptor;
                        nomadCallTaskDescriptor.AccessTimeoutSeconds = mtCampaign.AccessTimeout;
                        nomadCallTaskDescriptor.Attempts = mtCampaign.Attempts;
                        nomadCallTaskDescriptor.DurationSeconds = mtCampaign.Duration;
                        nomadCallTaskDescriptor.CallInitMode = (mtCampaign.Mode == CampaignMode.Asynchronous ? CallInitMode.Variable : CallInitMode.Fixed);
                        nomadCallTaskDescriptor.WaitDurationSeconds = mtCampaign.WaitTime;
                        // Each attempt yields a dial request and a call result, plus a
                        // connection-confirmed message between them when a connect time was
                        // recorded, so two or three messages per attempt.
                        foreach (var call in mtChannel.CallAttempts)
                        {
                            var dialRequest = GetDialRequest(call);
                            if (dialRequest != null)
                            {
                                // The attempt number replaces the zero TaskID set by
                                // GetMessageHeader, tying the messages of one attempt together.
                                dialRequest.Header.TaskID = (uint)(call.Attempt);
                                messageList.Add(dialRequest);
                            }
                            var connectConfirmed = GetConnectionConfirmed(call);
                            if (connectConfirmed != null)
                            {
                                connectConfirmed.Header.TaskID = (uint)(call.Attempt);
                                messageList.Add(connectConfirmed);
                            }
                            var callResult = GetCallResult(call, mtCampaign);
                            if (callResult != null)
                            {
                                callResult.Header.TaskID = (uint)(call.Attempt);
                                messageList.Add(callResult);
                            }
                        }
                    }
                }
                return messageList;
            }
        }
        /// <summary>
        /// Returns null when the file is absent; otherwise splits the whole text on the "%CHANNEL"
        /// marker, dropping empty pieces, so "%CHANNEL1 a%CHANNEL2 b" yields "1 a" and "2 b".
        /// </summary>
        private static string[] SplitUnifiedLogFile(string unifiedLogFilePath)
        {
            if (!File.Exists(unifiedLogFilePath))
            {
                return null;
            }

            string fileContent = string.Empty;
            using (StreamReader reader = new StreamReader(unifiedLogFilePath))
            {
                fileContent = reader.ReadToEnd();
                reader.Close();
            }

            return fileContent.Split(new string[] { "%CHANNEL" }, StringSplitOptions.RemoveEmptyEntries);
        }
        /// <summary>
        /// Every message built here carries zeroed coordinates flagged invalid and a TaskID of 0
        /// that callers overwrite.
        /// </summary>
        private static MessageHeader GetMessageHeader(int channelIndex, DateTime eventTime)
        {
            MessageHeader header = new MessageHeader();
            header.ChannelIndex = (uint)channelIndex;
            header.DateTime = eventTime;
            header.GPSLat = 0;
            header.GPSLon = 0;
            header.IsGPSValid = false;
            header.TaskID = 0;
            return header;

        }
        /// <summary>
        /// Always returns a message stamped with the attempt time, unlike GetConnectionConfirmed,
        /// which can return null.
        /// </summary>
        private static CallControlEventMessage GetDialRequest(CallAttempt call)
        {
            return new CallControlEventMessage(GetMessageHeader(call.ChannelNo, call.AttemptTime), CallControlEventType.DIAL_REQUEST);
        }
        private static CallControlEventMessage GetConnectionConfirmed(CallAttempt call)
        {
            if (!call.ConnectTime.HasValue)
            {
                return null;
            }

            return new CallControlEventMessage(GetMessageHeader(call.ChannelNo, call.ConnectTime.Value), CallControlEventType.CONNECTION_CONFIRMED);
        }
        /// <summary>
        /// Setup time is connect minus attempt and duration is end minus connect; each falls back
        /// to zero when a needed timestamp is missing, so unconnected attempts report 0 for both.
        /// </summary>
        private static ServerCallResultMessage GetCallResult(CallAttempt call, CallCampaign campaign)
        {
            TimeSpan callSetupTime = call.ConnectTime.HasValue ? call.ConnectTime.Value - call.AttemptTime : new TimeSpan(0);
            TimeSpan callDuration = call.ConnectTime.HasValue && call.EndTime.HasValue ? call.EndTime.Value - call.ConnectTime.Value : new TimeSpan(0);

            // Timestamp falls back through actual end, scheduled end and scheduled start to the
            // attempt time.
            DateTime callResultTime = call.EndTime ?? call.ScheduledEndTime ?? call.ScheduledStartTime ?? call.AttemptTime;
            if (call.Result == CampaignCallResult.AccessTimeout)
            {
                // An access timeout is stamped when the timeout expired rather than at any
                // recorded end, for example attempt at 12:00:00 with a 30 s timeout gives
                // 12:00:30.
                callResultTime = call.AttemptTime.AddSeconds(campaign.AccessTimeout);
            }
            return new ServerCallResultMessage(GetMessageHeader(call.ChannelNo, callResultTime), (uint)call.Attempt, (uint)campaign.AccessTimeout, (float)callSetupTime.TotalSeconds, (uint)campaign.Duration, (float)callDuration.TotalSeconds, GetCallResult(call.Result));
        }
        private static CallResult GetCallResult(CampaignCallResult mtResult)
        {
            switch (mtResult)
            {
                case CampaignCallResult.AccessTimeout:
                    return CallResult.ACCESS_TIMEOUT;
                case CampaignCallResult.Busy:
                    return CallResult.BUSY;
                case CampaignCallResult.Drop:
                    return CallResult.DROP;
                case CampaignCallResult.FastBusy:
                    return CallResult.FAST_BUSY;
                case CampaignCallResult.NoCapacity:
                    return CallResult.NO_CAPACITY;
                case CampaignCallResult.OtherIncomplete:
                    return CallResult.OTHER_INCOMPLETE;
                case CampaignCallResult.Success:
                    return CallResult.SUCCESS;
                case CampaignCallResult.Terminated:
                    return CallResult.TERMINATED;
                // Undefined and any value not listed here are both reported as OTHER_INCOMPLETE.
                case CampaignCallResult.Undefined:
                    return CallResult.OTHER_INCOMPLETE;
                case CampaignCallResult.Voicemail:
                    return CallResult.VOICEMAIL;
                default:
                    return CallResult.OTHER_INCOMPLETE;
            }
        }
        /// <summary>
        /// Picks the first channel with the given number, labels it one-based (index 0 becomes
        /// "Channel 1") and computes its statistics. CalculateStats replaces the campaign duration
        /// set here with the summed connected-call time. If no channel matches, reading from the
        /// null result throws and lands in the same catch as service errors, so callers get null in
        /// both cases.
        /// </summary>
        public static MTChannelInfo GetCallChannels(Guid campaignGuid, int channelIndex)
        {
            try
            {
                CallProxyServiceClient client = new CallProxyServiceClient();

                var calls = client.GetCallsByCampaign(campaignGuid).ToList();
                var callCampaign = client.GetCampaign(campaignGuid);

                var call = calls.FirstOrDefault(x => x.ChannelNo == channelIndex);
                var channel = new MTChannelInfo()
                {
                    DisplayName = $"Channel {call.ChannelNo + 1}",
                    ChannelIndex = call.ChannelNo,
                    DisplayChannel = call.ChannelNo + 1,
                    Calls = call.CallAttempts,
                    TotalCallDurationSeconds = callCampaign.Duration
                };
                channel.CalculateStats();
                return channel;
            }
            catch (Exception ex)
            {
                LogTo.Error("Error getting the Call information", ex);
                return null;
            }
        }
    }

    /// <summary>
    /// Per-channel summary built from one channel's call attempts; the metric properties are only
    /// meaningful after CalculateStats has run on the current Calls.
    /// </summary>
    public class MTChannelInfo
    {
        public string DisplayName { get; set; }
        public int ChannelIndex { get; set; }
        public int DisplayChannel { get; set; }
        public IEnumerable<CallAttempt> Calls { get; set; }
        public double TotalCallDurationSeconds { get; set; }
        public string DNIS { get; set; }
        public int CallAttempts { get; set; }
        public double MeanSetupTime { get; set; }
        public float SuccessfulInitiationPercent { get; set; }
        public float FailedInitiationPercent { get; set; }
        public float SuccessfulRetentionPercent { get; set; }
        public float FailedRetentionPercent { get; set; }
        public float AccessTimeoutPercent { get; set; }
        public float VoicemailPercent { get; set; }
        public int VoicemailCount { get; set; }
        public float BusyPercent { get; set; }
        public int BusyCount { get; set; }
        public float FastBusyPercent { get; set; }
        public int FastBusyCount { get; set; }
        public int SuccessfulInitiationCount { get; set; }
        public int DroppedCallCount { get; set; }
        public float DropPercent { get; set; }        
        public double AverageAccessTimeSeconds { get; set; }
        public List<ResultStatsViewModel> Results { get; private set; }

        public MTChannelInfo()
        {
        }
        /// <summary>
        /// Only Success, AccessTimeout, Busy, Voicemail, Terminated, Drop and FastBusy count as
        /// attempts; NoCapacity, OtherIncomplete and Undefined are left out of every percentage
        /// below. With no Calls or no counted attempts it returns right after zeroing.
        /// </summary>
        public void CalculateStats()
        {
            SetAllFieldsToZero();

            if (Calls == null)
            {
                return;
            }
            var validCalls = Calls.Where(c => c.Result == CampaignCallResult.Success || c.Result == CampaignCallResult.AccessTimeout || c.Result == CampaignCallResult.Busy
            || c.Result == CampaignCallResult.Voicemail || c.Result == CampaignCallResult.Terminated || c.Result == CampaignCallResult.Drop || c.Result == CampaignCallResult.FastBusy);

            if (validCalls.Count() <= 0)
            {
                return;
            }
            this.CallAttempts = validCalls.Count();

            // Initiated calls are Success, Drop and Terminated; busyCalls holds the remaining
            // counted results, which are AccessTimeout, Busy, Voicemail and FastBusy, so the two
            // sets split the attempts exactly.
            var initCalls = validCalls.Where(c => c.Result == CampaignCallResult.Success || c.Result == CampaignCallResult.Drop || c.Result == CampaignCallResult.Terminated);
            var busyCalls = validCalls.Where(c => c.Result != CampaignCallResult.Success && c.Result != CampaignCallResult.Drop && c.Result != CampaignCallResult.Terminated);
            if (initCalls.Count() > 0)
            {
                // Example with 10 attempts, 6 Success, 2 Drop, 1 Busy and 1 AccessTimeout: 8
                // initiated gives 80 %, retention 6/8 = 75 %, failed retention 25 %.
                this.SuccessfulInitiationPercent = (float)initCalls.Count() / (float)this.CallAttempts * 100;
                this.SuccessfulInitiationCount = initCalls.Count();
                this.DroppedCallCount = initCalls.Count(c => c.Result == CampaignCallResult.Drop);

                this.SuccessfulRetentionPercent = ((float)initCalls.Count(c => c.Result != CampaignCallResult.Drop) / (float)initCalls.Count()) * 100;
                this.FailedRetentionPercent = ((float)initCalls.Count(c => c.Result == CampaignCallResult.Drop) / (float)initCalls.Count()) * 100;
            }

            this.FastBusyCount = busyCalls.Count(c => c.Result == CampaignCallResult.FastBusy);
            this.VoicemailCount = busyCalls.Count(c => c.Result == CampaignCallResult.Voicemail);
            this.BusyCount = busyCalls.Count(c => c.Result == CampaignCallResult.Busy);

            // In the same example the 2 non-initiated attempts give 20 % failed initiation, and
            // Busy and AccessTimeout each give 10 % of all counted attempts.
            this.FailedInitiationPercent = (float)busyCalls.Count() / (float)this.CallAttempts * 100;
            this.AccessTimeoutPercent = (float)busyCalls.Count(c => c.Result == CampaignCallResult.AccessTimeout) / (float)validCalls.Count() * 100;
            this.VoicemailPercent = (float)this.VoicemailCount / (float)validCalls.Count() * 100;
            this.BusyPercent = (float)this.BusyCount / (float)validCalls.Count() * 100;
            this.FastBusyPercent = (float)this.FastBusyCount / (float)validCalls.Count() * 100;

            double totalDuration = 0;
            double totalSetupDuration = 0;
            int connectedCalls = 0;
            // Iterates all Calls, not just counted ones, and uses only calls with both connect and
            // end times; DNIS is taken from the first such call.
            foreach (var call in this.Calls)
            {
                if (call.ConnectTime.HasValue)
                {
                    if (call.EndTime.HasValue)
                    {
                        if (string.IsNullOrEmpty(this.DNIS))
                        {
                            this.DNIS = call.DNIS;
                        }

                        totalDuration += (call.EndTime.Value - call.ConnectTime.Value).TotalSeconds;
                        totalSetupDuration += (call.ConnectTime.Value - call.AttemptTime).TotalSeconds;
                        connectedCalls++;
                    }
                }
            }
            // Connected calls with 2 s and 4 s setup give a mean of 3 s; with no connected calls
            // the mean is 0 instead of a division by zero.
            this.MeanSetupTime = connectedCalls > 0 ? totalSetupDuration / connectedCalls : 0;
            this.TotalCallDurationSeconds = Math.Round(totalDuration, 2);
            // Access time is reported as the same value as the mean setup time.
            this.AverageAccessTimeSeconds = this.MeanSetupTime;

            // One row per distinct result over all Calls, including those excluded above, ordered
            // by enum value; percent is of the full call count and rounded to a whole number with
            // .NET's default to-even rounding, so 3 of 7 gives 43 and 1 of 8 gives 12.
            foreach (var group in Calls.OrderBy(c => c.Result).GroupBy(c => c.Result))
            {
                ResultStatsViewModel rsvm = new ResultStatsViewModel();
                rsvm.ResultName = group.Key.ToString();
                rsvm.Count = group.Count();
                rsvm.Percent = (float)Math.Round((float)group.Count() / (float)Calls.Count() * 100, 0);
                
                if (Results == null)
                {
                    Results = new List<ResultStatsViewModel>();
                }
                Results.Add(rsvm);
            }
        }
        /// <summary>
        /// Clears the percentages, attempt counts and totals named below before CalculateStats
        /// recomputes them.
        /// </summary>
        private void SetAllFieldsToZero()
        {
            this.AccessTimeoutPercent = 0;
            this.BusyPercent = 0;
            this.CallAttempts = 0;
            this.DroppedCallCount = 0;
            this.DropPercent = 0;
            this.FailedInitiationPercent = 0;
            this.FailedRetentionPercent = 0;
            this.FastBusyPercent = 0;
            this.MeanSetupTime = 0;
            this.SuccessfulInitiationCount = 0;
            this.SuccessfulInitiationPercent = 0;
            this.SuccessfulRetentionPercent = 0;
            this.TotalCallDurationSeconds = 0;
            this.VoicemailPercent = 0;
        }
    }
    /// <summary>
    /// One row of the per-result breakdown that CalculateStats fills: result name, count and
    /// whole-number percentage of all calls.
    /// </summary>
    public class ResultStatsViewModel
    {
        public string ResultName { get; set; }
        public float Percent { get; set; }
        public int Count { get; set; }
    }

}
