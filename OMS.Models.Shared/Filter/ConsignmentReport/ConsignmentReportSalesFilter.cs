/*
 * Sales filter: ConsignmentReportFilterModel plus one NeedToGroup flag.
 */
namespace OMS.Models.Shared.Filter.ConsignmentReport;

public class ConsignmentReportSalesFilter : ConsignmentReportFilterModel
{
    public bool NeedToGroup { get; set; }
}
