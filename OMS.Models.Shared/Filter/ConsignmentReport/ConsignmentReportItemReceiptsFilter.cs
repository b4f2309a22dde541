/*
 * Item receipts filter; it has no members beyond those of ConsignmentReportFilterModel.
 */
namespace OMS.Models.Shared.Filter.ConsignmentReport;

public class ConsignmentReportItemReceiptsFilter : ConsignmentReportFilterModel
{
}
