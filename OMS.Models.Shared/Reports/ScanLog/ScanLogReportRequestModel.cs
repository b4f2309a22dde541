/*
 * Request for a scan log report: the scan exception rows, a vendor-mode switch and the column
 * visibility flags.
 */
using OMS.Models.Shared.ScanLogHistory;
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.ScanLog
{
    public class ScanLogReportRequestModel
    {
        public List<ScanExceptionDto> Items { get; set; }
        public bool IsVendorMode { get; set; }
        public ScanLogReportColumnsModel VisibleColumns { get; set; }
    }
}
