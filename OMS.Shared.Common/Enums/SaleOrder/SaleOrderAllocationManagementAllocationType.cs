/*
 * Lists the allocation choices for sale order items, each with a Description label and no colour
 * or Order attribute. The first part takes its numbers from position and the later part from
 * explicit values. The implicit run ends at 24, just below the first explicit value, 25.
 */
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
        /// <summary>
        /// None is 0, so an unset allocation type reads as None, which carries the same label as
        /// NotReserved (13).
        /// </summary>
        [Description("Not Reserved")]
        None,
        [Description("Use In Stock Qty")]
        AutoAllocate,
        [Description("Use In Stock Qty & Reserve from existing PO")]
        AllocateAvailableAndReservePO,
        /// <summary>
        /// AllocateAvailableAndCreateNewPO is 3 here but 4 in MobileSaleOrderPartialAllocationType,
        /// so a value from one enum cannot be cast to the other.
        /// </summary>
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
        /// <summary>
        /// WaitingPoFromQuoting sets 10, and each member after it counts up by one:
        /// AddIntoExistingPO 11, CreateTransferRequest 12, NotReserved 13, and so on through 24.
        /// </summary>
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
        /// <summary>
        /// AddIntoExistingPOAndMergeQty (19) and AddIntoExistingPoWithMergeQty (31) are separate
        /// members whose names differ only in case and wording, so choose by value, not by a loose
        /// name match.
        /// </summary>
        [Description("Auto add item to Existing PO and merge item qty")]
        AddIntoExistingPOAndMergeQty,
        /// <summary>
        /// AutoAllocateAndNotReserve, AutoAllocateAndBackOrder and AutoAllocateAndCheckStock are
        /// 20, 21 and 22 here, but 1, 3 and 2 in MobileSaleOrderPartialAllocationType.
        /// </summary>
        [Description("Use In Stock Qty & NotReserve")]
        AutoAllocateAndNotReserve,
        [Description("Use In Stock Qty & Backorder")]
        AutoAllocateAndBackOrder,
        [Description("Use In Stock Qty & Check Stock")]
        AutoAllocateAndCheckStock,
        [Description("Reserve from existing Production Line Request")]
        ReserveFromExistingProductionLineRequest,
        /// <summary>
        /// This last implicit member is 24. Inserting any member into the implicit run moves it to
        /// 25, where it would share a value with SkipReserve. C# accepts duplicate enum values, so
        /// nothing flags the clash.
        /// </summary>
        [Description("Use in Stock & Reserve from existing Production Line Request")]
        UseInStockAndReserveFromExistingProductionLineRequest,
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

        [Description("Add Info Existing PO No In Stock")]
        AddInfoExistingPONoInStock = 30,
        [Description("Add Into Existing Po With Merge Qty")]
        AddIntoExistingPoWithMergeQty = 31,
        [Description("Alternate Warehouse Reserved")]
        AlternateWarehouseReserved = 32,
        [Description("Asap")]
        Asap = 33,
        [Description("Available")]
        Available = 34,
        [Description("Best Available Day")]
        BestAvailableDay = 35,
        [Description("Create Inventory Adjustment")]
        CreateInventoryAdjustment = 36,
        /// <summary>
        /// CustomerPickup is 39, and 37 and 38 are unused. Further gaps follow at 41, 46, 49, 66,
        /// 77, 79 and 81.
        /// </summary>
        [Description("Customer Pickup")]
        CustomerPickup = 39,
        [Description("Customer Service")]
        CustomerService = 40,
        [Description("Drop Ship")]
        DropShip = 42,
        /// <summary>
        /// DropShipFromOtherStore is 43 here and 44 in NotReserveAllocationSubType.
        /// TwoStepTransferToOtherStore below is 76 here and 49 there.
        /// </summary>
        [Description("Drop Ship From Other Store")]
        DropShipFromOtherStore = 43,
        [Description("Incoming PO")]
        IncomingPO = 44,
        [Description("Manual Inventory Reservation")]
        ManualInventoryReservation = 45,
        /// <summary>
        /// NoAllocation is 47 here and 51 in NotReserveAllocationSubType.
        /// </summary>
        [Description("No Allocation")]
        NoAllocation = 47,
        [Description("No Need Purchase Orders")]
        NoNeedPurchaseOrders = 48,
        [Description("Other Warehouse")]
        OtherWarehouse = 50,
        [Description("Partial Allocate Partial In Stock Partial Back Order")]
        PartialAllocatePartialInStockPartialBackOrder = 51,
        [Description("Partial Allocate Partial In Stock Partial Check Stock")]
        PartialAllocatePartialInStockPartialCheckStock = 52,
        [Description("Partial Allocate Partial In Stock Partial Reserve Storage")]
        PartialAllocatePartialInStockPartialReserveStorage = 53,
        [Description("Pickup Available")]
        PickupAvailable = 54,
        [Description("Pickup Available Customer")]
        PickupAvailableCustomer = 55,
        [Description("Pickup Available Warehouse")]
        PickupAvailableWarehouse = 56,
        [Description("Pickup Production Line Request On Site")]
        PickupProductionLineRequestOnSite = 57,
        [Description("Pickup Reserved Customer")]
        PickupReservedCustomer = 58,
        [Description("Pickup Reserved Warehouse")]
        PickupReservedWarehouse = 59,
        [Description("Pickup Transfer Request On Site")]
        PickupTransferRequestOnSite = 60,
        [Description("Production Line Request")]
        ProductionLineRequest = 61,
        [Description("Promise Date")]
        PromiseDate = 62,
        [Description("Quote")]
        Quote = 63,
        [Description("Reserve")]
        Reserve = 64,
        [Description("Reserve And Reserve From Existing Production Line Request")]
        ReserveAndReserveFromExistingProductionLineRequest = 65,
        [Description("Reserve From Storage Locations Or Create Purchase Order")]
        ReserveFromStorageLocationsOrCreatePurchaseOrder = 67,
        [Description("Reserve From Transfer Request")]
        ReserveFromTransferRequest = 68,
        [Description("Reserved")]
        Reserved = 69,
        [Description("Reserved Available PO")]
        ReservedAvailablePO = 70,
        [Description("Reserved Only PO")]
        ReservedOnlyPO = 71,
        [Description("Store From Other Store")]
        StoreFromOtherStore = 72,
        [Description("Transfer")]
        Transfer = 73,
        [Description("Transfer Request")]
        TransferRequest = 74,
        [Description("Transfer To Other Store")]
        TransferToOtherStore = 75,
        [Description("Two Step Transfer To Other Store")]
        TwoStepTransferToOtherStore = 76,
        [Description("Use In Stock And Add Info Existing PO")]
        UseInStockAndAddInfoExistingPO = 78,
        [Description("Use In Stock And Create New Work Order")]
        UseInStockAndCreateNewWorkOrder = 80,
        [Description("Vendor Drop Ship")]
        VendorDropShip = 82,
        [Description("Vendor Service")]
        VendorService = 83,
        /// <summary>
        /// WaitingTransaferPO, at 84, is the highest value, so a member appended without a value
        /// would get 85.
        /// </summary>
        [Description("Waiting Transafer PO")]
        WaitingTransaferPO = 84,
    }
}
