/*
 * Extension methods over logged message sequences and session files. They find call start and end
 * messages, pick MOS scores, rebuild and run each channel's data completer, export scores and call
 * results to KML, and complete RTTM data per channel through an online completer. RTTM results are
 * cached in a per-channel directory, session directory\session file name\Channel N, built from the
 * session file path. The completion methods write that cache and the status and message methods
 * only read it, so RTTM completion has to run before the status methods report anything other than
 * missing or absent data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Welsaro.Components.KML;
using Welsaro.Components.Messages;
using Welsaro.Nomad.Data.LoggingSessions.Model;
using Welsaro.Nomad.Data.LoggingSessions.Completion;
using System.Reflection;
using log4net;
using Welsaro.Nomad.Data.RTTM;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.TaskFramework.TaskExtensions;
using Newtonsoft.Json;
using MethodTimer;
using Welsaro.Components.TaskFramework.Channels;

namespace Welsaro.Nomad.Data.LoggingSessions.Extensions {
	public static class LoggingSessionFileExtensions {
		/// <summary>
		/// The log4net logger is named after the declaring type, found through reflection. The RTTM
		/// methods use it to report failures that they catch and do not rethrow.
		/// </summary>
		public static readonly ILog LogTo = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#region public static Extension Methods
		/// <summary>
		/// Pairs each call result in the channel with a start message and an end message, one pair
		/// per call result, in the order the results appear. The channel is enumerated several
		/// times and is searched with LastOrDefault, so the messages must already be in time order
		/// for "the latest message at or before" to mean the nearest preceding one. An empty list
		/// is returned when there are no call results.
		/// </summary>
		public static IEnumerable<Tuple<IMessage, IMessage>> GetCpCallBounds(this IEnumerable<IMessage> channel) {
			var list = new List<Tuple<IMessage, IMessage>>();
			IMessage start = null;
            var allCalls = channel.OfType<CallResultMessageBase>().ToList();
            if (allCalls.Any()) {
                foreach (var cdr in allCalls) {
                    // Looks for the first CDR-bearing result with the same CallID. When there is
                    // one, that CDR message becomes the end of the pair instead of the plain call
                    // result.
                    IMessage endValue = channel.OfType<CallResultWithCDRMessage>().FirstOrDefault(message => message.CallID == cdr.CallID);
                    if (endValue != null) {
                        var asCdrMessage = endValue as CallResultWithCDRMessage;
                        // The start is the latest message logged at or before the client start
                        // time in the CDR. If every message is later than that time, the first
                        // message of the channel is used.
                        start = channel.LastOrDefault(message => message.Header.DateTime <= asCdrMessage.ClientStartTimeUTC) ?? channel.First();
                    } else {
                        endValue = cdr;
                        // Without a CDR, the start time is estimated backwards from the call
                        // result's own timestamp, taking off ActualDuration and then AccessTime,
                        // both in seconds. For example, a result at 12:00:30 with a duration of 20
                        // and an access time of 5 looks back to 12:00:05. The start falls back to
                        // the first message when nothing is that early.
                        start = channel.LastOrDefault(message => message.Header.DateTime <= cdr.Header.DateTime.Subtract(TimeSpan.FromSeconds(cdr.ActualDuration)).Subtract(TimeSpan.FromSeconds(cdr.AccessTime))) ?? channel.First();
                    }

                    list.Add(Tuple.Create(start, endValue));
                }
            }

			return list;
		}

		/// <summary>
		/// Returns the channel's voice-quality scores at a single level of detail. Summary scores
		/// win whenever any exist, detail scores are used only when there are no summaries, and
		/// mixed results are never returned. MOS results of neither kind are ignored, and an empty
		/// sequence comes back when no usable score exists.
		/// </summary>
		public static IEnumerable<MOSResultBaseMessage> GetVqMosScores(this IEnumerable<IMessage> channel) {
			var allMos = channel.OfType<MOSResultBaseMessage>().ToList();
			if (allMos.Any()) {
                var vqSummaryScores = allMos.OfType<MOSSummaryResultBaseMessage>().ToList();
                var vqDetailScores = allMos.OfType<MOSDetailResultBaseMessage>().ToList();
				if (vqSummaryScores.Any()) {
					return vqSummaryScores;
				} if (vqDetailScores.Any()) {
					return vqDetailScores;
				}
			}

			return Enumerable.Empty<MOSResultBaseMessage>();
		}

		/// <summary>
		/// Discards the session's data completers and builds a fresh one for each channel logger.
		/// Each channel's previous Status and its cloned Complete handler are carried across,
		/// matched by logical channel index, so subscribers and progress survive the rebuild. Every
		/// logger is marked incomplete, and its logical index is restored to its original index
		/// before the completer's paths are derived from it. CompleteData calls this first.
		/// </summary>
		public static void ResetCompletionLogic(this LoggingSessionFile session) {
			// The session directory is the session file's path without its extension. For example,
			// C:\Logs\Drive1.dat gives C:\Logs\Drive1.
			var fileDirectory = $"{Path.GetDirectoryName(session.FilePath)}\\{Path.GetFileNameWithoutExtension(session.FilePath)}";
			// The snapshot is taken before Clear. Without it, the old statuses and handlers would
			// be lost before the new completers could take them over.
			var currentStatusObservers = session.DataCompleters.Select(completer => new { completer.Status, completer.LogicalChannelIndex, Complete = completer.CloneHandler() }).ToList();
			session.DataCompleters.Clear();
			foreach (var logger in session.ChannelLoggers) {
				logger.MarkAsComplete(false, false);
				// The index is restored before the paths below are built. Channel directories and
				// completion files are therefore always named from the original index, even if the
				// channel was renumbered earlier.
				logger.ChannelMetaData.LogicalChannelIndex = logger.OriginalChannelIndex;
				var channelDirectory = $"{fileDirectory}\\Channel {logger.ChannelMetaData.LogicalChannelIndex + 1}";
				// For the example session and logical index 0, this gives C:\Logs\Drive1\Channel
				// 1\Drive1_0_completed.txt. The directory number is the index plus one, while the
				// file name keeps the zero-based index.
				var channelCompleteFilePath = $"{channelDirectory}\\{Path.GetFileNameWithoutExtension(session.FilePath)}_{logger.ChannelMetaData.LogicalChannelIndex}_completed.txt";
				var dc = new DataCompleter(logger, channelCompleteFilePath, session.CallServerAlias, session.AudioServerAlias, session.UseCDR, session.AllowClientMTOverride) { DatumBaseUrl = Welsaro.Nomad.Data.RTTM.RttmDataRequestEntity.DatumBaseAddress };
				// The match uses the new completer's LogicalChannelIndex. A channel with no
				// earlier completer starts with the completer's default status and no handlers.
				var previousStatus = currentStatusObservers.FirstOrDefault(arg => arg.LogicalChannelIndex == dc.LogicalChannelIndex);
				if (previousStatus != null) {
					dc.Status = previousStatus.Status;
					dc.Complete += previousStatus.Complete;
				}

				session.DataCompleters.Add(dc);
            }
		    // The session is flagged incomplete because every logger has just been reset.
		    // CompleteData recomputes the flag afterwards.
		    session.IsComplete = false;
			// The session file holds every channel's log, so the reset loggers are saved with it.
			session.Save();
		}

		/// <summary>
		/// Completes the session's channels: the completers are rebuilt by ResetCompletionLogic and
		/// each completes its channel in turn (blocking while scores and CDRs are fetched); the
		/// session is then complete when every channel succeeded, and is saved. Each channel's
		/// outcome is its completer's Status in DataCompleters.
		/// </summary>
		public static void CompleteData(this LoggingSessionFile session) {
			// Reset runs first so that there is exactly one completer per current logger, each
			// created from that logger's original index. Every completer receives the full list of
			// loggers, not just its own.
			session.ResetCompletionLogic();
			foreach (var completer in session.DataCompleters) {
				completer.CompleteData(session.ChannelLoggers);
			}

			// All returns true for an empty collection, so a session with no channel loggers is
			// marked complete.
			session.IsComplete = session.DataCompleters.All(completer => completer.Status == DataCompleterStatus.Success);
			session.Save();
		}

		/// <summary>
		/// Writes the session's scores and call results at the positions logged with them to a KML
		/// file: per channel an audio quality folder (downlink and uplink scores, green from
		/// greenValue, yellow from yellowValue, red below) and a call performance folder (successful
		/// calls green, others red). Results logged without a valid position are left out; the status
		/// fails, writing nothing, when no channel has one.
		/// </summary>
		public static KMLStatus ExportKml(this LoggingSessionFile session, string outputFilePath, float greenValue, float yellowValue) {
			var folders = new List<KMLFolder>();
			foreach (var logger in session.ChannelLoggers) {
				var name = $"Channel {logger.ChannelMetaData.LogicalChannelIndex + 1}";
				var audioQuality = new KMLAudioQualityFolder(name);
				foreach (var score in logger.Messages.GetVqMosScores().Where(score => score.Header.IsGPSValid)) {
					// Thresholds are inclusive and are tested from green downwards. With
					// greenValue 3.5 and yellowValue 2.5, a score of 3.5 is green, 3.0 is yellow
					// and 2.4 is red.
					var color = score.Score >= greenValue ? KMLColor.Green : score.Score >= yellowValue ? KMLColor.Yellow : KMLColor.Red;
					// Only scores marked Uplink go to the uplink folder. Every other transfer
					// direction is placed with the downlink scores.
					var folder = score.TransferDirection == AudioTransferDirection.Uplink ? audioQuality.UplinkFolder : audioQuality.DownlinkFolder;
					folder.Points.Add(new KMLCoordinates(score.Header.GPSLat, score.Header.GPSLon, score.Score, $"Cycle {score.CycleNumber}: {score.Score:0.00} ({score.TimeStampUTC:u})", color));
				}

				var callPerformance = new KMLCallPerformanceFolder(name);
				// Call results are plotted at height 0 and are labelled with their result and
				// their UTC timestamp. Only SUCCESS is green; every other result is red.
				foreach (var call in logger.GetMessages<CallResultMessageBase>().Where(call => call.Header.IsGPSValid)) {
					callPerformance.Points.Add(new KMLCoordinates(call.Header.GPSLat, call.Header.GPSLon, 0, $"{call.Result} ({call.Header.DateTime:u})", call.Result == CallResult.SUCCESS ? KMLColor.Green : KMLColor.Red));
				}

				folders.Add(audioQuality);
				folders.Add(callPerformance);
			}

			return new KMLChannelOutputFile(outputFilePath, folders).CreateKMLFile();
		}

        /// <summary>
        /// Runs online RTTM completion for each channel that has a device code and returns the
        /// results keyed by original channel index. A channel that throws is logged and left out of
        /// the dictionary, and the remaining channels still run. A null session, or one with no
        /// loggers, returns an empty dictionary without contacting the service.
        /// </summary>
        public static Dictionary<uint, RttmCompletion> CompleteRttm(this LoggingSessionFile session) {
            var completions = new Dictionary<uint, RttmCompletion>();
            if (session == null || !session.ChannelLoggers.Any()) {
                return completions;
            }

            // Channels without a device code, meaning empty or whitespace, are skipped. The RTTM
            // methods and status methods in this class use the same filter.
            foreach (var channel in session.ChannelLoggers.Where(channel => !String.IsNullOrWhiteSpace(channel.ChannelMetaData.DeviceCode))) {
                try {
                    // A new completer is created for each channel, so nothing from one channel's
                    // completion is held over to the next.
                    var completer = new RttmCompleter("webservices/tes.svc/devices/", RttmCompleter.RttmCompletionMode.Online);
                    var sessionDirectory =
                        $"{Path.GetDirectoryName(session.FilePath)}\\{Path.GetFileNameWithoutExtension(session.FilePath)}";
                    var channelDirectory = $"{sessionDirectory}\\Channel {channel.ChannelMetaData.LogicalChannelIndex + 1}";
                    // Both directories are created before completion because the completer and the
                    // cache write their files into the channel directory.
                    if (!Directory.Exists(sessionDirectory)) {
                        Directory.CreateDirectory(sessionDirectory);
                    }

                    if (!Directory.Exists(channelDirectory)) {
                        Directory.CreateDirectory(channelDirectory);
                    }

                    LogTo.InfoFormat("RTTM completion starting for {0}", channelDirectory);
                    // The completion is stored under OriginalChannelIndex, while the directory is
                    // named from LogicalChannelIndex. The two agree once ResetCompletionLogic has
                    // restored the logical index.
                    var completion = (RttmCompletion)completer.Complete(channel, channelDirectory, session.AppVersion);
                    completions[channel.OriginalChannelIndex] = completion;
                    // Cache is evaluated first in the condition, so the result is written to the
                    // cache whether the completion succeeded or not. A failed write, or any state
                    // other than Success, is logged as an error.
                    if (!RttmCompletionCache.Cache(completion, channel, channelDirectory) || completion.State != DataCompleterStatus.Success) {
                        LogTo.ErrorFormat("Forced RTTM completion for {0} failed", channelDirectory);
                    }
                } catch (Exception ex) {
                    LogTo.Error("exception completing rttm", ex);
                }
            }

            return completions;
        }

		/// <summary>
		/// Does the same per-channel online completion as CompleteRttm, but skips channels whose
		/// cached result already has state "Success", so only missing or unsuccessful channels
		/// reach the service. Instead of the completions, it returns the session-wide summary
		/// string from GetSessionRttmStatus, read back from the cache after the writes.
		/// </summary>
		public static string CompleteRttmSelected(this LoggingSessionFile session) { //SELLECTED RTTM COMPLETION
			if (session == null || !session.ChannelLoggers.Any()) {
				return String.Empty;
			}

			foreach (var channel in session.ChannelLoggers.Where(channel => !String.IsNullOrWhiteSpace(channel.ChannelMetaData.DeviceCode))) {
				try {
					var completer = new RttmCompleter("webservices/tes.svc/devices/", RttmCompleter.RttmCompletionMode.Online);
					var sessionDirectory =
                        $"{Path.GetDirectoryName(session.FilePath)}\\{Path.GetFileNameWithoutExtension(session.FilePath)}";
					var channelDirectory = $"{sessionDirectory}\\Channel {channel.ChannelMetaData.LogicalChannelIndex + 1}";
					if (!Directory.Exists(sessionDirectory)) {
						Directory.CreateDirectory(sessionDirectory);
					}

					if (!Directory.Exists(channelDirectory)) {
						Directory.CreateDirectory(channelDirectory);
					}

                    LogTo.InfoFormat("RTTM completion starting for {0}", channelDirectory);

                    // The cache is read only after the directories exist. A channel that has no
                    // cache file yet is therefore completed.
                    var cached = RttmCompletionCache.GetCached(channelDirectory);

                    if (cached != null && cached.State == "Success")
                    {
                        continue;
                    }


                    var completion = (RttmCompletion)completer.Complete(channel, channelDirectory, session.AppVersion);
                    if (!RttmCompletionCache.Cache(completion, channel, channelDirectory) || completion.State != DataCompleterStatus.Success) {
						LogTo.ErrorFormat("Forced RTTM completion for {0} failed", channelDirectory);
					}
				} catch (Exception ex) {
					LogTo.Error("exception completing rttm", ex);
				}
			}

			// The summary comes from the cache, so channels that failed or threw count as missing
			// data in the returned percentage.
			return GetSessionRttmStatus(session);
		}

        /// <summary>
        /// Runs the same online completion for each channel that has a device code. For each
        /// channel that does not throw, it adds a new RttmCompletion that carries only the
        /// completer's Message, in channel order; no state or rows are copied into it.
        /// </summary>
        public static List<RttmCompletion> CompleteRttm1(this LoggingSessionFile session) { //In Process RTTM COMPLETION
            var completions = new List<RttmCompletion>();
            if (session == null || !session.ChannelLoggers.Any()) {
                return completions;
            }

            foreach (var channel in session.ChannelLoggers.Where(channel => !String.IsNullOrWhiteSpace(channel.ChannelMetaData.DeviceCode))) {
                try {
                    var completer = new RttmCompleter("webservices/tes.svc/devices/", RttmCompleter.RttmCompletionMode.Online);
                    var sessionDirectory =
                        $"{Path.GetDirectoryName(session.FilePath)}\\{Path.GetFileNameWithoutExtension(session.FilePath)}";
                    var channelDirectory = $"{sessionDirectory}\\Channel {channel.ChannelMetaData.LogicalChannelIndex + 1}";
                    if (!Directory.Exists(sessionDirectory)) {
                        Directory.CreateDirectory(sessionDirectory);
                    }

                    if (!Directory.Exists(channelDirectory)) {
                        Directory.CreateDirectory(channelDirectory);
                    }

                    LogTo.InfoFormat("RTTM completion starting for {0}", channelDirectory);
                    var responseCompletion = new RttmCompletion();
                    var completion = (RttmCompletion)completer.Complete(channel, channelDirectory, session.AppVersion);
                    responseCompletion.Message = completion.Message;
                    completions.Add(responseCompletion);
                    if (!RttmCompletionCache.Cache(completion, channel, channelDirectory) || completion.State != DataCompleterStatus.Success) {
                        LogTo.ErrorFormat("Forced RTTM completion for {0} failed", channelDirectory);
                    }
                }
                catch (Exception ex) {
                    LogTo.Error("exception completing rttm", ex);
                }
            }

            return completions;
        }

        /// <summary>
        /// Returns the session's RTTM completeness as a whole-number percentage, where 100 means
        /// nothing is missing. It returns -1 when no channel has a device code. Each channel adds a
        /// missing percentage to Total, from 0 to 100, and the result is 100 minus the integer
        /// average.
        /// </summary>
        public static int GetSessionRttmStatusNumber(this LoggingSessionFile session) {
            int RttmStatus = -1;
            var RttmChannels = session.ChannelLoggers.Where(channel => !String.IsNullOrWhiteSpace(channel.ChannelMetaData.DeviceCode)).ToList();
            var RttmMessages = new string[RttmChannels.Count()];
            int index = 0;
            int Total = 0;
            if (RttmChannels.Any()) {
                foreach (var channel in RttmChannels) {
                    try {
                        // The cache is always read from session directory\Channel N, where N is
                        // the original index plus one.
                        var RttmPath = Path.GetDirectoryName(channel.FilePath);
                        string ChannelString = String.Empty;
                        string SessionPath = Path.GetDirectoryName(session.FilePath);
                        string Sessionfilename = Path.GetFileNameWithoutExtension(session.FilePath);

                        
                            // Unlike GetSessionRttmStatus, this never uses the channel file's own
                            // directory.
                            ChannelString = $"Channel {Convert.ToUInt32(channel.OriginalChannelIndex) + 1}";
                        var cached = RttmCompletionCache.GetCached(Path.Combine(SessionPath, Sessionfilename, ChannelString));

                        if (cached != null ) {
                            int Missingscores = 0;
                            // Only an "Incomplete" state with a message is scored in proportion to
                            // the rows. The state match is case-sensitive.
                            if (!String.IsNullOrEmpty(cached.Messsage) && cached.State == "Incomplete") {
                                int TotalScores = 0;
                                TotalScores = cached.RttmCompletionRows.Count;
                                if (channel.TaskDescriptor.TaskType.IsVoiceQuality()) {
                                    if (cached.Messsage.Contains("No RTTM data found for ")) {
                                        // The count is taken from a message such as "No RTTM data
                                        // found for 3 scores", which leaves " 3 " to convert.
                                        // "scores" is removed before "score" so that no stray "s"
                                        // is left. Any other wording makes the conversion throw,
                                        // and the catch then counts the channel as fully missing.
                                        Missingscores = Convert.ToInt32(cached.Messsage.Replace("No RTTM data found for ", "").Replace("scores", "").Replace("score", ""));
                                    }
                                } else {
                                    if (cached.Messsage.Contains("No RTTM data found for ")) {
                                        Missingscores = Convert.ToInt32(cached.Messsage.Replace("No RTTM data found for ", "").Replace("cycles", "").Replace("cycle", ""));
                                    }
                                }
                                RttmMessages[index] = $"Channel {channel.OriginalChannelIndex + 1} {cached.Messsage}";
                                // The missing percentage uses integer division over the cached row
                                // count. For example, 3 missing out of 12 rows adds 25. With no
                                // rows, the division throws and the catch adds 100 instead.
                                Total = Total + ((100 * Missingscores) / TotalScores);
                            } else if (!String.IsNullOrEmpty(cached.Messsage) && cached.State.Contains("Error")) {
                                // An error state with a message counts as 100 missing. Any other
                                // cached result, such as Success or an empty message, counts as 0.
                                Total = Total + 100;
                            } else {
                                Total = Total + 0;
                            }
                        } else {
                            // A channel with no cache file counts as fully missing.
                            Total = Total + 100;
                        }
                        index++;
                    } catch (Exception ex) {
                        // A channel that throws still advances index, so it takes part in the
                        // average as 100 missing.
                        Total = Total + 100;
                        index++;
                        LogTo.Error("Exception fetching rttm from cached file for status report", ex);
                    }
                }
                try
                {
                    // Example: two channels adding 25 and 0 give Total 25 and index 2. The average
                    // is 12, so the result is 88. Values below 0 are clamped to 0.
                    int StatusPercent = 100 - (Total / index );
                    if (StatusPercent < 0)
                        StatusPercent = 0;
                    RttmStatus = StatusPercent;
                }
                catch (Exception ex)
                {
                    RttmStatus = 0;
                }
            }

            return RttmStatus;
        }

        /// <summary>
        /// Builds the session-wide RTTM summary text. It uses the same per-channel scoring as
        /// GetSessionRttmStatusNumber but reports the missing share itself, not the complete share.
        /// Without device-code channels it returns "No RF Data".
        /// </summary>
        public static string GetSessionRttmStatus(this LoggingSessionFile session) {  //for the entire session
            string RttmStatus = "No RF Data";
            var RttmChannels = session.ChannelLoggers.Where(channel => !String.IsNullOrWhiteSpace(channel.ChannelMetaData.DeviceCode)).ToList();
            var RttmMessages = new string[RttmChannels.Count()];
            int index = 0;
            int Total = 0;
            if (RttmChannels.Any()) {
                foreach (var channel in RttmChannels) {
                    try {
                        var RttmPath = Path.GetDirectoryName(channel.FilePath);
                        string ChannelString = String.Empty;
                        // If the channel's own log file exists, its cache is read from that file's
                        // directory. Otherwise it falls back to session directory\Channel N.
                        if (!File.Exists(channel.FilePath))
                        {
                            string SessionPath = Path.GetDirectoryName(session.FilePath);
                            string Sessionfilename = Path.GetFileNameWithoutExtension(session.FilePath);

                            ChannelString = $"Channel {Convert.ToUInt32(channel.OriginalChannelIndex) + 1}";
                            RttmPath= Path.Combine(SessionPath, Sessionfilename, ChannelString);
                        }
                        var cached = RttmCompletionCache.GetCached(RttmPath);  

                        if (cached != null) {
                            int Missingscores = 0;
                            if (!String.IsNullOrEmpty(cached.Messsage) && cached.State == "Incomplete") {
                                int TotalScores = 0;
                                TotalScores = cached.RttmCompletionRows.Count;
                                if (channel.TaskDescriptor.TaskType.IsVoiceQuality()) {
                                    if (cached.Messsage.Contains("No RTTM data found for ")) {
                                        Missingscores = Convert.ToInt32(cached.Messsage.Replace("No RTTM data found for ", "").Replace("scores", "").Replace("score", ""));
                                    }
                                } else {
                                    if (cached.Messsage.Contains("No RTTM data found for ")) {
                                        Missingscores = Convert.ToInt32(cached.Messsage.Replace("No RTTM data found for ", "").Replace("cycles", "").Replace("cycle", ""));
                                    }
                                }
                                RttmMessages[index] = $"Channel {channel.OriginalChannelIndex + 1} {cached.Messsage}";
                                Total = Total + ((100 * Missingscores) / TotalScores);
                            } else if (!String.IsNullOrEmpty(cached.Messsage) && cached.State.Contains("Error")) {
                                Total = Total + 100;
                            } else {
                                Total = Total + 0;
                            }
                        } else {
                            Total = Total + 100;
                        }
                        index++;
                    } catch (Exception ex) {
                        Total = Total + 100;
                        index++;
                        LogTo.Error("Exception fetching rttm from cached file for status report",ex);
                    }
                }
                try
                {
                    // This reports the average missing percentage. With the totals 25 and 0 from
                    // two channels, the text reads "Missing RF Data - 12%".
                    int StatusPercent = Total / index;
                    if (StatusPercent < 0)
                        StatusPercent = 0;
                    RttmStatus = $"Missing RF Data - {StatusPercent}%";
                }
                catch (Exception ex)
                {
                    RttmStatus = "No RF Data"; 
                }
            }

            return RttmStatus;
        }


        /// <summary>
        /// Builds the RF data percentage for one channel, given by its original index. For
        /// mobile-to-mobile tests (voice quality or call performance), the partner channel named by
        /// ExternalDeviceChannelIndex is scored as well. The scoring of each channel matches the
        /// session-wide methods.
        /// </summary>
        public static string GetSessionRttmStatus(this LoggingSessionFile session, uint index) { // for each channel on the main view
            string RttmStatus = String.Empty;

            var RttmChannels = session.ChannelLoggers.Where(channel => !String.IsNullOrWhiteSpace(channel.ChannelMetaData.DeviceCode)).ToList();
            var RttmMessages = new string[RttmChannels.Count()];
            int rttmindex = 0;
            int Total = 0;
            // Starts with every device-code channel whose original index equals the requested
            // index.
            var paired_channels = RttmChannels.Where(x => x.OriginalChannelIndex == index).ToList();
            //included paired test channels mobile to mobile
            var mobilechannel = RttmChannels.FirstOrDefault(x => (x.TaskDescriptor.SelectedExternalDevice == ExternalDevice.AndroidRemote || x.TaskDescriptor.SelectedExternalDevice == ExternalDevice.ExternalAndroidAudioTestDevice) && x.OriginalChannelIndex == index);
            bool pairedchannelrtt = false;
            if (mobilechannel != null) {
                pairedchannelrtt = true;
                // If no partner channel has a device code, FirstOrDefault adds null. Reading it
                // then throws inside the loop, and the catch counts it as 100 missing.
                paired_channels.Add(RttmChannels.FirstOrDefault(x => x.OriginalChannelIndex == mobilechannel.TaskDescriptor.ExternalDeviceChannelIndex));
            }
            //included paired test channels mobile to mobile cp
            var mobilechannelcp = RttmChannels.FirstOrDefault(x => (x.TaskDescriptor.SelectedExternalDevice == ExternalDevice.ExternalAndroidAudioTestDeviceCp || x.TaskDescriptor.SelectedExternalDevice == ExternalDevice.AndroidRemoteCp) && x.OriginalChannelIndex == index);
            if (mobilechannelcp != null)
            {
                pairedchannelrtt = true;
                paired_channels.Add(RttmChannels.FirstOrDefault(x => x.OriginalChannelIndex == mobilechannelcp.TaskDescriptor.ExternalDeviceChannelIndex));
            }

            // Every channel here reads its cache from session directory\Channel N, whether or not
            // its own log file exists.
            foreach (var channel in paired_channels) {
                try {
                    string SessionPath = Path.GetDirectoryName(session.FilePath);
                    string Sessionfilename = Path.GetFileNameWithoutExtension(session.FilePath);
                    string ChannelString = $"Channel {Convert.ToUInt32(channel.OriginalChannelIndex) + 1}";
                    var cached = RttmCompletionCache.GetCached(Path.Combine(SessionPath, Sessionfilename, ChannelString));

                    if (cached != null) {
                        int Missingscores = 0;
                        // The state comparison here ignores case, unlike the session-wide methods.
                        if (!String.IsNullOrEmpty(cached.Messsage) && cached.State.ToUpper() == "INCOMPLETE") {
                            int TotalScores = 0;
                            TotalScores = cached.RttmCompletionRows.Count;
                            if (channel.TaskDescriptor.TaskType.IsVoiceQuality()) {
                                if (cached.Messsage.Contains("No RTTM data found for ")) {
                                    Missingscores = Convert.ToInt32(cached.Messsage.Replace("No RTTM data found for ", "").Replace("scores", "").Replace("score", ""));
                                }
                            } else {
                                if (cached.Messsage.Contains("No RTTM data found for ")) {
                                    Missingscores = Convert.ToInt32(cached.Messsage.Replace("No RTTM data found for ", "").Replace("cycles", "").Replace("cycle", ""));
                                }
                            }
                            RttmMessages[rttmindex] = $"Channel {channel.OriginalChannelIndex + 1} {cached.Messsage}";
                            Total = Total + ((100 * Missingscores) / TotalScores);
                        } else if (!String.IsNullOrEmpty(cached.Messsage) && cached.State.Contains("Error")) {
                            Total = Total + 100;
                        } else {
                            Total = Total + 0;
                        }
                    } else {
                        Total = Total + 100;
                    }
                    rttmindex++;
                } catch (Exception ex) {
                    Total = Total + 100;
                    rttmindex++;
                    LogTo.Error("Exception fetching rttm from cached file for status report", ex);
                }
            }
            try {
                
                    // The base is 100 per expected channel: 200 for a pair, 100 otherwise.
                    // Example: a pair missing 25 and 0 gives (200 - 25) / 2 = 87, shown as "RF
                    // Data - 87%".
                    int percent =100;
                    if (pairedchannelrtt)
                    {
                      percent =  200;
                    }
                    int StatusPercent = (percent - Total) / rttmindex;
                              
                    if (StatusPercent < 0)
                        StatusPercent = 0;
                    RttmStatus = $"RF Data - {StatusPercent}%";
                
                
            } catch (Exception ex) {
                // When no device-code channel has the requested index, rttmindex stays 0. The
                // division throws, and the result is "RF Data - 0%".
                RttmStatus = "RF Data - 0%";
                LogTo.Error("Devide by zero error", ex);
            }

            return RttmStatus;
        }


        /// <summary>
        /// Builds the text for one channel's RTTM message, given by its original index. An empty
        /// string means the data is complete. An unsuccessful cached result yields its message
        /// followed by "of" and the row count, a missing cache yields "No RF Data", and a channel
        /// without a device code yields "No Device Code". Only the ExternalAndroidAudioTestDevice
        /// pairing is considered here.
        /// </summary>
        public static string GetChannelRttmMessage(this LoggingSessionFile session, uint index) {//Channel Text box view
            #region for each channel on the main view

          string  rttmmessage = String.Empty;
            var RttmChannels = session.ChannelLoggers.Where(channel => !String.IsNullOrWhiteSpace(channel.ChannelMetaData.DeviceCode))?.ToList();
            var rttcurrentchannel = RttmChannels.FirstOrDefault(x => x.OriginalChannelIndex == index);
            var paired_channels = RttmChannels.Where(x => x.OriginalChannelIndex == index).ToList();
            //included paired test channels mobile to mobile

            var mobilechannel = RttmChannels.FirstOrDefault(x => x.TaskDescriptor.SelectedExternalDevice == ExternalDevice.ExternalAndroidAudioTestDevice && x.OriginalChannelIndex == index);
            if (mobilechannel != null) {
                paired_channels.Add(RttmChannels.FirstOrDefault(x => x.OriginalChannelIndex == mobilechannel.TaskDescriptor.ExternalDeviceChannelIndex));
            }

            if (RttmChannels.Count == 0)
            {
                return "No Device Code";
            }
            else if (rttcurrentchannel != null)
            {

                var RttmPath = Path.GetDirectoryName(rttcurrentchannel.FilePath);
            }
            else
            {
                return "No Device Code";
            }
            string SessionPath = Path.GetDirectoryName(session.FilePath);
            string Sessionfilename = Path.GetFileNameWithoutExtension(session.FilePath);
            string ChannelString = $"Channel {Convert.ToUInt32(rttcurrentchannel.OriginalChannelIndex) + 1}";
            // The channel's own cache is always read from session directory\Channel N, where N is
            // the original index plus one.
            var cached = RttmCompletionCache.GetCached(Path.Combine(SessionPath, Sessionfilename, ChannelString));

            if (cached != null) {
                // Any state other than exactly "Success" shows the cached message with the row
                // count. For example, "No RTTM data found for 3 scores of 12".
                if(cached.State!="Success")
                rttmmessage = $"{cached.Messsage} of {cached.RttmCompletionRows.Count()}";
                else if (mobilechannel != null) {
                    bool remotechannelrttmstatus = true;
                    // The list holds the channel itself and then its partner. The flag is set
                    // again on each pass, so the partner, which comes last, decides the outcome. A
                    // null partner leaves the flag false.
                    foreach (var channel in paired_channels) {
                        if (channel == null) {
                            remotechannelrttmstatus = false;
                            continue;
                        }
                         SessionPath = Path.GetDirectoryName(session.FilePath);
                        Sessionfilename = Path.GetFileNameWithoutExtension(session.FilePath);
                        ChannelString = $"Channel {Convert.ToUInt32(channel.OriginalChannelIndex) + 1}";
                        cached = RttmCompletionCache.GetCached(Path.Combine(SessionPath, Sessionfilename, ChannelString));
                        if (cached != null && cached.State == "Success") {
                            remotechannelrttmstatus = true;
                        } else {
                            remotechannelrttmstatus = false;
                        }
                    }
                    // A successful pair shows nothing, and any failure on the partner side shows
                    // "Missing RF Data". A successful channel without a mobile partner also keeps
                    // the empty string.
                    if (remotechannelrttmstatus)
                    {
                        rttmmessage = "";
                    }
                    else
                    {
                        rttmmessage = "Missing RF Data"; ;
                    }


                }
            } else {
                rttmmessage = "No RF Data";
            }

            return rttmmessage;

            #endregion
        }
        /// <summary>
        /// Computes one channel's RF percentage, with its ExternalAndroidAudioTestDevice partner,
        /// as 100 minus the average missing share. The cache is read from the channel file's
        /// directory when that file exists. The percentage is recomputed after each channel, so the
        /// returned text reflects every channel scored so far. When no channel matches, the result
        /// is an empty string.
        /// </summary>
        private static string GetRttmStatus(this LoggingSessionFile session, uint index) {
            string RttmStatus = String.Empty;

            var RttmChannels = session.ChannelLoggers.Where(channel => !String.IsNullOrWhiteSpace(channel.ChannelMetaData.DeviceCode)).ToList();
            var RttmMessages = new string[RttmChannels.Count()];
            int rttmindex = 0;
            int Total = 0;
            var paired_channels = RttmChannels.Where(x => x.OriginalChannelIndex == index).ToList();
            //included paired test channels mobile to mobile
            var mobilechannel = RttmChannels.FirstOrDefault(x => x.TaskDescriptor.SelectedExternalDevice == ExternalDevice.ExternalAndroidAudioTestDevice && x.OriginalChannelIndex == index);
            if (mobilechannel != null) {
                paired_channels.Add(RttmChannels.FirstOrDefault(x => x.OriginalChannelIndex == mobilechannel.TaskDescriptor.ExternalDeviceChannelIndex));
            }

            foreach (var channel in paired_channels) {
                try {
                    var RttmPath = Path.GetDirectoryName(channel.FilePath);
                    Welsaro.Nomad.Data.RTTM.RttmCompletionCache cached;

                    if (!File.Exists(channel.FilePath))
                    {
                        string SessionPath = Path.GetDirectoryName(session.FilePath);
                        string Sessionfilename = Path.GetFileNameWithoutExtension(session.FilePath);
                        string ChannelString = $"Channel {Convert.ToUInt32(channel.OriginalChannelIndex) + 1}";

                        RttmPath = Path.Combine(SessionPath, Sessionfilename, ChannelString);
                    }
                    cached = RttmCompletionCache.GetCached(RttmPath);

                    if (cached != null) {
                        int Missingscores = 0;
                        if (!String.IsNullOrEmpty(cached.Messsage) && cached.State.ToUpper() == "INCOMPLETE") {
                            int TotalScores = 0;
                            TotalScores = cached.RttmCompletionRows.Count;
                            if (channel.TaskDescriptor.TaskType.IsVoiceQuality()) {
                                if (cached.Messsage.Contains("No RTTM data found for ")) {
                                    Missingscores = Convert.ToInt32(cached.Messsage.Replace("No RTTM data found for ", "").Replace("scores", "").Replace("score", ""));
                                }
                            } else {
                                if (cached.Messsage.Contains("No RTTM data found for ")) {
                                    Missingscores = Convert.ToInt32(cached.Messsage.Replace("No RTTM data found for ", "").Replace("cycles", "").Replace("cycle", ""));
                                }
                            }
                            RttmMessages[rttmindex] = $"Channel {channel.OriginalChannelIndex + 1} {cached.Messsage}";
                            Total = Total + ((100 * Missingscores) / TotalScores);
                        } else if (!String.IsNullOrEmpty(cached.Messsage) && cached.State.Contains("Error")) {
                            Total = Total + 100;
                        } else {
                            Total = Total + 0;
                        }
                    } else {
                        Total = Total + 100;
                    }
                    rttmindex++;
                } catch (Exception ex) {
                    Total = Total + 100;
                    rttmindex++;
                    LogTo.Error("Exception fetching rttm from cached file for status report", ex);
                }
                try {

                    // Example: the channel and its partner adding 25 and 0 give 100 - 25 / 2 = 88,
                    // returned as "88".
                    int StatusPercent = 100 - (Total / rttmindex);

                    if (StatusPercent < 0)
                        StatusPercent = 0;
                    RttmStatus = $"{StatusPercent}";


                } catch (Exception ex) {
                    RttmStatus = "RF Data - 0%";
                    LogTo.Error("Devide by zero error", ex);
                }
            }

            return RttmStatus;
        }

        /// <summary>
        /// A shorter version of GetChannelRttmMessage. It looks at one device-code channel by
        /// original index and ignores pairing. It returns an empty string when the channel has no
        /// device code or its cached state is "Success", "No RF Data" when there is no cache, and
        /// otherwise the cached message with "of" and the row count.
        /// </summary>
        public static string GetChannelRttmMessage1(this LoggingSessionFile session, uint index) {//Channel Text box view
            #region for each channel on the main view
            string rttmmessage = String.Empty;
            var rttcurrentchannel = session.ChannelLoggers.FirstOrDefault(channel => (!String.IsNullOrWhiteSpace(channel.ChannelMetaData.DeviceCode) && channel.OriginalChannelIndex == index));
            if (rttcurrentchannel == null)
            {
                return rttmmessage;
            }

            var RttmPath = Path.GetDirectoryName(rttcurrentchannel.FilePath);
            Welsaro.Nomad.Data.RTTM.RttmCompletionCache cached;
            // The cache location falls back to session directory\Channel N only when the channel's
            // own log file is missing.
            if (!File.Exists(rttcurrentchannel.FilePath))
            {
                string SessionPath = Path.GetDirectoryName(session.FilePath);
                string Sessionfilename = Path.GetFileNameWithoutExtension(session.FilePath);
                string ChannelString = $"Channel {Convert.ToUInt32(rttcurrentchannel.OriginalChannelIndex) + 1}";

                RttmPath = Path.Combine(SessionPath, Sessionfilename, ChannelString);
            }
            cached = RttmCompletionCache.GetCached(RttmPath);
            if (cached != null)
            {
                if(cached.State!="Success")
                rttmmessage = $"{cached.Messsage} of {cached.RttmCompletionRows.Count()}";
                
            }
            else
            {
                rttmmessage = "No RF Data";
            }

            return rttmmessage;

            #endregion
        }


        #endregion

        #region private methods

        /// <summary>
        /// Groups the logger's messages by the TaskID in their headers. The keys are ascending
        /// because the dictionary is sorted, and within each group the messages keep the order in
        /// which the logger enumerated them.
        /// </summary>
        private static SortedDictionary<int, List<IMessage>> GetMessagesPerCallCycle(TaskChannelLogger logger) {
			var sortedDictionary = new SortedDictionary<int, List<IMessage>>();
			// first reorganize the data by callCycle
			foreach (var message in logger.Messages) {
				int currentKey = (int) message.Header.TaskID;
				if (!sortedDictionary.ContainsKey((int) message.Header.TaskID)) {
					sortedDictionary.Add(currentKey, new List<IMessage> {message});
				} else {
					sortedDictionary[currentKey].Add(message);
				}
			}

			return sortedDictionary;
		}

		/// <summary>
		/// Joins the non-empty strings, one per line with a trailing line break each. Null and
		/// empty entries are skipped, so an array with nothing in it gives an empty string.
		/// </summary>
		private static string ConvertStringArrayToString(string[] array) {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			foreach (string value in array) {
				if (!string.IsNullOrEmpty(value))
					builder.AppendLine(value);
			}

			return builder.ToString();
            
		}
		#endregion
	}
}
