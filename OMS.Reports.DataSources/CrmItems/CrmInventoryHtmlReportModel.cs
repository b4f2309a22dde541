/*
 * Pairs an HTML string with a list of FileModel entries for a CRM inventory HTML report.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Storage;

namespace OMS.Reports.DataSources.CrmItems
{
    public class CrmInventoryHtmlReportModel
    {
        public string HtmlString { get; set; }

        public IList<FileModel> Files { get; set; }
    }
}
