/*
 * Project lifecycle states. With no explicit values, Pipelined is 0 and Archived is 3.
 */
namespace Quaredex.DTO.Project
{
    public enum ProjectStatus
    {
        Pipelined,
        Active,
        Closed,
        Archived
    }
}
