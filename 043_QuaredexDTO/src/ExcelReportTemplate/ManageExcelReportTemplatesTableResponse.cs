/*
 * One row of the Excel report template management table: id, name, uploader and a nullable
 * creation date. It also holds per-row flags that say whether the row may be edited or deleted.
 */
using System;

namespace Quaredex.DTO.ExcelReportTemplate
{
    public class ManageExcelReportTemplatesTableResponse
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string UploadedBy { get; set; }

        public DateTime? CreatedDate { get; set; }

        public bool CanEdit { get; set; }

        public bool CanDelete { get; set; }
    }
}
