namespace Welsaro.Nomad.Data.Reports
{
    /// <summary>
    /// A file a report is made from. Its folder also holds the per-channel device monitor exports
    /// ("&lt;name&gt;_&lt;channel&gt;.xlsx/.xls/.csv") that WirelessMetrixPages copies in.
    /// </summary>
    public class ReportSourceFile
    {
        public ReportSourceFile(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; private set; }
    }
}
