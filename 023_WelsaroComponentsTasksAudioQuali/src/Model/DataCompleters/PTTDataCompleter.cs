/*
 * Completes PTT audio-quality logs by pairing a channel's log with its peer's log. CompleteData
 * with a list finds the peer through ExternalDeviceChannelIndex. Merge picks slave logs that share
 * the master's scenario and logical channel index and passes each pair to the master/slave
 * CompleteData. Completion relies on CompleteVQData, which swaps local uplink MOS results for the
 * peer's downlink P862 results relabelled as uplink. It also relies on CompleteLatencyData, which
 * pairs local first-packet events with remote PTT_DOWN events into latency messages. Scenario and
 * selected device decide whether data is completed, left Incomplete, or reported as an Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.PTT;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Data;
using Miroria.Components.Hardware;
using IMessage = Welsaro.Components.Messages.IMessage;

namespace Welsaro.Components.Tasks.AudioQuality.Model.DataCompleters {
    public static class PTTDataCompleter {
        /// <summary>
        /// Half-width of the window used by AreTimesMatching: two timestamps match only when they
        /// are less than 10 seconds apart in either direction.
        /// </summary>
        private const int PTT_TIME_WINDOW_SECONDS = 10;

        /// <summary>
        /// Completes one channel's log against the other loggers. Contact scenarios continue by
        /// external device and role, and group calls are always left Incomplete. Call-setup-time
        /// and latency scenarios need nothing and return Complete, and any other scenario gives an
        /// Error naming it.
        /// </summary>
        public static DataCompletionResult CompleteData(AQPTTTaskDescriptor taskDescriptor,
                                                        TaskChannelLogger logger,
                                                        List<TaskChannelLogger> allLoggers) {
            switch (taskDescriptor.Scenario) {
                case PTTScenario.CONTACT_MOBILITY:
                case PTTScenario.CONTACT_STATIONARY:
                    return CompleteContactData(taskDescriptor, logger, allLoggers);
                case PTTScenario.GROUP_CALL:
                    return CompleteGroupData(taskDescriptor, logger, allLoggers);
                case PTTScenario.CALL_SETUP_TIME:
                case PTTScenario.LATENCY:
                    return new DataCompletionResult(CompletionState.Complete, string.Empty);
                default:
                    return new DataCompletionResult(CompletionState.Error, "Cannot complete data for PTT task scenario " + taskDescriptor.Scenario);
            }
        }

        /// <summary>
        /// Completes a master log directly from one slave log, without any device or role checks.
        /// Contact scenarios get both the VQ and latency steps and return Complete. Call-setup-time
        /// and latency scenarios return Complete with the logs untouched.
        /// </summary>
        public static DataCompletionResult CompleteData(AQPTTTaskDescriptor taskDescriptor,
                                                        TaskChannelLogger masterLog,
                                                        TaskChannelLogger slaveLog) {
            switch (taskDescriptor.Scenario) {
                case PTTScenario.CONTACT_MOBILITY:
                case PTTScenario.CONTACT_STATIONARY:
                    CompleteVQData(taskDescriptor, masterLog, slaveLog);
                    CompleteLatencyData(taskDescriptor, masterLog, slaveLog);
                    return new DataCompletionResult(CompletionState.Complete, string.Empty);
                case PTTScenario.GROUP_CALL:
                    CompleteVQData(taskDescriptor, masterLog, slaveLog);
                    break;
                case PTTScenario.CALL_SETUP_TIME:
                case PTTScenario.LATENCY:
                    return new DataCompletionResult(CompletionState.Complete, string.Empty);
            }
            // Reached by every scenario that has no return of its own above.
            return new DataCompletionResult(CompletionState.Error, "Cannot complete data for PTT task scenario " + taskDescriptor.Scenario);
        }

        /// <summary>
        /// Returns Incomplete without reading its arguments, so a group-call log is never completed
        /// from a single channel here.
        /// </summary>
        private static DataCompletionResult CompleteGroupData(AQPTTTaskDescriptor taskDescriptor,
                                                              TaskChannelLogger logger,
                                                              List<TaskChannelLogger> allLoggers) {
            return new DataCompletionResult(CompletionState.Incomplete, "This file must be merged with a remote target");
        }

        /// <summary>
        /// Local source or target devices are completed at once from the list. Remote devices
        /// return Incomplete with a message naming the kind of channel to merge with. Any other
        /// device is routed by DeviceRole to the source or target helper. A null result from those
        /// helpers, or a role that is neither, ends in the Error below.
        /// </summary>
        private static DataCompletionResult CompleteContactData(AQPTTTaskDescriptor taskDescriptor,
                                                                TaskChannelLogger logger,
                                                                List<TaskChannelLogger> allLoggers) {
            DataCompletionResult result = null;
            switch (taskDescriptor.SelectedExternalDevice) {
                case ExternalDevice.PTT_LOCAL_SOURCE:
                case ExternalDevice.PTT_LOCAL_TARGET:
                    CompleteVQData(taskDescriptor, logger, allLoggers);
                    CompleteLatencyData(taskDescriptor, logger, allLoggers);
                    return new DataCompletionResult(CompletionState.Complete, string.Empty);
                case ExternalDevice.PTT_REMOTE_TARGET:
                    return new DataCompletionResult(CompletionState.Incomplete, "This file must be merged with a remote target channel");
                case ExternalDevice.PTT_REMOTE_SOURCE:
                    return new DataCompletionResult(CompletionState.Incomplete, "This file must be merged with a remote source channel");
                default:
                    switch (taskDescriptor.DeviceRole) {
                        case PTTRole.SOURCE:
                            result = CompleteContactSourceData(taskDescriptor, logger, allLoggers);
                            break;
                        case PTTRole.TARGET:
                            result = CompleteContactTargetData(taskDescriptor, logger, allLoggers);
                            break;
                    }
                    if (result != null) return result;
                    break;
            }

            return new DataCompletionResult(CompletionState.Error, "Failed to match device role");
        }

        /// <summary>
        /// Completes for PTT_LOCAL_SOURCE, returns Incomplete for PTT_REMOTE_SOURCE and returns
        /// null for any other device, which the caller turns into an Error.
        /// </summary>
        private static DataCompletionResult CompleteContactSourceData(AQPTTTaskDescriptor taskDescriptor,
                                                                      TaskChannelLogger logger,
                                                                      List<TaskChannelLogger> allLoggers) {
            switch (taskDescriptor.SelectedExternalDevice) {
                case ExternalDevice.PTT_LOCAL_SOURCE:
                    CompleteVQData(taskDescriptor, logger, allLoggers);
                    CompleteLatencyData(taskDescriptor, logger, allLoggers);
                    return new DataCompletionResult(CompletionState.Complete, string.Empty);
                case ExternalDevice.PTT_REMOTE_SOURCE:
                    return new DataCompletionResult(CompletionState.Incomplete, "This file must be merged with a remote target channel");
            }
            return null;
        }

        /// <summary>
        /// Target counterpart of the source helper: completes for PTT_LOCAL_TARGET, returns
        /// Incomplete for PTT_REMOTE_TARGET and returns null otherwise.
        /// </summary>
        private static DataCompletionResult CompleteContactTargetData(AQPTTTaskDescriptor taskDescriptor,
                                                                      TaskChannelLogger logger,
                                                                      List<TaskChannelLogger> allLoggers) {
            switch (taskDescriptor.SelectedExternalDevice) {
                case ExternalDevice.PTT_LOCAL_TARGET:
                    CompleteVQData(taskDescriptor, logger, allLoggers);
                    CompleteLatencyData(taskDescriptor, logger, allLoggers);
                    return new DataCompletionResult(CompletionState.Complete, string.Empty);
                case ExternalDevice.PTT_REMOTE_TARGET:
                    return new DataCompletionResult(CompletionState.Incomplete, "This file must be merged with a remote source channel");
            }
            return null;
        }

        /// <summary>
        /// Replaces this log's uplink MOS results with the peer's downlink P862 results relabelled
        /// as uplink. Example: a local uplink result A, a peer downlink result B and a peer uplink
        /// result C leave the log without A and with a copy of B marked Uplink, while C is ignored.
        /// </summary>
        private static void CompleteVQData(AQPTTTaskDescriptor taskDescriptor,
                                           TaskChannelLogger logger,
                                           List<TaskChannelLogger> allLoggers) {
            // Removals and additions are collected first and applied after both message sets have
            // been read, so the logger is not changed while its messages are being enumerated.
            List<MOSSummaryResultBaseMessage> localMessages = new List<MOSSummaryResultBaseMessage>();
            List<MOSSummaryResultBaseMessage> foreignMessages = new List<MOSSummaryResultBaseMessage>();
            IEnumerable<MOSSummaryResultBaseMessage> localResults = logger.GetMessages<MOSSummaryResultBaseMessage>();
            IEnumerable<P862SummaryResultMessage> foreignResults = GetForeignLogger(taskDescriptor, allLoggers).GetMessages<P862SummaryResultMessage>();
            // add all local results to ignore list (N/A for PTT task so will be Local Uplink type)
            if (localResults.Count() > 0) {
                foreach (var mOSResultBaseMessage in localResults) {
                    var msg = mOSResultBaseMessage;
                    // Only uplink results are removed; local results in other directions stay in
                    // the log.
                    if (msg.TransferDirection ==  AudioTransferDirection.Uplink){
                        localMessages.Add(msg);
                    }
                }
            }
            // filter all remote results to remote target (received files)
            foreach (var msg in foreignResults) {
                if (msg.TransferDirection == AudioTransferDirection.Downlink) {
                    // The copy keeps the peer's header, cycle number, timestamp, score, gain,
                    // level, file name and classification, and passes 0 as the last argument.
                    foreignMessages.Add(new P862SummaryResultMessage(msg.Header, msg.CycleNumber, msg.TimeStampUTC,
                                        AudioTransferDirection.Uplink,
                                        msg.Score, msg.InsGain, msg.HardwareAudioLevel, msg.FileName, msg.Classification, 0d));
                }
            }

            foreach (var message in localMessages) {
                logger.RemoveMessage(message);
            }

            foreach (var message in foreignMessages) {
                logger.AddMessage(message);
            }
        }

        /// <summary>
        /// Master/slave form of the VQ step. Unlike the list form, it also queues the slave's own
        /// uplink P862 results for RemoveMessage on the master log, alongside the master's uplink
        /// MOS results.
        /// </summary>
        private static void CompleteVQData(AQPTTTaskDescriptor taskDescriptor,
                                           TaskChannelLogger masterLog,
                                           TaskChannelLogger slaveLog) {
            List<MOSSummaryResultBaseMessage> localMessages = new List<MOSSummaryResultBaseMessage>();
            List<MOSSummaryResultBaseMessage> foreignMessages = new List<MOSSummaryResultBaseMessage>();
            IEnumerable<MOSSummaryResultBaseMessage> localResults = masterLog.GetMessages<MOSSummaryResultBaseMessage>();
            IEnumerable<P862SummaryResultMessage> remoteResults = slaveLog.GetMessages<P862SummaryResultMessage>();
            // add all local results to ignore list
            if (localResults.Count() > 0) {
                foreach (var mOSResultBaseMessage in localResults) {
                    var msg = mOSResultBaseMessage;
                    if (msg.TransferDirection == AudioTransferDirection.Uplink) {
                        localMessages.Add(msg);
                    }
                }
            }
            // filter all remote results to local results for uplink
            foreach (P862SummaryResultMessage  message in remoteResults) {
                // Results in any other direction are neither removed nor copied.
                switch (message.TransferDirection) {
                     case AudioTransferDirection.Uplink:
                        localMessages.Add(message);
                        break;
                    case AudioTransferDirection.Downlink:
                        foreignMessages.Add(new P862SummaryResultMessage(message.Header, message.CycleNumber, message.TimeStampUTC,
                                            AudioTransferDirection.Uplink,
                                            message.Score, message.InsGain, message.HardwareAudioLevel, message.FileName, message.Classification, 0d));
                        break;
                }
            }

            foreach (var message in localMessages) {
                masterLog.RemoveMessage(message);
            }

            foreach (var message in foreignMessages) {
                masterLog.AddMessage(message);
            }
        }

        /// <summary>
        /// Produces latency results from local TARGET_FIRST_PKT_RCVD events and remote PTT_DOWN
        /// events that lie within the time window. Each call-accepted event is used at most once.
        /// </summary>
        private static void CompleteLatencyData(AQPTTTaskDescriptor taskDescriptor,
                                                TaskChannelLogger logger,
                                                List<TaskChannelLogger> allLoggers) {
            // Local events come from this log, and remote ones come from the peer found by
            // GetForeignLogger.
            IEnumerable<PTTEventMessage> localPttMessages = logger.GetMessages<PTTEventMessage>();
            IEnumerable<PTTEventMessage> remotePttMessages = GetForeignLogger(taskDescriptor, allLoggers).GetMessages<PTTEventMessage>();

            // With no PTT events on either side there is nothing to pair, so the log is left
            // unchanged.
            if (localPttMessages.Count() <= 0 || remotePttMessages.Count() <= 0) {
                return;
            }

            IEnumerable<PTTEventMessage> localFirstPacketEvents = localPttMessages.Where(e => e.EventType == PTTEvent.TARGET_FIRST_PKT_RCVD);
            IEnumerable<PTTEventMessage> remotePTTDownEvents = remotePttMessages.Where(e => e.EventType == PTTEvent.PTT_DOWN);

            // Each remote PTT_DOWN is wrapped in a PTHEvents holder that records the first-packet
            // event it has been paired with.
            List<PTHEvents> remoteMatchingMessages = new List<PTHEvents>();
            foreach (var pttEventMessage in remotePTTDownEvents) {
                remoteMatchingMessages.Add(new PTHEvents(pttEventMessage));
            }

            foreach (var firstPacketEvent in localFirstPacketEvents) {
                // FirstOrDefault takes the first PTT_DOWN in list order that falls within the
                // window. If that one is already paired, the first-packet event is dropped and no
                // later PTT_DOWN is tried. Example: a PTT_DOWN at 0 s with first packets at 3 s
                // and 5 s gives one latency message, for the 3 s packet.
                PTHEvents matchingEvents = remoteMatchingMessages.FirstOrDefault(e => AreTimesMatching(firstPacketEvent.TimeStampUTC, e.PTTDownMessage.TimeStampUTC));
                if (matchingEvents != null && matchingEvents.FirstPacketMessage == null) {
                    // Add the First Packet message
                    matchingEvents.FirstPacketMessage = firstPacketEvent;
                    // Make the latency message and add it to the logger
                    logger.AddMessage(matchingEvents.GetLatencyMessage(firstPacketEvent.Header, firstPacketEvent.ItemID));
                }
            }
        }

        /// <summary>
        /// Same pairing as the list form, but it reads first-packet events from the master log and
        /// PTT_DOWN events from the slave log. Each latency message is added to the master log.
        /// </summary>
        private static void CompleteLatencyData(AQPTTTaskDescriptor taskDescriptor,
                                                TaskChannelLogger masterLog,
                                                TaskChannelLogger slaveLog) {
            IEnumerable<PTTEventMessage> localPttMessages = masterLog.GetMessages<PTTEventMessage>();
            IEnumerable<PTTEventMessage> remotePttMessages = slaveLog.GetMessages<PTTEventMessage>();
            
            if (localPttMessages.Count() <= 0 || remotePttMessages.Count() <= 0) {
                return;
            }

            IEnumerable<PTTEventMessage> localFirstPacketEvents = localPttMessages.Where(e => e.EventType == PTTEvent.TARGET_FIRST_PKT_RCVD);
            IEnumerable<PTTEventMessage> remotePTTDownEvents = remotePttMessages.Where(e => e.EventType == PTTEvent.PTT_DOWN);

            List<PTHEvents> remoteMatchingMessages = new List<PTHEvents>();
            foreach (var pttEventMessage in remotePTTDownEvents) {
                remoteMatchingMessages.Add(new PTHEvents(pttEventMessage));
            }

            foreach (var firstPacketEvent in localFirstPacketEvents) {
                PTHEvents matchingEvents = remoteMatchingMessages.FirstOrDefault(e => AreTimesMatching(firstPacketEvent.TimeStampUTC, e.PTTDownMessage.TimeStampUTC));
                if (matchingEvents != null && matchingEvents.FirstPacketMessage == null) {
                    // Add the First Packet message
                    matchingEvents.FirstPacketMessage = firstPacketEvent;
                    // Make the latency message and add it to the logger
                    masterLog.AddMessage(matchingEvents.GetLatencyMessage(firstPacketEvent.Header, firstPacketEvent.ItemID));
                }
            }
        }

        /// <summary>
        /// Merges every matching slave log into a master source log. A master without a PTT
        /// descriptor, or with no matching slaves, returns Complete with nothing changed. The
        /// per-slave CompleteData results are not inspected, so only an exception produces an
        /// Error.
        /// </summary>
        public static DataCompletionResult Merge(TaskChannelLogger masterFile,
                                                 List<TaskChannelLogger> loggers) {
            try {
                uint masterChannelIndex = masterFile.ChannelMetaData.LogicalChannelIndex;
                AQPTTTaskDescriptor masterPTTTD = masterFile.TaskDescriptor as AQPTTTaskDescriptor;
                if (masterPTTTD == null) {
                    return new DataCompletionResult(CompletionState.Complete, string.Empty);
                }

                // The thrown exception is caught below, so callers receive an Error result
                // carrying this message rather than the exception.
                if (masterPTTTD.UnitRole != PTTRole.SOURCE) {
                    throw new Exception("Master file must have a device role of SOURCE");
                }

                // A slave must have a PTT descriptor with the master's scenario and the same
                // logical channel index as the master.
                IEnumerable<TaskChannelLogger> slaves = loggers.Where(l => l.TaskDescriptor is AQPTTTaskDescriptor 
                                                                               && (l.TaskDescriptor as AQPTTTaskDescriptor).Scenario == masterPTTTD.Scenario
                                                                               && l.ChannelMetaData.LogicalChannelIndex == masterChannelIndex);
                if (slaves.Count() <= 0) {
                    return new DataCompletionResult(CompletionState.Complete, string.Empty);
                }

                foreach (TaskChannelLogger slave in slaves) {
                    CompleteData(masterPTTTD, masterFile, slave);
                }

                return new DataCompletionResult(CompletionState.Complete, string.Empty);
            } catch (Exception e) {
                // The full exception text, including the stack trace, goes to the log, while only
                // the message goes into the result.
                LogTo.Error(e.ToString());
                return new DataCompletionResult(CompletionState.Error, e.Message);
            }
        }

        /// <summary>
        /// Returns the seconds from time1 to time2, or float.MaxValue when time2 is earlier.
        /// Example: time2 2.5 s after time1 gives 2.5, and time2 1 s before gives float.MaxValue.
        /// </summary>
        private static float GetTimeDeltaInSeconds (DateTime time1,
                                                    DateTime time2) {
            if (time2 < time1) return float.MaxValue;
            return (float)(time2 - time1).TotalSeconds;
        }

        private static bool AreTimesMatching (DateTime time1,
                                            DateTime time2) {
            // Both bounds are strict, so events exactly 10 seconds apart do not match, while
            // events 9.9 seconds apart in either order do.
            if (time1 - TimeSpan.FromSeconds(PTT_TIME_WINDOW_SECONDS) < time2
                && time1 + TimeSpan.FromSeconds(PTT_TIME_WINDOW_SECONDS) > time2) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Returns the first logger whose logical channel index equals the descriptor's
        /// ExternalDeviceChannelIndex, or null when none does.
        /// </summary>
        private static TaskChannelLogger GetForeignLogger(AQPTTTaskDescriptor taskDescriptor,
                                                          List<TaskChannelLogger> loggers) {
            return loggers.FirstOrDefault(l => l.ChannelMetaData.LogicalChannelIndex == taskDescriptor.ExternalDeviceChannelIndex);
        }

        /// <summary>
        /// Named after this class; the format string leaves a trailing space after the name.
        /// </summary>
        private static log4net.ILog LogTo = log4net.LogManager.GetLogger(string.Format("{0} ", typeof(PTTDataCompleter).Name));
    }
}
