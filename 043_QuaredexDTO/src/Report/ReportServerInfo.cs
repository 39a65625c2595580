/*
 * Holds the API user name and password, REST API version and URL of a report server.
 */
namespace Quaredex.DTO.Report
{
    public class ReportServerInfo
    {
        public string ApiReportUser { get; set; }
        public string ApiReportUserPassword { get; set; }
        public string restAPIVersion { get; set; }
        public string Url { get; set; }
    }
}
