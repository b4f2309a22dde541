/*
 * Default action when closing an advance-billing sale order. The first two both close it and
 * differ only in whether not-shipped quantity is voided on the invoice; Bill is 2.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum CloseAdvanceBillingSaleOrderDefaultAction
    {
        [Description("Close SO & Void not shipped Qty on Invoice")]
        VoidNotShippedQtyOnInvoice = 0,
        [Description("Close SO & Leave not shipped Qty on Invoice")]
        NotVoidNotShippedQtyOnInvoice = 1,

        [Description("Bill")]
        Bill = 2,
    }
}
