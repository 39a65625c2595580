using System.Collections.Generic;
using System.Linq;
using Miroria.Components.Shared;
using SpreadsheetGear;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Nomad.Data.LoggingSessions.Model;
using Welsaro.Nomad.Data.Reports.Pages;

namespace Welsaro.Nomad.Data.Reports
{
    /// <summary>
    /// The Nomad report of a logging session: a report channel from each channel log, written by the
    /// report pages into a copy of the report template (Resources.Nomad_Template).
    /// </summary>
    public static class SessionReport
    {
        /// <summary>
        /// Writes the session's report workbook to outputFilePath, replacing the file. The session
        /// file is the report's source file, so device monitor exports beside it
        /// ("&lt;session&gt;_&lt;channel&gt;.xlsx/.xls/.csv") are copied in after the analysis page, trimmed
        /// and analysed against the session's scores.
        /// </summary>
        public static void SaveWorkbook(LoggingSessionFile session, string outputFilePath, bool useLocalTime)
        {
            var sourceFile = new ReportSourceFile(session.FilePath);
            sourceFile.ChannelFiles.Add(session);
            var report = new NomadReport(new[] { sourceFile }, session.ChannelLoggers.Select(GetReportChannel));

            var workbook = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(Resources.Nomad_Template);
            SharedCompnentInfo.Instance.WMSheetsAvailable = false;
            var pages = new NomadReportPageBase[]
            {
                new DeviceOverviewPage(report, useLocalTime),
                new DevicePerformanceReportPage(report, useLocalTime),
                new MosDataEntryPage(report, useLocalTime),
                new CPVQData(report, useLocalTime),
                new DelayMeasurementsPage(report, useLocalTime),
                new DelayPerformancePage(report, useLocalTime),
                new WirelessMetrixPages(report, useLocalTime)
            };
            foreach (var page in pages)
            {
                page.OutputDataToWorkbook(workbook);
            }
            if (SharedCompnentInfo.Instance.WMSheetsAvailable)
            {
                WirelessMetrixPages.RemoveBadColumns(workbook, useLocalTime);
                WirelessMetrixPages.Calculate(workbook, useLocalTime, GetChannelPairs(session));
            }

            workbook.SaveAs(outputFilePath, FileFormat.OpenXMLWorkbook);
        }

        /// <summary>
        /// Each mobile channel whose task runs against a base task on a local channel, with that channel.
        /// </summary>
        private static List<ChannelPair> GetChannelPairs(LoggingSessionFile session)
        {
            return session.ChannelLoggers
                .Where(logger => logger.TaskDescriptor is MobileAQTaskDescriptor && logger.TaskDescriptor.SelectedExternalDevice == ExternalDevice.LocalBase)
                .Select(logger => new ChannelPair
                {
                    MobileSideChannelIndex = (int)logger.ChannelMetaData.LogicalChannelIndex,
                    BaseSiteChannelIndex = (int)logger.TaskDescriptor.ExternalDeviceChannelIndex
                }).ToList();
        }

        /// <summary>
        /// The channel's device, numbers, levels, task settings (task type, external device) and
        /// messages, with its figures calculated.
        /// </summary>
        private static NomadReportChannel GetReportChannel(TaskChannelLogger logger)
        {
            var metaData = logger.ChannelMetaData;
            var channel = new NomadReportChannel(metaData.LogicalChannelIndex)
            {
                Make = metaData.Make,
                Model = metaData.Model,
                Role = metaData.Role,
                HardwareID = metaData.HardwareID,
                Adapter = metaData.Adapter,
                NumberToDial = metaData.NumberToDial,
                NumberDialingFrom = metaData.NumberDialingFrom,
                InputLevel = metaData.InputLevel,
                OutputLevel = metaData.OutputLevel,
                TaskMetaData = logger.TaskDescriptor.MetaData
            };
            channel.MessageList.AddRange(logger.Messages);
            channel.CalculateValues();
            return channel;
        }
    }
}
