/*
 * Sub-status of a sale order with a label and colour. Rejected is fixed at 3.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.SaleOrder;

public enum SaleOrderSubStatus
{
    [Description("None")]
    [StatusColor("#757575")]
    None = 0,
    
    [Description("Rejected")]
    [StatusColor("#F44336")]
    Rejected = 3
}
