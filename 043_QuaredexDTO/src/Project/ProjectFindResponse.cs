/*
 * Returns one page of ProjectSummary items together with a TotalResults count.
 */
namespace Quaredex.DTO.Project
{
    public class ProjectFindResponse
    {
        public int TotalResults { get; set; }
        public ProjectSummary[] Data { get; set; }
    }
}
