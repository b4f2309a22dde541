/*
 * Filter for bills' linked expenses; it declares no members beyond those of
 * ConsignmentReportFilterModel.
 */
namespace OMS.Models.Shared.Filter.ConsignmentReport;

public class ConsignmentReportBillsLinkedExpenseFilter : ConsignmentReportFilterModel
{
}
