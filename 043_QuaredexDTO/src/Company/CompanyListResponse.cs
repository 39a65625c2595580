/*
 * One company row for a list, with audio servers and administrators as string arrays, plus a
 * report site id.
 */
namespace Quaredex.DTO.Company
{
    public class CompanyListResponse
    {
        public int Id { get; set; }

        public string OrgName { get; set; }

        public string[] AudioServers { get; set; }

        public string[] Administrators { get; set; }

        public string ReportSiteId { get; set; }
    }
}
