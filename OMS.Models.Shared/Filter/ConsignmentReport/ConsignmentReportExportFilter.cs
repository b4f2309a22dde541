/*
 * Export filter: ConsignmentReportFilterModel plus the NeedToGroup flag and a list of BillType
 * values.
 */
using OMS.Shared.Common.Enums.Bill;

namespace OMS.Models.Shared.Filter.ConsignmentReport;

public class ConsignmentReportExportFilter : ConsignmentReportFilterModel
{
    public bool NeedToGroup { get; set; }

    public List<BillType> Types { get; set; }
}
