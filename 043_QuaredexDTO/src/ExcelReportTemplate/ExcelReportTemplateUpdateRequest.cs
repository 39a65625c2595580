/*
 * The id of an Excel report template and the name to give it.
 */
namespace Quaredex.DTO.ExcelReportTemplate
{
    public class ExcelReportTemplateUpdateRequest
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
