/*
 * Shipping progress of a sale order, from none to all shipped, each with a label. All three stages
 * share one colour.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder;

public enum SaleOrderShippingStatus
{
    [Description("Not Shipped")]
    [StatusColor("#F57C00")]
    NotShipped = 0,
    
    [Description("Partially Shipped")]
    [StatusColor("#F57C00")]
    PartiallyShipped = 1,
    
    [Description("Shipped")]
    [StatusColor("#F57C00")]
    Shipped = 2,
}
