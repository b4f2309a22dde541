/*
 * Report filter that wraps a VendorCreditFilter through ReportFilter<T> and adds flags for item
 * rows, payment columns and consignment.
 */
using OMS.Models.Shared.Item.Filters;

namespace OMS.Models.Shared.Filter.Vendor;

public class VendorCreditReportFilter : ReportFilter<VendorCreditFilter>
{
    public bool ShowItems { get; set; }

    public bool ShowPaymentColumns { get; set; }
    public bool IsConsignment { get; set; }
}
