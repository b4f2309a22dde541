/*
 * Lists the actions a pick order can take on reserved inventory, each with display text from
 * DescriptionAttribute.
 */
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
    CreateAdjustment = 5,

    /// <summary>
    /// From PrintLabels on, values 6 to 17 are explicit and continue the range past
    /// CreateAdjustment without gaps.
    /// </summary>
    [Description("Print Labels")]
    PrintLabels = 6,
    [Description("Reserve All By Auto Assign")]
    ReserveAllByAutoAssign = 7,
    [Description("Reserve All By Fefo")]
    ReserveAllByFefo = 8,
    [Description("Reserve All By Fifo")]
    ReserveAllByFifo = 9,
    [Description("Reserve All Missing Negative Inventory")]
    ReserveAllMissingNegativeInventory = 10,
    [Description("Reserve All Missing Zero Inventory")]
    ReserveAllMissingZeroInventory = 11,
    /// <summary>
    /// FillZeroSetAdjustmentRequest and its longer variants, 12 to 17, are each a single code
    /// rather than bit flags, so their values cannot be OR-ed together.
    /// </summary>
    [Description("Fill Zero Set Adjustment Request")]
    FillZeroSetAdjustmentRequest = 12,
    [Description("Fill Zero Set Adjustment Request Item Consider As Service")]
    FillZeroSetAdjustmentRequestItemConsiderAsService = 13,
    [Description("Fill Allocate And Set Adjustment Request")]
    FillAllocateAndSetAdjustmentRequest = 14,
    [Description("Fill Allocate And Set Adjustment Request Item Consider As Non Inventory")]
    FillAllocateAndSetAdjustmentRequestItemConsiderAsNonInventory = 15,
    [Description("Fill Allocate And Set Adjustment Request For All Not Reserved Items")]
    FillAllocateAndSetAdjustmentRequestForAllNotReservedItems = 16,
    /// <summary>
    /// This member holds the highest value, 17; a new action would take 18.
    /// </summary>
    [Description("Fill Allocate Remaining Missing Items In POAnd Wait For Receivel Forece Flag")]
    FillAllocateRemainingMissingItemsInPOAndWaitForReceivelForeceFlag = 17,
}
