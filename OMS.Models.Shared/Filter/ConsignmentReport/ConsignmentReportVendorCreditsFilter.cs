/*
 * Vendor credits filter; it inherits all of its criteria from ConsignmentReportFilterModel.
 */
namespace OMS.Models.Shared.Filter.ConsignmentReport;

public class ConsignmentReportVendorCreditsFilter : ConsignmentReportFilterModel
{
}
