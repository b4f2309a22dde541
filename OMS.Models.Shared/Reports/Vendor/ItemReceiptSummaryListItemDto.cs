/*
 * One vendor's item receipt summary row, extending BaseDto with receipt, credit and overall
 * totals.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.Vendor;

public class ItemReceiptSummaryListItemDto : BaseDto
{
    public string VendorName { get; set; }
    public decimal TotalReceipts { get; set; }
    public decimal TotalCredits { get; set; }
    public decimal Total { get; set; }
}
