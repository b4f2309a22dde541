/*
 * E-commerce sub-status of a sale order, with a label, a hex color and an Order attribute for sort
 * position: None is 0 and ChannelCancel is 1.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum SaleOrderECommerceSubStatus
    {
        [Description("")]
        [Attributes.StatusColor("#757575")]
        [Attributes.Order(0)]
        None = 0,
        [Description("Cancelled by Channel")]
        [Attributes.StatusColor("#F44336")]
        [Attributes.Order(1)]
        ChannelCancel = 1  
    }
}
