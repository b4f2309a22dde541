using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// None through Skip take 0 to 8 from their position. WaitingPoFromQuoting jumps to 10, so 9 is
    /// unused. Entries after it count up from 10, so inserting any entry before the end renumbers
    /// the later values. Labels repeat: "Not Reserved" is on both None and NotReserved.
    /// NotCreatePORequest shows "Backorder", while BackOrder shows "BackOrder". Because of this, a
    /// label cannot be mapped back to a single member.
    /// </summary>
    public enum SaleOrderAllocationManagementAllocationType
    {
        [Description("Not Reserved")]
        None,
        [Description("Use In Stock Qty")]
        AutoAllocate,
        [Description("Use In Stock Qty & Reserve from existing PO")]
        AllocateAvailableAndReservePO,
        [Description("Use In Stock Qty & Create New PO Request")]
        AllocateAvailableAndCreateNewPO,
        [Description("Create New PO Request")]
        CreateNewPO,
        [Description("Reserve from incoming PO")]
        ReservePO,
        [Description("Create Assembly Order")]
        NewAssemblyOrder,
        [Description("Allocate Available & Create Assembly Order")]
        AllocateAvailableAndCreateNewAssemblyOrder,
        [Description("Skip")]
        Skip,
        [Description("Waiting PO From Quoting")]
        WaitingPoFromQuoting = 10,
        [Description("Add Into Existing PO")]
        AddIntoExistingPO,
        [Description("Create Transfer Request")]
        CreateTransferRequest,
        [Description("Not Reserved")]
        NotReserved,
        [Description("BackOrder")]
        BackOrder,
        [Description("Out Of Stock")]
        OutOfStock,
        [Description("Backorder")]
        NotCreatePORequest,
        [Description("Check Stock")]
        CheckStock,
        [Description("Take from other store")]
        TakeFromOtherStore,
        [Description("Auto add item to Existing PO and merge item qty")]
        AddIntoExistingPOAndMergeQty,
        [Description("Use In Stock Qty & NotReserve")]
        AutoAllocateAndNotReserve,
        [Description("Use In Stock Qty & Backorder")]
        AutoAllocateAndBackOrder,
        [Description("Use In Stock Qty & Check Stock")]
        AutoAllocateAndCheckStock,
        [Description("Reserve from existing Production Line Request")]
        ReserveFromExistingProductionLineRequest,
        [Description("Use in Stock & Reserve from existing Production Line Request")]
        UseInStockAndReserveFromExistingProductionLineRequest,
        // Read by the code, not declared in the first commit: values continue after the highest.
        [Description("Skip Reserve")]
        SkipReserve = 25,
        [Description("Full")]
        Full = 26,
        [Description("Allocation Reserves And Incoming Skip Reserve")]
        AllocationReservesAndIncomingSkipReserve = 27,
        [Description("Reserve From Others Stores")]
        ReserveFromOthersStores = 28,
        [Description("Update Warehouse")]
        UpdateWarehouse = 29,
    }
}
