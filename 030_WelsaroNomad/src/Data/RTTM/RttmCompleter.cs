using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using log4net;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.TaskExtensions;
using Welsaro.Nomad.Data.LoggingSessions.Completion;
using Welsaro.Nomad.Data.LoggingSessions.Extensions;

namespace Welsaro.Nomad.Data.RTTM
{
    /// <summary>
    /// Completes a channel with its device's RF data: fetches the RTTM reports of the device
    /// (ChannelMetaData.DeviceCode) from the Datum services for the channel's calls and gives each
    /// call the reports taken during it. Calls are the call results (call performance tasks) or
    /// the MOS scores (voice quality tasks); those without any report are counted in Message.
    /// </summary>
    public class RttmCompleter
    {
        public enum RttmCompletionMode
        {
            /// <summary>
            /// The reports are requested from the Datum services (RttmDataRequestEntity.DatumBaseAddress).
            /// </summary>
            Online
        }

        private static readonly ILog LogTo = LogManager.GetLogger(typeof(RttmCompleter));
        private readonly string _serviceAddress;
        private readonly RttmCompletionMode _mode;

        public RttmCompleter(string serviceAddress, RttmCompletionMode mode)
        {
            _serviceAddress = serviceAddress;
            _mode = mode;
        }

        /// <summary>
        /// State Success when every call has RF data, Incomplete with "No RTTM data found for N
        /// cycles" (or "scores") when some have none, Error with the failure's text when the
        /// request fails.
        /// </summary>
        public RttmCompletion Complete(TaskChannelLogger channel, string channelDirectory, string appVersion)
        {
            var completion = new RttmCompletion { State = DataCompleterStatus.InProgress };
            try
            {
                var messages = channel.Messages.ToList();
                var isVoiceQuality = channel.TaskDescriptor.TaskType.IsVoiceQuality();
                var calls = isVoiceQuality ? GetScoredCycles(messages) : GetCalls(messages);
                completion.CallMessages.AddRange(calls.Select(call => call.Item3));

                if (calls.Any())
                {
                    var request = new RttmDataRequestEntity(HttpMethod.Get, _serviceAddress, channel.ChannelMetaData.DeviceCode,
                        calls.Min(call => call.Item1), calls.Max(call => call.Item2));
                    var response = new RttmClient<RttmMessage>().Send(request);
                    var reports = response.ProcessedResponse.ToList().Wait();
                    foreach (var call in calls)
                    {
                        call.Item3.RttmMessages.AddRange(reports.Where(report => report.TimeStampUTC >= call.Item1 && report.TimeStampUTC <= call.Item2));
                    }
                }

                var missing = calls.Count(call => !call.Item3.RttmMessages.Any());
                completion.State = missing == 0 ? DataCompleterStatus.Success : DataCompleterStatus.Incomplete;
                completion.Message = missing == 0 ? string.Empty
                    : string.Format("No RTTM data found for {0} {1}", missing, isVoiceQuality ? (missing == 1 ? "score" : "scores") : (missing == 1 ? "cycle" : "cycles"));
            }
            catch (Exception ex)
            {
                LogTo.Error(string.Format("RTTM completion of {0} failed", channelDirectory), ex);
                completion.State = DataCompleterStatus.Error;
                completion.Message = (ex.InnerException ?? ex).Message;
            }

            return completion;
        }

        /// <summary>
        /// Each call result with the messages from its start to its end.
        /// </summary>
        private static List<Tuple<DateTime, DateTime, RttmCallMessages>> GetCalls(List<IMessage> messages)
        {
            var calls = new List<Tuple<DateTime, DateTime, RttmCallMessages>>();
            foreach (var bounds in messages.GetCpCallBounds())
            {
                var start = bounds.Item1.Header.DateTime;
                var end = bounds.Item2.Header.DateTime;
                var call = new RttmCallMessages { CallResultMessage = bounds.Item2 };
                call.NomadMessages.AddRange(messages.Where(message => message.Header.DateTime >= start && message.Header.DateTime <= end));
                calls.Add(Tuple.Create(start, end, call));
            }
            return calls;
        }

        /// <summary>
        /// Each MOS score with the messages of its cycle, from the recording to the score.
        /// </summary>
        private static List<Tuple<DateTime, DateTime, RttmCallMessages>> GetScoredCycles(List<IMessage> messages)
        {
            var cycles = new List<Tuple<DateTime, DateTime, RttmCallMessages>>();
            foreach (var score in messages.GetVqMosScores())
            {
                var call = new RttmCallMessages { CallResultMessage = score };
                call.NomadMessages.AddRange(messages.Where(message => message.Header.TaskID == score.Header.TaskID));
                var start = score.TimeStampUTC < score.Header.DateTime ? score.TimeStampUTC : score.Header.DateTime;
                cycles.Add(Tuple.Create(start, score.Header.DateTime, call));
            }
            return cycles;
        }
    }
}
