using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PickOrder;

/// <summary>
/// None is 0 with empty text. Values 1 to 5 are stored, so keep them fixed.
/// </summary>
public enum PickOrderDefaultActionOnReserveInventory
{
    [Description("")]
    None = 0,
    [Description("Use Stock")]
    UseStock = 1,
    [Description("Use Stock & Create Negative Inventory")]
    UseStockAndCreateNegative = 2,
    [Description("Use Stock & Adjustment")]
    UseStockAndCreateAdjustment = 3,
    [Description("Use Stock & Reserve PO")]
    UseStockAndReservePurchaseOrder = 4,
    [Description("Adjustment")]
    CreateAdjustment = 5
}
