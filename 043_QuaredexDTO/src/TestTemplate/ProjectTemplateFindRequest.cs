/*
 * Search criteria for a project template: a name and a template path.
 */
namespace Quaredex.DTO.TestTemplate
{
    public class ProjectTemplateFindRequest
    {
        public string Name { get; set; }
        public string TemplatePath { get; set; }
    }
}
