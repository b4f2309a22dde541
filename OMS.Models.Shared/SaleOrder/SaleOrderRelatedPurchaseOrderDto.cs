/*
 * Extends the inherited id-and-name pair with a purchase order's nullable expected date, its
 * status and the vendor PO number.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderRelatedPurchaseOrderDto : NameDto
{
    public DateTime? ExpectedDate { get; set; }
    public PurchaseOrderStatus Status { get; set; }
    public string VendorPONumber { get; set; }
}
