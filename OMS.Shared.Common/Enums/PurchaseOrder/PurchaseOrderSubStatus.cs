/*
 * Refines a purchase order status by who approved, rejected or processed it, with None as 0, the
 * value of an unset field.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder
{
    public enum PurchaseOrderSubStatus
    {
        [Description("None")]
        None = 0,        
        [Description("Approve By Vendor")]
        ApproveByVendor = 1,
        [Description("Reject By Vendor")]
        RejectByVendor = 2,
        [Description("Manually Processed")]
        ManuallyProcessed = 3,
        [Description("Reject By User")]
        RejectByUser = 4
    }
}
