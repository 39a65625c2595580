/*
 * One drop-down entry for an Excel report template: its id, alias and file extension.
 */
namespace Quaredex.DTO.ExcelReportTemplate
{
    public class ExcelReportTemplateDropDownEntryResponse
    {
        public int Id { get; set; }

        public string Alias { get; set; }

        public string FileExtension { get; set; }
    }
}
