/*
 * Vendor consignment filter with nothing added to ConsignmentReportFilterModel.
 */
namespace OMS.Models.Shared.Filter.ConsignmentReport;

public class ConsignmentReportVendorConsignmentFilter : ConsignmentReportFilterModel
{
}
