/*
 * One vendor's summary row, extending NameDto with bill, credit and overall totals.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.Vendor;

public class BillsByVendorSummaryListItemDto : NameDto
{
    public decimal TotalBills { get; set; }
    public decimal TotalCredits { get; set; }
    public decimal Total { get; set; }
}
