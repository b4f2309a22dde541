/*
 * Bills section filter: ConsignmentReportFilterModel plus a list of BillType values in Types.
 */
using OMS.Shared.Common.Enums.Bill;

namespace OMS.Models.Shared.Filter.ConsignmentReport;

public class ConsignmentReportBillsFilter : ConsignmentReportFilterModel
{
    public List<BillType> Types { get; set; }
}
