/*
 * Actions for split-shipping a sale. Each label holds a {0} placeholder, so it needs one argument
 * through string.Format before display.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder;

public enum SplitShippingSaleActionType
{
    [Name("Ship from {0}")]
    [Description("Ship from {0}")]
    ShipFromAllocationStore = 0,
    
    [Name("Transfer to {0}")]
    [Description("Transfer to {0}")]
    TransferToSaleOrderStore = 1,
}
