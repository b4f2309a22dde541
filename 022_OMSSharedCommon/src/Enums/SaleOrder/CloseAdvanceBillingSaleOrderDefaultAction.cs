using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// Default 0 voids not-shipped quantity, so an unset setting voids it.
    /// </summary>
    public enum CloseAdvanceBillingSaleOrderDefaultAction
    {
        [Description("Close SO & Void not shipped Qty on Invoice")]
        VoidNotShippedQtyOnInvoice = 0,
        [Description("Close SO & Leave not shipped Qty on Invoice")]
        NotVoidNotShippedQtyOnInvoice = 1,

        // Read by the code, not declared in the first commit: values continue after the highest.
        [Description("Bill")]
        Bill = 2,
    }
}
