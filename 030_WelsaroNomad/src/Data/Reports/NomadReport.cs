using System.Collections.Generic;

namespace Welsaro.Nomad.Data.Reports
{
    /// <summary>
    /// The data a Nomad report is written from: its channels and the files they were read from.
    /// </summary>
    public class NomadReport
    {
        public NomadReport(IEnumerable<ReportSourceFile> sourceFiles, IEnumerable<NomadReportChannel> channels)
        {
            SourceFiles = new List<ReportSourceFile>(sourceFiles);
            Channels = new List<NomadReportChannel>(channels);
        }

        public List<ReportSourceFile> SourceFiles { get; private set; }

        public List<NomadReportChannel> Channels { get; private set; }
    }
}
