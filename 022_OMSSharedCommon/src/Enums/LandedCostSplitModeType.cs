using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Implicit values run from Qty 0 to Duty 5. Tariff (4) and Duty (5) do not match the numbers in
/// DutyTariffType (1 and 2).
/// </summary>
public enum LandedCostSplitModeType
{
    [Description("Qty")]
    Qty,
    [Description("Manual")]
    Manual,
    [Description("Amount")]
    Amount,
    [Description("CBM")]
    CBM,
    [Description("Tariff")]
    Tariff,
    [Description("Duty")]
    Duty,
    [Description("By Cbm")]
    ByCbm = 6,
    [Description("By Duty")]
    ByDuty = 7,
    [Description("By Estimated Duty")]
    ByEstimatedDuty = 8,
    [Description("By Estimated Tariff")]
    ByEstimatedTariff = 9,
    [Description("By Quantity")]
    ByQuantity = 10,
    [Description("By Tariff")]
    ByTariff = 11,
    [Description("By Total Value")]
    ByTotalValue = 12,
    [Description("By Weight")]
    ByWeight = 13,
    Cbm = CBM,
    [Description("Custom")]
    Custom = 14,
    [Description("Item Value")]
    ItemValue = 15,
    [Description("Order Item")]
    OrderItem = 16,
    [Description("Order Level")]
    OrderLevel = 17,
    [Description("Quantity")]
    Quantity = 18,
}
