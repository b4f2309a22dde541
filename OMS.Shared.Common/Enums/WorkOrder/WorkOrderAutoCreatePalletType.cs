/*
 * How pallets are created for a work order: manually (0, the default), or automatically per UOM or
 * per case.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.WorkOrder;

public enum WorkOrderAutoCreatePalletType
{
    [Description("Manually")]
    Manually = 0,

    [Description("Autocreate Pallet per UOM")]
    AutocreatePalletPerUom = 1,

    [Description("Autocreate Pallet per case")]
    AutocreatePalletPerCase = 2
}
