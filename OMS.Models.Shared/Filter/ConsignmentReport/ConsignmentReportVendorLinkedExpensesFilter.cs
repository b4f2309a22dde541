/*
 * Vendor linked expenses filter; it adds no members to ConsignmentReportFilterModel.
 */
namespace OMS.Models.Shared.Filter.ConsignmentReport;

public class ConsignmentReportVendorLinkedExpensesFilter : ConsignmentReportFilterModel
{
}
