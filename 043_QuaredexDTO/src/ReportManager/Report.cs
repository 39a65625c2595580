/*
 * Describes a report entry: id, owning organization, name, URL, default flag and area.
 */
namespace Quaredex.DTO.ReportManager
{
    public class Report
    {
        public int Id { get; set; }
        public string Organization { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public bool IsDefault { get; set; }
        public string Area { get; set; }
    }
}
