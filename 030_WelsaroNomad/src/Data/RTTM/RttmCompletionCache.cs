/*
 * Saves the result of one channel's RTTM completion as XML in the channel folder and reads such
 * files back for reports. Cache builds rows from each call's messages and deletes earlier copies
 * of both files first. It writes the per-call rows to rttm.xml and, for some QoS task types,
 * downlink MOS summary rows to rttm_vq.xml. GetCached reads one channel's rttm.xml, and the two
 * GetMergedRows methods search a session folder tree and join the rows of every file with the
 * matching name. Every read goes through GetCachedByFullFilePath, which returns null when the file
 * is missing or cannot be read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Nomad.Logging;
using Welsaro.Nomad.Data.LoggingSessions.Completion;

namespace Welsaro.Nomad.Data.RTTM
{
    /// <summary>
    /// One instance of this class is the root object of each XML file; Cache fills two separate
    /// instances, one per file.
    /// </summary>
    [Serializable]
    [XmlRoot("RttmCompletion")]
    public class RttmCompletionCache
    {

        public static readonly log4net.ILog LogTo = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        
        [XmlArray("RttmCompletionRows")]
        [XmlArrayItem("RttmCompletionRow")]
        public List<RttmCompletionRow> RttmCompletionRows = new List<RttmCompletionRow>();

        
        /// <summary>
        /// XmlSerializer uses the public member name as the element name, so renaming this property
        /// changes the XML and stops older files from filling it on read.
        /// </summary>
        public string Messsage { get; set; }

        public string State { get; set; }

        /// <summary>
        /// Returns true when rttm.xml was written and either holds at least one row or the task is
        /// VoiceQuality or VoiceQualityPostCall. Returns false when writing fails or when other
        /// task types produce no rows. The result of writing rttm_vq.xml has no effect on the
        /// return value.
        /// </summary>
        public static Boolean Cache(RttmCompletion rttmCompletion,
            TaskChannelLogger channelLogger,
            string channelFolderPath)
        {
            // These two flags let voice quality tasks count as recorded even when no call rows
            // exist.
            Boolean isVqTask = channelLogger.TaskDescriptor.TaskType == TaskType.VoiceQuality;
            Boolean isVqPostCallTask = channelLogger.TaskDescriptor.TaskType == TaskType.VoiceQualityPostCall;
            Boolean record;

            RttmCompletionCache cache = new RttmCompletionCache
            {
                Messsage = rttmCompletion.Message,
                State = rttmCompletion.State.ToString()
            };
            // Shares Message and State with the main cache but only receives the downlink MOS
            // summary rows gathered below.
            RttmCompletionCache mosSummaryVqCache = new RttmCompletionCache
            {
                Messsage = rttmCompletion.Message,
                State = rttmCompletion.State.ToString()
            };
            string fileName = Path.Combine(channelFolderPath, "rttm.xml");
            string fileNameVqMosSummary = Path.Combine(channelFolderPath, "rttm_vq.xml");

            // Only IOException is caught here; it is logged and the method goes on, because the
            // StreamWriter calls below overwrite the files anyway.
            try
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                if (File.Exists(fileNameVqMosSummary))
                {
                    File.Delete(fileNameVqMosSummary);
                }
            }
            catch (System.IO.IOException ex)
            {
                LogTo.Error("Error: rttm completion in progress; message:" + ex.Message);
            }
            
            if (rttmCompletion != null && rttmCompletion.CallMessages != null && rttmCompletion.CallMessages.Any())
            {
                foreach (var callMessages in rttmCompletion.CallMessages)
                {
                    // A call entry adds a row only when it has NomadMessages and a non-null
                    // CallResultMessage.
                    if (callMessages != null && callMessages.NomadMessages != null)
                    {
                        //Add the call
                        if (!(callMessages.CallResultMessage == null))
                        {
                            // LastOrDefault picks the latest match, so if a call holds two CDR
                            // results, the later one is used.
                            var callMessage = callMessages.NomadMessages.LastOrDefault(m => m is CallResultWithCDRMessage);
                            CallResultWithCDRMessage callResultWithCdr = null;
                            if (callMessage != null)
                            {
                                callResultWithCdr = (CallResultWithCDRMessage)callMessage;
                            }

                            var message = callMessages.NomadMessages.LastOrDefault(m => m is CallResultMessageBase);
                            CallResultMessageBase callResult = null;
                            if (message != null)
                            {
                                callResult = (CallResultMessageBase)message;
                            }
                            // Falls back to the CallResultMessage property only when neither
                            // result type appears among the NomadMessages.
                            if (callResultWithCdr == null && callResult == null && callMessages.CallResultMessage is CallResultMessageBase)
                            {
                                callResult = callMessages.CallResultMessage as CallResultMessageBase;
                            }
                            try
                            {
                                //mos summary
                                RttmCompletionRow mosSummary = null;
                                RttmCompletionRow uutMosSummary = null;

                                // Row source in order of preference: the CDR result, then the
                                // plain call result, then CallResultMessage cast with "as" to
                                // MOSResultBaseMessage, which passes null when it is not that
                                // type.
                                if (callResultWithCdr != null)
                                {
                                    mosSummary = new RttmCompletionRow(callResultWithCdr, callMessages, channelLogger);
                                }
                                else if (callResult != null)
                                {
                                    mosSummary = new RttmCompletionRow(callResult, callMessages, channelLogger);
                                }
                                else
                                {
                                    mosSummary = new RttmCompletionRow(callMessages.CallResultMessage as MOSResultBaseMessage, callMessages, channelLogger);
                                }

                                // Each call that gets this far adds exactly one row here. If the
                                // row constructor throws, the catch below logs the error and the
                                // call adds nothing.
                                cache.RttmCompletionRows.Add(mosSummary);

                                List<IMessage> mosSummariesForUUT = callMessages.NomadMessages.Where(m => m is MOSResultBaseMessage).ToList();
                                if (mosSummariesForUUT != null && mosSummariesForUUT.Any())
                                {
                                    // Only the seamlessQoS, seamlessQoSPostCall and
                                    // VQPerceptualQoS task types add rows to the VQ cache.
                                    if (channelLogger.TaskDescriptor.TaskType == TaskType.seamlessQoSPostCall || channelLogger.TaskDescriptor.TaskType == TaskType.VQPerceptualQoS || channelLogger.TaskDescriptor.TaskType == TaskType.seamlessQoS)
                                    {
                                        foreach (var item in mosSummariesForUUT)
                                        {
                                            var scm = (MOSResultBaseMessage)item;
                                            // Each downlink MOS summary message becomes its own
                                            // row, so one call can add several VQ rows, or none.
                                            if (scm is MOSSummaryResultBaseMessage && scm.TransferDirection == AudioTransferDirection.Downlink)
                                            {
                                                uutMosSummary = new RttmCompletionRow(scm, callMessages, channelLogger);
                                                mosSummaryVqCache.RttmCompletionRows.Add(uutMosSummary);
                                            }
                                        }
                                    }
                                }


                            }
                            catch (Exception ex)
                            {
                                // An error for one call is logged and the loop moves on to the
                                // next call. Rows already added for that call stay in the cache.
                                LogTo.Error("Unable to Corelate Data", ex);
                            }

                        }
                    }
                }
            }

            try
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(RttmCompletionCache));
                // StreamWriter creates the file or overwrites an existing one.
                using (TextWriter writer = new StreamWriter(fileName))
                {
                    mySerializer.Serialize(writer, cache);
                    record = true;
                    // The file has already been written at this point; only the return value
                    // depends on whether rows exist.
                    if (!cache.RttmCompletionRows.Any() && !isVqTask && !isVqPostCallTask)
                    {
                        record = false;
                    }
                }
            }
            catch(Exception ex)
            {
                LogTo.Error(ex.ToString());
                // Any serialization or I/O failure reports the completion as not recorded.
                record = false;
            }
            try
            {
                // rttm_vq.xml is always written, even with zero rows, and errors here are only
                // logged.
                XmlSerializer mySerializer = new XmlSerializer(typeof(RttmCompletionCache));
                using (TextWriter writer = new StreamWriter(fileNameVqMosSummary))
                {
                    mySerializer.Serialize(writer, mosSummaryVqCache);
                }
            }
            catch (Exception ex)
            {
                LogTo.Error(ex.ToString());
            }

            return record;
        }

        /// <summary>
        /// Builds the path with a "/" separator instead of Path.Combine. Returns null when the
        /// channel has no rttm.xml.
        /// </summary>
        public static RttmCompletionCache GetCached(string channelFolderPath)
        {
            return GetCachedByFullFilePath(string.Format("{0}/rttm.xml", channelFolderPath));
        }

        /// <summary>
        /// Searches every subfolder of the session for rttm.xml and appends each file's rows in the
        /// order Directory.GetFiles returns them. Files that are missing or fail to read give null
        /// and are skipped. A session folder that does not exist gives an empty list.
        /// </summary>
        public static List<RttmCompletionRow> GetMergedRowsForReport(string nomadSessionFolderPath)
        {
            List<RttmCompletionRow> mergedRows = new List<RttmCompletionRow>();
            if (!System.IO.Directory.Exists(nomadSessionFolderPath)) { return mergedRows; }
            foreach (var fileName in System.IO.Directory.GetFiles(nomadSessionFolderPath, "rttm.xml", SearchOption.AllDirectories))
            {
                var cached = GetCachedByFullFilePath(fileName);
                if (cached != null)
                {
                    mergedRows.AddRange(cached.RttmCompletionRows);
                }
            }
            return mergedRows;
        }

        /// <summary>
        /// Works the same way as GetMergedRowsForReport but reads the rttm_vq.xml files.
        /// </summary>
        public static List<RttmCompletionRow> GetMergedRowsForReportVQ(string nomadSessionFolderPath)
        {
            List<RttmCompletionRow> mergedRows = new List<RttmCompletionRow>();
            if (!Directory.Exists(nomadSessionFolderPath)) { return mergedRows; }
            foreach (var fileName in Directory.GetFiles(nomadSessionFolderPath, "rttm_vq.xml", SearchOption.AllDirectories))
            {
                var cached = GetCachedByFullFilePath(fileName);
                if (cached != null)
                {
                    mergedRows.AddRange(cached.RttmCompletionRows);
                }
            }
            return mergedRows;
        }


        /// <summary>
        /// Reading has a side effect: it creates the file's folder if that folder is missing. Any
        /// exception is logged and gives null, so callers must check the result for null.
        /// </summary>
        private static RttmCompletionCache GetCachedByFullFilePath(string filePath)
        {
            RttmCompletionCache cache = null;
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                }
                if (File.Exists(filePath))
                {
                    // Construct an instance of the XmlSerializer with the type
                    // of object that is being deserialized.
                    XmlSerializer mySerializer = new XmlSerializer(typeof(RttmCompletionCache));
                    // Deserialization replaces the default row list with the rows stored in the
                    // file.
                    using (TextReader reader = new StreamReader(filePath))
                    {
                        // Call the Deserialize method and cast to the object type.
                        cache = (RttmCompletionCache)mySerializer.Deserialize(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("Error Caching Rttm", ex);
            }
            return cache;
        }
    }
}
