/*
 * Builds a report from one file path by gathering every channel logger the file yields and passing
 * them all to a voice quality report. A logging session file is tested first and supplies its
 * loggers directly. A report source file supplies loggers from each of its channel files in turn.
 * A path matching neither form leaves the list empty, so the voice quality report still gets its
 * four channels, each with no sessions.
 */
using System.Collections.Generic;

using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Nomad.Data.LoggingSessions.Model;
using Welsaro.Nomad.Data.Reports;

namespace Welsaro.Nomad.ReportGenerator
{
    public class Report
    {
        #region Constructors

        public Report(string filePath)
        {                      
           var loggers = new List<TaskChannelLogger>();

           #region Source File Is Session

           // Checked before the report source form, so a path both tests accept is read as a
           // session.
           if (LoggingSessionFile.IsLoggingSessionFile(filePath))
           {
                var session = LoggingSessionFile.Parse(filePath);

                foreach (var logger in session.ChannelLoggers)
                {
                    loggers.Add(logger);
                }
           }

           #endregion

           #region Source File Is Report

           else if (ReportSourceFile.IsReportSourceFile(filePath))
           {
                var sourceFile = ReportSourceFile.Parse(filePath);

                // Loggers are appended channel file by channel file, keeping each file's own
                // order.
                foreach (var channel in sourceFile.ChannelFiles)
                {
                    foreach (var logger in channel.ChannelLoggers)
                    {
                        loggers.Add(logger);
                    }                    
                }
           }

           #endregion

           // The flat list is handed over whole; grouping by logical channel happens inside the
           // voice quality report.
           VQReport = new VoiceQualityReport(loggers);

        }

        #endregion

        #region Public Properties

        public VoiceQualityReport VQReport { get; private set; }

        public CallPerformanceReport CPReport { get; private set; }

        #endregion
    }
}
