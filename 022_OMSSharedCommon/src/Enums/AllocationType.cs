using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Members 0 to 8 are numbered implicitly, then WaitingPoFromQuoting is pinned to 10, so 9 is
/// unused.
/// </summary>
public enum AllocationType
{
    [Description("Not Reserved")]
    None,
    [Description("Use In Stock Qty")]
    AutoAllocate,
    [Description("Use In Stock Qty & Reserve from existing PO")]
    AllocateAvailableAndReservePO,
    [Description("Use In Stock Qty & Create New PO Request")]
    AllocateAvailableAndCreateNewPO,
    [Description("Create new PO Request")]
    CreateNewPO,
    [Description("Reserve from incoming PO")]
    ReservePO,
    [Description("Create Assembly Order")]
    NewAssemblyOrder,
    [Description("Use In Stock Qty & Create Assembly Order")]
    AllocateAvailableAndCreateNewAssemblyOrder,
    /// <summary>
    /// Skip is the last implicit value, 8; inserting before it shifts it and every member up to
    /// ReservePO.
    /// </summary>
    [Description("Skip")]
    Skip,
    /// <summary>
    /// From 10 the numbering runs on implicitly to 18, so new members belong after the last one in
    /// this block.
    /// </summary>
    [Description("Waiting PO From Quoting")]
    WaitingPoFromQuoting = 10,
    [Description("Add Into Existing PO")]
    AddIntoExistingPO,
    [Description("Create Transfer Request")]
    CreateTransferRequest,
    [Description("Auto add item to Existing PO and merge item qty")]
    AddIntoExistingPOAndMergeQty,
    [Description("Use In Stock Qty & Not Reserve")]
    AutoAllocateAndNotReserve,
    [Description("Use In Stock Qty & Backorder")]
    AutoAllocateAndBackOrder,
    [Description("Use In Stock Qty & Check Stock")]
    AutoAllocateAndCheckStock,
    [Description("Reserve from existing Production Line Request")]
    ReserveFromExistingProductionLineRequest,
    [Description("Use in Stock & Reserve from existing Production Line Request")]
    UseInStockAndReserveFromExistingProductionLineRequest,
    /// <summary>
    /// CreateBill is pinned to 101, apart from the stock allocation choices.
    /// </summary>
    [Description("Create Bill")]
    CreateBill = 101
}
