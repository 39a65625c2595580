/*
 * Fetches uplink voice-quality summary scores (P862 or P863) for one test channel and turns them
 * into result messages. Two flows exist. In the first, callers queue pending messages into
 * MessagesToGet with AddMessageToGet or AddMessagesToGet, then call DownloadScoresAsync, which
 * raises SummaryMessages, or DownloadScoresSync, which returns the results; matched messages leave
 * the queue. In the second, DownloadScores takes the caller's own list and leaves the queue alone.
 * In both flows GetScoreType picks the majority model, a config with a ±1 s time window is built,
 * and the scores are fetched through UplinkScoreCollectorHelper, or for P863 by posting JSON to
 * the server named in NomadServer.txt when that file exists. Each score is then paired with the
 * message stamped in the same whole second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;

using Miroria.Components.Shared;
using UplinkScoreService.Data;
using UplinkScoreService.Client;

using System.Net.Http;
using Newtonsoft.Json;
using System.IO;
using System.Diagnostics;

namespace Welsaro.Components.OLSClient
{
    /// <summary>
    /// A class for getting the score information back from the Uplink Score Service
    /// </summary>
    public class UplinkScoreTracker
    {
        #region Private Attributes
        /// <summary>
        /// Exceptions caught in the download paths are logged through this logger rather than
        /// rethrown, so callers get an empty or partial result.
        /// </summary>
        private log4net.ILog LogTo = log4net.LogManager.GetLogger(string.Format("UplinkScoreTracker "));
        /// <summary>
        /// Passed unchanged into every UplinkScoreCollectionConfig as AudioServerAlias; the Nomad
        /// server request does not use it.
        /// </summary>
        private string _audioServerAlias;
        /// <summary>
        /// Base URL of the alternative P863 server, with line breaks stripped. Only DownloadScores
        /// sets it, from NomadServer.txt, and only GetP863ScoresFromNomadServer reads it. It keeps
        /// its last value between calls.
        /// </summary>
        private string NomadServerUrl;
        /// <summary>
        /// One client per tracker, used only for the POST to the server in NomadServerUrl.
        /// </summary>
        private HttpClient client = new HttpClient();
        /// <summary>
        /// Guards MessagesToGet between the caller thread and the pool-thread download.
        /// </summary>
        private readonly object _messagesLock = new object();
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor for the UplinkScoreTracker class
        /// </summary>
        /// <param name="metaData">Channel metadata associated with these scores</param>
        /// <param name="audioServerAlias"><c>Audio Server</c> from audio configuration file</param>
        public UplinkScoreTracker(ChannelMetaData metaData, string audioServerAlias)
        {
            // The pending list exists before any add, so AddMessageToGet and the download methods
            // never find it null.
            MessagesToGet = new List<MOSSummaryResultBaseMessage>();

            // The dialled number feeds both DNIS and NumberToDial, and the originating number
            // feeds both ANI and NumberDialingFrom. DNIS and ANI go into the uplink score service
            // query, while NumberToDial and NumberDialingFrom go into the Nomad server request.
            // The two pairs start equal, but only the second pair can be changed later.
            LogicalChannelIndex = metaData.LogicalChannelIndex;
            DNIS = metaData.NumberToDial;
            NumberToDial = metaData.NumberToDial;
            NumberDialingFrom = metaData.NumberDialingFrom;
            ANI = metaData.NumberDialingFrom;

            _audioServerAlias = audioServerAlias;
        }

        /// <summary>
        /// Constructor for the UplinkScoreTracker class
        /// </summary>
        /// <param name="logicalChannelIndex">Channel index on the Nomad unit</param>
        /// <param name="dnis">Phone number of the test</param>
        /// <param name="ani">Number the test is originating from</param>
        /// <param name="audioServerAlias"><c>Audio Server</c> from audio configuration file</param>
        public UplinkScoreTracker(uint logicalChannelIndex, string dnis, string ani, string audioServerAlias)
        {
            MessagesToGet = new List<MOSSummaryResultBaseMessage>();

            LogicalChannelIndex = logicalChannelIndex;
            DNIS = dnis;
            ANI = ani;
            _audioServerAlias = audioServerAlias;

            // As in the other constructor, the pair used for the Nomad server request starts equal
            // to DNIS and ANI.
            NumberToDial = dnis;
            NumberDialingFrom = ani;
        }
        #endregion

        /// <summary>
        /// Messages waiting for a score, shared by AddMessageToGet, DownloadScoresSync and
        /// DownloadScoresThread under _messagesLock. An entry leaves when a score with the same
        /// second is matched, or when pruned as more than five minutes old. DownloadScores does not
        /// touch this list.
        /// </summary>
        internal List<MOSSummaryResultBaseMessage> MessagesToGet { get; private set; }

        #region Public Properties
        /// <summary>
        /// Channel index of the test
        /// </summary>
        public uint LogicalChannelIndex { get; private set; }

        /// <summary>
        /// Phone number of the test
        /// </summary>
        public string DNIS { get; private set; }

        /// <summary>
        /// Number the test is originating from
        /// </summary>
        public string ANI { get; private set; }

        /// <summary>
        /// Because the setter is public, changing this after construction alters only the Nomad
        /// server request, never DNIS.
        /// </summary>
        public string NumberToDial { get; set; }

        public string NumberDialingFrom { get; set; }
        #endregion

        #region Public Events
        /// <summary>
        /// Event that is fired when the service pulls score information, regardless of P862 or P863.
        /// </summary>
        public event EventHandler<GenericEventArgs<IEnumerable<MOSSummaryResultBaseMessage>>> SummaryMessages;
        #endregion

        #region Public Methods
        /// <summary>
        /// Add the specified messages to the internal list.
        /// </summary>
        /// <param name="messages">List of <c>MOSSummaryResultBaseMessage</c> to add to the internal list.</param>
        public void AddMessagesToGet(IEnumerable<MOSSummaryResultBaseMessage> messages)
        {
            // Adds each message without pruning. AddMessageToGet skips null messages and those
            // with a null Header one by one, and a null sequence throws from the foreach.
            foreach (MOSSummaryResultBaseMessage m in messages)
                AddMessageToGet(m, false);
        }

        /// <summary>
        /// Adds a message to the internal list.
        /// </summary>
        /// <param name="message">Message to add to the list.</param>
        /// <param name="removeOldMessages">Determines whether to remove messages that are over 5 minutes old</param>
        public void AddMessageToGet(MOSSummaryResultBaseMessage message, bool removeOldMessages)
        {
            // A message without a Header is dropped silently, since each result built later copies
            // matchingResult.Header.
            if (message != null && message.Header != null)
            {
                lock (_messagesLock)
                {
                    MessagesToGet.Add(message);
                    if (removeOldMessages)
                    {
                        // Pruning measures age against the Nomad clock and runs after the add, so
                        // the new message is itself removed if its stamp is already too old.
                        // Example: with now at 12:10:00, a stamp of 12:04:59 is 5:01 old and is
                        // removed. A stamp of 12:05:00 is exactly five minutes old and stays,
                        // because the test is strictly greater.
                        DateTime now = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                        // Stale entries are collected first and removed afterwards, because
                        // removing from MessagesToGet inside its own foreach would throw
                        // InvalidOperationException.
                        List<MOSSummaryResultBaseMessage> toRemove = new List<MOSSummaryResultBaseMessage>();
                        foreach (MOSSummaryResultBaseMessage x in MessagesToGet)
                            if (now.Subtract(x.TimeStampUTC) > TimeSpan.FromMinutes(5))
                                toRemove.Add(x);
                        foreach (MOSSummaryResultBaseMessage x in toRemove)
                            if (MessagesToGet.Contains(x))
                                MessagesToGet.Remove(x);
                    }
                }
            }
        }

        /// <summary>
        /// Start the asynchronous process of getting scores from the server
        /// </summary>
        public void DownloadScoresAsync()
        {
            // Nothing is queued when the list is empty, so an empty tracker raises no
            // SummaryMessages event. The count is read before the lock is taken, and
            // DownloadScoresThread checks it again.
            if (MessagesToGet.Count > 0)
                ThreadPools.QueueUserWorkItem(DownloadScoresThread);
        }

        /// <summary>
        /// Download the scores from the server in a blocking (synchronous) manner
        /// </summary>
        /// <returns>Summary score results (either P862 or P863)</returns>
        public IEnumerable<MOSSummaryResultBaseMessage> DownloadScoresSync()
        {
            // Starting with an empty list means an empty queue, an unmatched model or a caught
            // exception all return an empty sequence rather than null.
            IEnumerable<MOSSummaryResultBaseMessage> messages = new List<MOSSummaryResultBaseMessage>();
            try
            {
                // The lock is held across the whole server round trip, so AddMessageToGet calls on
                // other threads wait until the download ends. Matched messages are removed inside
                // this lock. Unlike the async path, no SummaryMessages event is raised.
                lock (_messagesLock)
                {
                    if (MessagesToGet.Count > 0)
                    {
                        ScoreModel model = GetScoreType(MessagesToGet);

                        switch (model)
                        {
                            case ScoreModel.P862:
                                messages = GetP862Scores();
                                break;
                            case ScoreModel.P863:
                                messages = GetP863Scores();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("DownloadScoresSync", ex);
            }
            return messages;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Main thread to get the score information back.
        /// </summary>
        /// <param name="data"></param>
        private void DownloadScoresThread(object data)
        {
            // Runs on the work item queued by DownloadScoresAsync. The count is checked again
            // because another download may have matched the messages in between.
            if (MessagesToGet.Count > 0)
            {
                IEnumerable<MOSSummaryResultBaseMessage> messages = new List<MOSSummaryResultBaseMessage>();

                try
                {
                    // Same locking as DownloadScoresSync: the fetch and the removal of matched
                    // messages both happen under _messagesLock.
                    lock (_messagesLock)
                    {
                        // check for P862s and P863s
                        ScoreModel model = GetScoreType(MessagesToGet);

                        switch (model)
                        {
                            case ScoreModel.P862:
                                messages = GetP862Scores();
                                break;
                            case ScoreModel.P863:
                                messages = GetP863Scores();
                                break;
                        }
                    }

                    // The event is raised after the lock is released, so handlers can call
                    // AddMessageToGet or DownloadScoresSync without blocking on this lock. It
                    // fires even when no score matched, carrying an empty sequence. Handler
                    // exceptions are caught and logged below.
                    OnMessages(messages);
                }
                catch (Exception ex)
                {
                    LogTo.Error("DownloadScoresThread", ex);
                }

            }
        }

        /// <summary>
        /// Get the P863 scores back
        /// </summary>
        /// <returns></returns>
        private IEnumerable<MOSSummaryResultBaseMessage> GetP863Scores()
        {
            // GetConfig builds the query window from the timestamps before they are truncated
            // below, and the scores are fetched for this tracker's LogicalChannelIndex.
            List<SummaryP863Score> scores = UplinkScoreCollectorHelper.GetScores<SummaryP863Score>(GetConfig(), LogicalChannelIndex);

            List<MOSSummaryResultBaseMessage> messagesReturned = new List<MOSSummaryResultBaseMessage>();

            // Truncates each pending timestamp to the whole second in place, so it can equal a
            // score's timestamp. A message stays truncated even when no score matches it this
            // time.
            foreach (MOSSummaryResultBaseMessage m in MessagesToGet)
                m.TimeStampUTC = RoundDownToSeconds(m.TimeStampUTC);

            foreach (SummaryP863Score score in scores)
            {
                // Pairing is by exact second, and the first pending message with that second wins.
                // Because matched messages are removed below, a second score with the same second
                // pairs with the next pending message of that second, if there is one.
                MOSSummaryResultBaseMessage matchingResult = MessagesToGet.FirstOrDefault(m => m.TimeStampUTC == score.TimeStampUTC);
                if (matchingResult != null)
                {
                    AudioClassification classification = AudioClassification.Normal;
                    // A score value of 0 marks the result NA, -1 marks it Error, and any other
                    // value is Normal. The test reads MOSLQO, while the value reported in the
                    // message is MOSLQO_Corrected.
                    if (score.MOSLQO == 0)
                        classification = AudioClassification.NA;
                    if (score.MOSLQO == -1)
                        classification = AudioClassification.Error;

                    // create a new message to send back
                    P863SummaryResultMessage newMessage = new P863SummaryResultMessage(matchingResult.Header, matchingResult.CycleNumber,
                        score.TimeStampUTC, AudioTransferDirection.Uplink,
                        (float)score.MOSLQO_Corrected, (float)score.Attenuation_dB,
                        matchingResult.HardwareAudioLevel, score.FileName, classification, 0);

                    messagesReturned.Add(newMessage);
                    // Removing here does not disturb the loop, which iterates scores rather than
                    // MessagesToGet. It also ensures each pending message yields at most one
                    // result.
                    MessagesToGet.Remove(matchingResult);
                }
            }

            return messagesReturned;
        }

        /// <summary>
        /// Follows the same flow as GetP863Scores, but for P862: the reported values are PESQ_P862
        /// and InsertionGain, and the score's TimeStamp property is the match key.
        /// </summary>
        private IEnumerable<MOSSummaryResultBaseMessage> GetP862Scores()
        {
            List<SummaryP862Score> scores = UplinkScoreCollectorHelper.GetScores<SummaryP862Score>(GetConfig(), LogicalChannelIndex);

            List<MOSSummaryResultBaseMessage> messagesReturned = new List<MOSSummaryResultBaseMessage>();

            foreach (MOSSummaryResultBaseMessage m in MessagesToGet)
                m.TimeStampUTC = RoundDownToSeconds(m.TimeStampUTC);

            foreach (SummaryP862Score score in scores)
            {
                // Every fetched score is logged, whether or not it matches a pending message.
                LogTo.InfoFormat("P862 Uplink Score: {0}, {1}, {2}", score.TimeStamp, score.PESQ_P862, score.InsertionGain);

                MOSSummaryResultBaseMessage matchingResult = MessagesToGet.FirstOrDefault(m => m.TimeStampUTC == score.TimeStamp);
                if (matchingResult != null)
                {
                    AudioClassification classification = AudioClassification.Normal;
                    if (score.PESQ_P862 == 0)
                        classification = AudioClassification.NA;
                    if (score.PESQ_P862 == -1)
                        classification = AudioClassification.Error;

                    // create a new message to send back
                    P862SummaryResultMessage newMessage = new P862SummaryResultMessage(matchingResult.Header, matchingResult.CycleNumber, 
                        score.TimeStamp, AudioTransferDirection.Uplink, 
                        score.PESQ_P862, score.InsertionGain, 
                        matchingResult.HardwareAudioLevel, score.FileName, classification, 0);

                    messagesReturned.Add(newMessage);
                    MessagesToGet.Remove(matchingResult);
                }
            }

            return messagesReturned;
        }

        /// <summary>
        /// Round the timestamp down to the nearest second.  This is due to different versions in hardware/firmware
        /// </summary>
        /// <param name="timestamp">Timestamp to round</param>
        /// <returns>A timestamp (without milliseconds)</returns>
        private DateTime RoundDownToSeconds(DateTime timestamp)
        {
            // Drops everything below one second. Example: 12:30:45.678 becomes 12:30:45. The new
            // value has Kind Unspecified, which does not affect the == matches because DateTime
            // equality compares ticks only.
            return new DateTime(timestamp.Year, timestamp.Month, timestamp.Day, timestamp.Hour, timestamp.Minute, timestamp.Second);
        }

        /// <summary>
        /// This function will determine whether there are more P862s or P863s
        /// </summary>
        /// <param name="list">The list of messages from which to extract scores</param>
        /// <returns>The score type (P862 or P863)</returns>
        private ScoreModel GetScoreType(List<MOSSummaryResultBaseMessage> list)
        {
            // Counts only P862 and P863 result messages and ignores other subtypes. Example: 3
            // P862 and 2 P863 gives P862, and 1 P862 and 4 P863 gives P863. A tie gives P862,
            // including an empty list or one with neither type. Only the majority model is
            // fetched, so messages of the other model are not matched in this call.
            int numP862 = 0;
            int numP863 = 0;

            foreach (MOSSummaryResultBaseMessage m in list)
                if (m is P862SummaryResultMessage)
                    numP862++;
                else if (m is P863SummaryResultMessage)
                    numP863++;

            if (numP862 > numP863)
                return ScoreModel.P862;
            else if (numP863 > numP862)
                return ScoreModel.P863;
            return ScoreModel.P862;
        }

        /// <summary>
        /// Call back to the Activity with the message contents
        /// </summary>
        /// <param name="messages"></param>
        private void OnMessages(IEnumerable<MOSSummaryResultBaseMessage> messages)
        {
            // Copying the delegate to a local stops a handler removed on another thread, between
            // the check and the call, from causing a NullReferenceException.
            EventHandler<GenericEventArgs<IEnumerable<MOSSummaryResultBaseMessage>>> handler = SummaryMessages;
            if (handler != null)
                handler(this, new GenericEventArgs<IEnumerable<MOSSummaryResultBaseMessage>>(messages));
        }

        /// <summary>
        /// Get the configuration for the uplink score collector object
        /// </summary>
        /// <returns>The uplink score collection configuration</returns>
        private UplinkScoreCollectionConfig GetConfig()
        {
            // Builds a SUMMARY query from the pending list. MessagesToGet must not be empty,
            // because Min and Max below would throw on an empty list.
            UplinkScoreCollectionConfig config = new UplinkScoreCollectionConfig(
                    UplinkScoreSpec.SUMMARY
                );
            config.UplinkHostName = Settings.Default.UplinkServiceHostname;
            config.AudioServerAlias = _audioServerAlias;
            config.DNIS = this.DNIS;
            config.ANI = this.ANI;

            // Both branches widen the window by one second on each side. Example: one message at
            // 10:00:05 gives 10:00:04 to 10:00:06. Messages spanning 10:00:05 to 10:02:30 give
            // 10:00:04 to 10:02:31.
            if (MessagesToGet.Count == 1)
            {
                // there's only one score:  get the score before and after that one (not sure it's even necessary to pull more than the one)
                config.StartTimeUTC = MessagesToGet[0].TimeStampUTC.Subtract(TimeSpan.FromSeconds(1));
                config.EndTimeUTC = MessagesToGet[0].TimeStampUTC.Add(TimeSpan.FromSeconds(1));
            }
            else
            {
                config.StartTimeUTC = MessagesToGet.Min(m => m.TimeStampUTC).Subtract(TimeSpan.FromSeconds(1));
                config.EndTimeUTC = MessagesToGet.Max(m => m.TimeStampUTC).Add(TimeSpan.FromSeconds(1));
            }

            LogTo.WarnFormat("UplinkScore config-> Start: {0}, End: {1}", config.StartTimeUTC, config.EndTimeUTC);

            // The fallback host applies when the setting is null or empty, and it is set after the
            // window has been logged.
            if (string.IsNullOrEmpty(config.UplinkHostName))
            {
                config.UplinkHostName = "uplinkscore.example";
            }

            return config;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Download the scores from the Uplink Server
        /// </summary>
        /// <param name="unscoredMessages">list of messages - would be better if these were the results</param>
        /// <returns></returns>
        public IEnumerable<MOSSummaryResultBaseMessage> DownloadScores(List<MOSSummaryResultBaseMessage> unscoredMessages)
        {
            // Works on the caller's list instead of MessagesToGet and takes no lock. The helpers
            // below still truncate the timestamps in that list in place.
            List<MOSSummaryResultBaseMessage> resultMessages = new List<MOSSummaryResultBaseMessage>();

            // An empty list returns before GetConfig, whose Min and Max would throw on it. A null
            // list throws ArgumentNullException here, outside the try.
            if (!unscoredMessages.Any())
                return resultMessages;

            try
            {
                // check for P862s and P863s
                ScoreModel model = GetScoreType(unscoredMessages);

                switch (model)
                {
                    case ScoreModel.P862:
                        resultMessages.AddRange(GetP862Scores(unscoredMessages));
                        break;
                    case ScoreModel.P863:
                        // The relative path resolves against the process's current directory. If
                        // the file exists, its text minus carriage returns and newlines becomes
                        // NomadServerUrl and P863 scores come from that server. Otherwise they
                        // come from the uplink score service, as P862 scores do.
                        if(File.Exists("NomadServer.txt"))
                        {
                            string lines = File.ReadAllText("NomadServer.txt");
                            NomadServerUrl = lines.Replace("\r", "").Replace("\n", "");
                            resultMessages.AddRange(GetP863ScoresFromNomadServer(unscoredMessages));
                        }
                        else                        
                            resultMessages.AddRange(GetP863Scores(unscoredMessages));
                        break;
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("DownloadScores", ex);
            }
            return resultMessages;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Get the P863 scores back
        /// </summary>
        /// <returns>P863SummaryResultMessage objects</returns>
        private IEnumerable<MOSSummaryResultBaseMessage> GetP863Scores(List<MOSSummaryResultBaseMessage> unscoredMessages)
        {
            // Stateless form of the queue-based GetP863Scores. Results are built the same way, but
            // matched messages are not removed, so two scores with the same second both pair with
            // the first message of that second.
            List<SummaryP863Score> scores = UplinkScoreCollectorHelper.GetScores<SummaryP863Score>(GetConfig(unscoredMessages), LogicalChannelIndex);
            List<MOSSummaryResultBaseMessage> messagesReturned = new List<MOSSummaryResultBaseMessage>();

            foreach (MOSSummaryResultBaseMessage m in unscoredMessages)
                m.TimeStampUTC = RoundDownToSeconds(m.TimeStampUTC);

            foreach (SummaryP863Score score in scores)
            {
                MOSSummaryResultBaseMessage matchingResult = unscoredMessages.FirstOrDefault(m => m.TimeStampUTC == score.TimeStampUTC);
                if (matchingResult != null)
                {
                    AudioClassification classification = AudioClassification.Normal;
                    if (score.MOSLQO == 0)
                        classification = AudioClassification.NA;
                    if (score.MOSLQO == -1)
                        classification = AudioClassification.Error;

                    P863SummaryResultMessage newMessage = new P863SummaryResultMessage(matchingResult.Header, matchingResult.CycleNumber,
                        score.TimeStampUTC, AudioTransferDirection.Uplink,
                        (float)score.MOSLQO_Corrected, (float)score.Attenuation_dB,
                        matchingResult.HardwareAudioLevel, score.FileName, classification, 0);

                    messagesReturned.Add(newMessage);
                }
            }

            return messagesReturned;
        }

        /// <summary>
        /// Gets the uplink score collection configuration for the given messages.
        /// </summary>
        /// <param name="unscoredMessages">The unscored messages.</param>
        /// <returns></returns>
        private UplinkScoreCollectionConfig GetConfig(List<MOSSummaryResultBaseMessage> unscoredMessages)
        {
            // Uses the same ±1 s window rule as GetConfig() but without the single-message branch;
            // with one message, Min and Max are equal and give the same window. The list must not
            // be empty.
            UplinkScoreCollectionConfig config = new UplinkScoreCollectionConfig(
                    UplinkScoreSpec.SUMMARY
                )
            {
                UplinkHostName = Settings.Default.UplinkServiceHostname,
                AudioServerAlias = _audioServerAlias,
                DNIS = this.DNIS,
                ANI = this.ANI,
                StartTimeUTC = unscoredMessages.Min(m => m.TimeStampUTC).Subtract(TimeSpan.FromSeconds(1)),
                EndTimeUTC = unscoredMessages.Max(m => m.TimeStampUTC).Add(TimeSpan.FromSeconds(1))
            };

            LogTo.WarnFormat("UplinkScore config-> Start: {0}, End: {1}", config.StartTimeUTC, config.EndTimeUTC);

            if (string.IsNullOrEmpty(config.UplinkHostName))
            {
                config.UplinkHostName = "uplinkscore.example";
            }

            return config;
        }

        /// <summary>
        /// Gets the P862 score from the database
        /// </summary>
        /// <param name="unscoredMessages">The unscored messages.</param>
        /// <returns></returns>
        private IEnumerable<MOSSummaryResultBaseMessage> GetP862Scores(List<MOSSummaryResultBaseMessage> unscoredMessages)
        {
            // Stateless P862 counterpart. Apart from truncating timestamps, it leaves
            // unscoredMessages untouched and removes nothing.
            List<SummaryP862Score> scores = UplinkScoreCollectorHelper.GetScores<SummaryP862Score>(GetConfig(unscoredMessages), LogicalChannelIndex);
            List<MOSSummaryResultBaseMessage> messagesReturned = new List<MOSSummaryResultBaseMessage>();

            foreach (MOSSummaryResultBaseMessage m in unscoredMessages)
                m.TimeStampUTC = RoundDownToSeconds(m.TimeStampUTC);

            foreach (SummaryP862Score score in scores)
            {
                LogTo.InfoFormat("P862 Uplink Score: {0}, {1}, {2}", score.TimeStamp, score.PESQ_P862, score.InsertionGain);

                MOSSummaryResultBaseMessage matchingResult = unscoredMessages.FirstOrDefault(m => m.TimeStampUTC == score.TimeStamp);
                if (matchingResult != null)
                {
                    AudioClassification classification = AudioClassification.Normal;
                    if (score.PESQ_P862 == 0)
                        classification = AudioClassification.NA;
                    if (score.PESQ_P862 == -1)
                        classification = AudioClassification.Error;

                    // create a new message to send back
                    P862SummaryResultMessage newMessage = new P862SummaryResultMessage(matchingResult.Header, matchingResult.CycleNumber,
                        score.TimeStamp, AudioTransferDirection.Uplink,
                        score.PESQ_P862, score.InsertionGain,
                        matchingResult.HardwareAudioLevel, score.FileName, classification, 0);

                    messagesReturned.Add(newMessage);
                }
            }

            return messagesReturned;
        }

        /// <summary>
        /// Gets the P863 scores from nomad server.
        /// </summary>
        /// <param name="unscoredMessages">The unscored messages.</param>
        /// <returns></returns>
        private IEnumerable<MOSSummaryResultBaseMessage> GetP863ScoresFromNomadServer(List<MOSSummaryResultBaseMessage> unscoredMessages)
        {
            // MosValue that marks an error result, compared in the classification below.
            int requestScore = -1;

            // The window comes from the timestamps before the truncation loop below. The dial
            // numbers come from NumberToDial and NumberDialingFrom rather than DNIS and ANI.
            UplinkConfig config = new UplinkConfig()
            {
                EndTimeUTC = unscoredMessages.Max(m => m.TimeStampUTC).Add(TimeSpan.FromSeconds(1)),
                StartTimeUTC = unscoredMessages.Min(m => m.TimeStampUTC).Subtract(TimeSpan.FromSeconds(1)),
                NumberToDial = NumberToDial,
                NumberDialingFrom = NumberDialingFrom
            };

            string nomadServer = NomadServerUrl;
            List<MOSSummaryResultBaseMessage> messagesReturned = new List<MOSSummaryResultBaseMessage>();

            foreach (MOSSummaryResultBaseMessage m in unscoredMessages)
                m.TimeStampUTC = RoundDownToSeconds(m.TimeStampUTC);

            try
            {
                // The request URL is NomadServerUrl followed by /getmosresult, and the body is the
                // JSON form of the UplinkConfig above.
                var uri = new System.Uri(string.Format(nomadServer + "/" + "getmosresult", string.Empty));
                var content = new StringContent(JsonConvert.SerializeObject(config), Encoding.UTF8, "application/json");

                // Blocking on .Result makes the calling thread wait for the whole HTTP exchange. A
                // transport failure surfaces as an AggregateException, caught below.
                var result = client.PostAsync(uri, content).Result;
                // A non-success status returns an empty list without logging anything.
                if (result.IsSuccessStatusCode)
                {
                    List<MosScore> scores = JsonConvert.DeserializeObject<List<MosScore>>(result.Content.ReadAsStringAsync().Result);
                    foreach (MosScore score in scores)
                    {
                        // Matches the score's RecordTime against the truncated timestamps. As in
                        // the other stateless helpers, matched messages are not removed.
                        MOSSummaryResultBaseMessage matchingResult = unscoredMessages.FirstOrDefault(m => m.TimeStampUTC == score.RecordTime);
                        if (matchingResult != null)
                        {

                            AudioClassification classification = AudioClassification.Normal;
                            // Here the tests are exclusive: 0 gives NA, -1 gives Error, and
                            // anything else gives Normal. A null MosValue matches neither test,
                            // and its .Value below then throws. The catch logs that and returns
                            // the results built before that score.
                            if (score.MosValue == 0)
                                classification = AudioClassification.NA;
                            else if (score.MosValue == requestScore)
                                classification = AudioClassification.Error;

                            P863SummaryResultMessage newMessage = new P863SummaryResultMessage(matchingResult.Header, matchingResult.CycleNumber,
                                score.RecordTime, AudioTransferDirection.Uplink,
                                (float)score.MosValue.Value, (float)score.Attenuation.Value,
                                matchingResult.HardwareAudioLevel, score.RecordedFileName, classification, 0);

                            messagesReturned.Add(newMessage);
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // The error is logged, and whatever was collected before the failure is returned.
                LogTo.Error("Error getting the scores:", ex);
            }

            return messagesReturned;
        }
        #endregion
    }
}
