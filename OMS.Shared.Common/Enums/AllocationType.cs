/*
 * Defines stock allocation choices as integer values, each with a display label from a
 * System.ComponentModel Description attribute. The values fall into three runs: 0 to 8 by
 * position, 10 to 18 counted on from a pinned start, and explicitly pinned numbers from 101 up to
 * 296 with gaps. Positional members change value if a member is inserted before them, while pinned
 * members keep their numbers wherever they are declared. The enum has no methods; it only maps
 * member names to numbers and labels.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Members 0 to 8 are numbered implicitly, then WaitingPoFromQuoting is pinned to 10, so 9 is
/// unused.
/// </summary>
public enum AllocationType
{
    /// <summary>
    /// None is 0, so an unset AllocationType reads as "Not Reserved". NoneReserved (233),
    /// NotReserve (222), DoNotReserve (267) and NotReserveAllocation (259) are separate values with
    /// similar labels.
    /// </summary>
    [Description("Not Reserved")]
    None,
    [Description("Use In Stock Qty")]
    AutoAllocate,
    /// <summary>
    /// Combined choices like this one are separate values, not bit combinations. The enum has no
    /// Flags attribute, and AutoAllocate | ReservePO is 1 | 5 = 5, which is ReservePO alone, not
    /// this member's 2.
    /// </summary>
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
    /// <summary>
    /// AddIntoExistingPO is 11, while its variants that create a PO automatically are pinned at 293
    /// and 294, so related choices are not grouped by number.
    /// </summary>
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
    /// <summary>
    /// At 18 this member ends the second positional block; CreateBill follows with an explicit 101,
    /// so values 19 to 100 are unused.
    /// </summary>
    [Description("Use in Stock & Reserve from existing Production Line Request")]
    UseInStockAndReserveFromExistingProductionLineRequest,
    /// <summary>
    /// CreateBill is pinned to 101, apart from the stock allocation choices.
    /// </summary>
    [Description("Create Bill")]
    CreateBill = 101,

    /// <summary>
    /// BillOfMaterial starts the pinned values at 126, which leaves 102 to 125 unused. From here
    /// each member states its own number, so reordering these lines changes no value.
    /// </summary>
    [Description("Bill Of Material")]
    BillOfMaterial = 126,
    [Description("Drop Ship")]
    DropShip = 140,
    [Description("In Stock Power Order Blend")]
    InStockPowerOrderBlend = 147,
    [Description("Inventory And Purchasing")]
    InventoryAndPurchasing = 150,
    [Description("Light Roast")]
    LightRoast = 153,
    [Description("Manufacture")]
    Manufacture = 156,
    [Description("Merchandise")]
    Merchandise = 158,
    [Description("Mto Bill Of Material")]
    MtoBillOfMaterial = 159,
    [Description("Mto Light Roast")]
    MtoLightRoast = 160,
    [Description("Mto Shared Bill Of Material")]
    MtoSharedBillOfMaterial = 161,
    [Description("Mto Shared Light Roast")]
    MtoSharedLightRoast = 162,
    [Description("No Available Inventory")]
    NoAvailableInventory = 166,
    [Description("Not Allocated")]
    NotAllocated = 169,
    /// <summary>
    /// NotSet is 175, not 0, so a default AllocationType is None rather than NotSet; the same holds
    /// for Undefined (252) and NotApplicable (285).
    /// </summary>
    [Description("Not Set")]
    NotSet = 175,
    [Description("On Demand")]
    OnDemand = 176,
    [Description("Open Kit")]
    OpenKit = 180,
    [Description("Open PO")]
    OpenPO = 181,
    [Description("Open Prod Kit")]
    OpenProdKit = 182,
    [Description("Preferred")]
    Preferred = 189,
    [Description("Reserved Test Flight")]
    ReservedTestFlight = 210,
    [Description("Stock PO")]
    StockPO = 215,
    [Description("Check Stock")]
    CheckStock = 218,
    [Description("Regular")]
    Regular = 219,
    [Description("Backorder")]
    Backorder = 220,
    [Description("Reserve")]
    Reserve = 221,
    [Description("Not Reserve")]
    NotReserve = 222,
    [Description("Invoicable")]
    Invoicable = 223,
    [Description("On Hold Allocation")]
    OnHoldAllocation = 224,
    [Description("Back")]
    Back = 225,
    [Description("Allocate On Hand")]
    AllocateOnHand = 226,
    [Description("Allocate On Hand And Make")]
    AllocateOnHandAndMake = 227,
    [Description("Best Possible")]
    BestPossible = 228,
    [Description("Customer Pickup")]
    CustomerPickup = 229,
    [Description("Customer Service")]
    CustomerService = 230,
    [Description("Manual Inventory Reservation")]
    ManualInventoryReservation = 231,
    [Description("Multiple Transfer Request")]
    MultipleTransferRequest = 232,
    [Description("None Reserved")]
    NoneReserved = 233,
    [Description("Other Warehouse")]
    OtherWarehouse = 234,
    [Description("Promise Date")]
    PromiseDate = 235,
    [Description("Re Allocate After Fall Down")]
    ReAllocateAfterFallDown = 236,
    [Description("Sub Order")]
    SubOrder = 237,
    [Description("Transfer")]
    Transfer = 238,
    [Description("Transfer Allocation")]
    TransferAllocation = 239,
    [Description("Transfer Request Reallocations After Fall Down")]
    TransferRequestReallocationsAfterFallDown = 240,
    [Description("Vendor Drop Ship")]
    VendorDropShip = 241,
    [Description("Vendor Service")]
    VendorService = 242,
    [Description("Bulk Allocation")]
    BulkAllocation = 243,
    [Description("Forced Tax")]
    ForcedTax = 244,
    [Description("From Inventory")]
    FromInventory = 245,
    [Description("No Alloc")]
    NoAlloc = 246,
    [Description("Production")]
    Production = 247,
    [Description("Purchase To Order")]
    PurchaseToOrder = 248,
    /// <summary>
    /// Reserved (249) and Reserve (221) are distinct values whose labels differ by one letter.
    /// </summary>
    [Description("Reserved")]
    Reserved = 249,
    [Description("Reserved Item By Unit")]
    ReservedItemByUnit = 250,
    [Description("Specific Pick Order")]
    SpecificPickOrder = 251,
    [Description("Undefined")]
    Undefined = 252,
    [Description("Variable")]
    Variable = 253,
    [Description("Issue")]
    Issue = 254,
    /// <summary>
    /// PurchaseRequest is 255 and Combo is 257; the 256 between them belongs to FromStock, which is
    /// declared near the end of the enum.
    /// </summary>
    [Description("Purchase Request")]
    PurchaseRequest = 255,
    [Description("Combo")]
    Combo = 257,
    [Description("Not Reserve Allocation")]
    NotReserveAllocation = 259,
    [Description("No Allocation")]
    NoAllocation = 260,
    [Description("Purchase")]
    Purchase = 262,
    [Description("Purchase Only")]
    PurchaseOnly = 263,
    [Description("Full Allocation")]
    FullAllocation = 264,
    [Description("Assembling")]
    Assembling = 265,
    [Description("Expense")]
    Expense = 266,
    [Description("Do Not Reserve")]
    DoNotReserve = 267,
    [Description("Tender Order")]
    TenderOrder = 268,
    [Description("Tender Accepted")]
    TenderAccepted = 269,
    [Description("Available")]
    Available = 270,
    [Description("Transfer Request Reservation")]
    TransferRequestReservation = 271,
    [Description("Transfer Request")]
    TransferRequest = 272,
    [Description("To Receive")]
    ToReceive = 273,
    [Description("Shipped")]
    Shipped = 274,
    [Description("Service")]
    Service = 275,
    [Description("Reserved Only PO")]
    ReservedOnlyPO = 276,
    [Description("Reserved Available PO")]
    ReservedAvailablePO = 277,
    /// <summary>
    /// Quote is 279, skipping 278; other free values in the pinned run include 258, 261, 287 and
    /// 289.
    /// </summary>
    [Description("Quote")]
    Quote = 279,
    [Description("Production Line Request")]
    ProductionLineRequest = 280,
    [Description("Po Request New")]
    PoRequestNew = 281,
    [Description("Pickup Transfer Request")]
    PickupTransferRequest = 282,
    [Description("Pickup Production Line Request")]
    PickupProductionLineRequest = 283,
    [Description("Partial Allocation And Backorder")]
    PartialAllocationAndBackorder = 284,
    [Description("Not Applicable")]
    NotApplicable = 285,
    [Description("Manufactured Item")]
    ManufacturedItem = 286,
    [Description("Excluded")]
    Excluded = 288,
    [Description("Create Inventory Adjustment")]
    CreateInventoryAdjustment = 290,
    [Description("Complete")]
    Complete = 291,
    [Description("Change Stock")]
    ChangeStock = 292,
    [Description("Add Into Existing PO with Automatic Create PO")]
    AddIntoExistingPOwithAutomaticCreatePO = 293,
    [Description("Add Into Existing PO And Merge Qty With Automatic Create PO")]
    AddIntoExistingPOAndMergeQtyWithAutomaticCreatePO = 294,
    [Description("Manual")]
    Manual = 295,
    /// <summary>
    /// Inferred holds 296, the highest value in the enum, so a new pinned member above it cannot
    /// clash with an existing one.
    /// </summary>
    [Description("Inferred")]
    Inferred = 296,
    /// <summary>
    /// FromStock and Warehouse are declared out of numeric order, and their values 256 and 216 fill
    /// gaps in the pinned run. A new value must therefore be checked against the whole list, not
    /// just the last member.
    /// </summary>
    [Description("Allocate From Stock")]
    FromStock = 256,
    /// <summary>
    /// Warehouse is labelled "Store", so its Description does not match its member name.
    /// </summary>
    [Description("Store")]
    Warehouse = 216,
}
