/*
 * Reports an invoice's approvability, vendor-pickup flags and the objects blocking approval.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice;

public class CanApproveInvoiceResult : NumberDto
{
    public bool VendorPickupOrder { get; set; }
    public bool CanReceiveRelatedPickUpPurchaseOrders { get; set; }

    /// <summary>
    /// A null or empty list gives true, and any single entry gives false.
    /// </summary>
    public bool CanApprove => BlockingObjects == null || BlockingObjects.Count == 0;

    public IList<NameDto> BlockingObjects { get; set; }
}
