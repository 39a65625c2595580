using System;
using System.Collections.Generic;

using log4net;

using Welsaro.Components.Messages;
using Welsaro.Components.OLSClient.WelsaroOLS;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;

using Miroria.Components.Shared;

namespace Welsaro.Components.OLSClient
{
    /// <summary>
    /// Queues audio results for one channel and asks for uplink scores over the span they cover.
    /// Matched scores are raised through GotUplinkScores from a thread-pool thread.
    /// </summary>
    public class ScoreCollector
    {
        private ILog LogTo = LogManager.GetLogger(string.Format("{0} ", nameof(ScoreCollector)));
        /// <summary>
        /// The lock is static, so requests from every ScoreCollector instance run one at a time,
        /// not just this instance's.
        /// </summary>
        private static object ClientLock = new object();
        private string _audioServerAlias;
        private List<MOSSummaryResultBaseMessage> _messagesToGet;
        private string _numberDialingFrom;
        private string _numberToDial;

        public event EventHandler<GenericEventArgs<List<P862SummaryResultMessage>>> GotUplinkScores;

        /// <summary>
        /// Constructor that sets the dialing numbers and server device alias to be used for requests.
        /// </summary>
        public ScoreCollector(ITaskChannel channel, string audioServerAlias) : this(channel.MetaData, audioServerAlias) { }

        /// <summary>
        /// Constructor that sets the dialing numbers and server device alias to be used for requests.
        /// </summary>
        public ScoreCollector(ChannelMetaData metaData, string audioServerAlias)
        {
            // A null calling number becomes an empty string, so the request ANI is never null.
            // NumberToDial is passed on as given.
            _numberDialingFrom = metaData.NumberDialingFrom ?? string.Empty;
            _numberToDial = metaData.NumberToDial;
            _messagesToGet = new List<MOSSummaryResultBaseMessage>();
            _audioServerAlias = audioServerAlias;
        }


        /// <summary>
        ///     Add a PESQ or PSOM Message to the list of messages
        /// </summary>
        /// <param name="message"></param>
        public void AddMessageToGet(MOSSummaryResultBaseMessage message)
        {
            // After adding, any message stamped more than 5 minutes before NomadDateTimeUtc is
            // dropped, including the one just added. A message stamped 6 minutes ago never gets
            // queued. The queue is locked against a download running on a pool thread.
            lock (_messagesToGet)
            {
                _messagesToGet.Add(message);

                // clean up messages over 5 minutes old from the list
                var timeNow = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                var messageToRemove = new List<MOSSummaryResultBaseMessage>();
                foreach (var m in _messagesToGet)
                {
                    if (timeNow.Subtract(m.TimeStampUTC) > TimeSpan.FromMinutes(5))
                    {
                        messageToRemove.Add(m);
                    }
                }
                foreach (var m in messageToRemove)
                {
                    if (_messagesToGet.Contains(m))
                        _messagesToGet.Remove(m);
                }
            }
        }

        /// <summary>
        /// This overload adds without pruning old messages.
        /// </summary>
        public void AddMessagesToGet(IEnumerable<MOSSummaryResultBaseMessage> messages)
        {
            lock (_messagesToGet)
            {
                foreach (var message in messages)
                {
                    _messagesToGet.Add(message);
                }
            }
        }

        public void DownloadScores()
        {
            // Returns at once; results only arrive through the GotUplinkScores event.
            ThreadPools.QueueUserWorkItem(DownloadScoresThread);
        }

        private void DownloadScoresThread(object data)
        {

            List<P862SummaryResultMessage> newScores = new List<P862SummaryResultMessage>();
            PesqScore[][] resultList = null;
            // The client is this download's own, so another download on this collector can't
            // close it.
            MuseDataServiceClient client = null;

            // An empty queue still raises the event with an empty list, so subscribers always get
            // a callback.
            if (_messagesToGet == null || _messagesToGet.Count <= 0)
            {
                OnGotUplinkScores(newScores);
                return;
            }

            AudioMessageComparer comparer = new AudioMessageComparer();

            try
            {
                // lock the exeution until the client call has completed, and the queue from the
                // sort until the matched messages are removed
                lock (ClientLock)
                lock (_messagesToGet)
                {
                    // Sorting makes index 0 the earliest and the last index the latest. Times
                    // 10:00:05, 10:00:20 and 10:01:00 give a range from 10:00:05 to 10:01:00.
                    _messagesToGet.Sort(comparer);

                    // create the client
                    client = new MuseDataServiceClient();
                    ScoreRange[] range = new ScoreRange[1] { new ScoreRange() };
                    range[0].ANI = _numberDialingFrom;
                    range[0].DNIS = _numberToDial;
                    range[0].StartTime = _messagesToGet[0].TimeStampUTC;
                    range[0].EndTime = _messagesToGet[_messagesToGet.Count - 1].TimeStampUTC;

                    // log the range used in the request
                    LogTo.InfoFormat("Requesting uplink scores from OLS: {0},{1},{2},{3}", range[0].ANI, range[0].DNIS, range[0].StartTime, range[0].EndTime);
                    LogTo.Info("Starting uplink scores request");

                    // call the client
                    resultList = client.GetUplinkScores(range, _audioServerAlias);

                    int numFound = 0;
                    // Only one range is sent, so only the first result array is read.
                    if(resultList == null || resultList.Length == 0 || resultList[0] == null)
                    {
                        LogTo.InfoFormat("Uplink scores request completed successfully with {0} scores returned", numFound);
                        OnGotUplinkScores(newScores);
                        return;
                    }
                
                    // get the results
                    numFound = resultList[0].Length;

                    // track the messages/scores
                    List<MOSSummaryResultBaseMessage> foundMessages = new List<MOSSummaryResultBaseMessage>();
                    foreach (var pesqScore in resultList[0])
                    {
                        foreach (var message in _messagesToGet)
                        {
                            // Matching needs exact timestamp equality. An unmatched message stays
                            // queued until it is matched or pruned.
                            if (pesqScore.TimeStamp == message.TimeStampUTC)
                            {
                                // create a P862SummaryResultMessage from the data returned
                                AudioClassification classification = AudioClassification.Normal;
                                // A MOS of -1 becomes UnableToProcess and 0 becomes NoScore. Any
                                // other value counts as Passed.
                                if (pesqScore.MOS == -1f)
                                {
                                    classification = AudioClassification.Error;
                                }
                                else if (pesqScore.MOS == 0f)
                                {
                                    classification = AudioClassification.NA;
                                }

                                var newResult = new P862SummaryResultMessage(message.Header, message.CycleNumber, pesqScore.TimeStamp, AudioTransferDirection.Uplink, pesqScore.MOS, pesqScore.InsertionGain, message.HardwareAudioLevel, pesqScore.FileName, classification, 0);

                                newScores.Add(newResult);

                                // track the messages for removal
                                foundMessages.Add(message);
                            }
                        }
                    }

                    OnGotUplinkScores(newScores);

                    // Matched messages are removed only after the event is raised. Unmatched ones
                    // stay queued for the next download.
                    foreach (var message in foundMessages)
                    {
                        if(_messagesToGet.Contains(message))
                            _messagesToGet.Remove(message);
                    }
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("DownloadScoresThread", ex);

                // On failure, subscribers still get whatever was matched before the error,
                // possibly nothing, and the queue is left unchanged.
                OnGotUplinkScores(newScores);
            }
            finally
            {
                // close the client
                try {
                    // Errors from Close are swallowed, including when the client was never
                    // created.
                    client.Close();
                }catch { }
            }
        }

        private void OnGotUplinkScores(List<P862SummaryResultMessage> newScores)
        {
            var handler = GotUplinkScores;
            if (handler != null)
            {
                LogTo.InfoFormat("Sending {0} uplink scores", newScores.Count);
                handler(this, new GenericEventArgs<List<P862SummaryResultMessage>>(newScores));
            }
            else
            {
                // With no subscriber, the scores are logged as an error and dropped.
                LogTo.Error("GotUplinkScores == null");
            }
        }
    }
}
