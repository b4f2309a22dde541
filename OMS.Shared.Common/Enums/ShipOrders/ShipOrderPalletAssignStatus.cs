/*
 * How far pallets have been assigned to a ship order, each with a label and colour. NoPallets is
 * the only member without a StatusColor attribute.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ShipOrders;

public enum ShipOrderPalletAssignStatus
{
    [Description("")]
    [StatusColor("#757575")]
    None = 0,
    
    [Description("Not Assigned")]
    [StatusColor("#757575")]
    NotAssigned = 1,
    
    [Description("Partially Assigned")]
    [StatusColor("#9C27B0")]
    PartiallyAssigned = 2,

    [Description("Assigned")]
    [StatusColor("#4CAF50")]
    Assigned = 3,

    [Description("No Pallets")]
    NoPallets = 4,
}
