using System.Collections.Generic;

namespace OMS.Models.Shared.Common.Reports
{
    /// <summary>
    /// The named values a screen hands to the server with a workbook request (e.g. the account name
    /// and total shown in the export's header).
    /// </summary>
    public class ExportExcelReportModel
    {
        public Dictionary<string, object> Data { get; set; } = new Dictionary<string, object>();
    }
}
