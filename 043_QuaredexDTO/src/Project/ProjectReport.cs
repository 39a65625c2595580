/*
 * A link to a project report: its id, URL, caption and whether it is the default.
 */
namespace Quaredex.DTO.Project
{
    public class ProjectReport
    {
        public int Id { get; set; }
        public string Url { get; set; }
        public string Caption { get; set; }
        public bool IsDefault { get; set; }
    }
}
