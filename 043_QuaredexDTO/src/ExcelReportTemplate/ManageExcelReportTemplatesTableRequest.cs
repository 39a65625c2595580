/*
 * Search text for the Excel report template management table, under a lower-case property name.
 */
namespace Quaredex.DTO.ExcelReportTemplate
{
    public class ManageExcelReportTemplatesTableRequest
    {
        public string searchString { get; set; }
    }
}
