/*
 * Copies the report's Watermark onto each page already in its Pages collection and always returns
 * true.
 */
using DevExpress.XtraReports.UI;

namespace OMS.Reports.Core.Helpers
{
    public static class ReportWatermarkHelper
    {
        public static bool AssignWatermarkToReport(XtraReport report)
        {
            foreach (var page in report.Pages)
            {
                page.AssignWatermark(report.Watermark);
            }

            return true;
        }
    }
}
