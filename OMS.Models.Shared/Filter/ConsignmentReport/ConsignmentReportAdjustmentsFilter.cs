/*
 * Adjustments section filter; it adds nothing to ConsignmentReportFilterModel beyond its own type
 * name.
 */
namespace OMS.Models.Shared.Filter.ConsignmentReport;

public class ConsignmentReportAdjustmentsFilter : ConsignmentReportFilterModel
{
}
