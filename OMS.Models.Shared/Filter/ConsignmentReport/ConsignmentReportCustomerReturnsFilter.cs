/*
 * Customer returns filter with no members of its own beyond ConsignmentReportFilterModel.
 */
namespace OMS.Models.Shared.Filter.ConsignmentReport;

public class ConsignmentReportCustomerReturnsFilter : ConsignmentReportFilterModel
{
}
