/*
 * Numbers the sub-types for allocations that are not reserved, with a Description label on each
 * and a StatusColor on the first five only. The implicit run from None to CheckStock takes 0 to 4.
 * Explicit values then start at 13 and run unbroken from 40 to 64.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// No values are set, so None is 0 and the rest count up in order. Only OutOfStock is shown in
    /// the alert colour.
    /// </summary>
    public enum NotReserveAllocationSubType
    {

        /// <summary>
        /// None is 0 with an empty label, so it is the default value and shows no text.
        /// </summary>
        [Description("")]
        [Attributes.StatusColor("#757575")]
        None,
        [Description("Not Reserved")]
        [Attributes.StatusColor("#757575")]
        NotReserve,
        /// <summary>
        /// BackOrder is 2 here, 6 in MobileSaleOrderPartialAllocationType and 13 in
        /// SaleOrderAllocationManagementAllocationType, so values cannot be cast between these
        /// enums.
        /// </summary>
        [Description("Backorder")]
        [Attributes.StatusColor("#757575")]
        BackOrder,
        [Description("Out of Stock")]
        [Attributes.StatusColor("#F44336")]
        OutOfStock,
        [Description("Check Stock")]
        [Attributes.StatusColor("#757575")]
        CheckStock,

        /// <summary>
        /// Values 5 to 12 are unused. Below 40, the numbers 14, 16 to 27, 29, 31 to 34 and 37 are
        /// also free.
        /// </summary>
        [Description("Future Allocation")]
        FutureAllocation = 13,
        [Description("Memo Out")]
        MemoOut = 15,
        [Description("Preview")]
        Preview = 28,
        [Description("Regular")]
        Regular = 30,
        [Description("Special Order")]
        SpecialOrder = 35,
        [Description("Not Auto Reserve")]
        NotAutoReserve = 36,
        [Description("Zero Allocation")]
        ZeroAllocation = 38,
        [Description("Dont Allow Purchases")]
        DontAllowPurchases = 39,
        [Description("Purchase Request")]
        PurchaseRequest = 40,
        [Description("Request Po")]
        RequestPo = 41,
        [Description("Allow")]
        Allow = 42,
        [Description("Asap")]
        Asap = 43,
        [Description("Drop Ship From Other Store")]
        DropShipFromOtherStore = 44,
        [Description("Po Request")]
        PoRequest = 45,
        [Description("Point Of Sale")]
        PointOfSale = 46,
        [Description("Show Warning")]
        ShowWarning = 47,
        [Description("Transfer To Other Store")]
        TransferToOtherStore = 48,
        [Description("Two Step Transfer To Other Store")]
        TwoStepTransferToOtherStore = 49,
        [Description("Partially Accepted")]
        PartiallyAccepted = 50,
        [Description("No Allocation")]
        NoAllocation = 51,
        [Description("Pickup Available Warehouse")]
        PickupAvailableWarehouse = 52,
        [Description("Pickup Reserved Warehouse")]
        PickupReservedWarehouse = 53,
        [Description("Pickup Available Customer")]
        PickupAvailableCustomer = 54,
        [Description("Pickup Reserved Customer")]
        PickupReservedCustomer = 55,
        [Description("Not Orderable")]
        NotOrderable = 56,
        [Description("Future Dated Order")]
        FutureDatedOrder = 57,
        [Description("Skip Reserved Qty")]
        SkipReservedQty = 58,
        [Description("Skip Availble Qty")]
        SkipAvailbleQty = 59,
        [Description("Not Order Date")]
        NotOrderDate = 60,
        /// <summary>
        /// Manual (61) and Auto (62) share their labels with the Manual (7) and Auto (5) members of
        /// MobileSaleOrderPartialAllocationType, but not their numbers.
        /// </summary>
        [Description("Manual")]
        Manual = 61,
        [Description("Auto")]
        Auto = 62,
        [Description("FOS")]
        FOS = 63,
        [Description("Childrens")]
        Childrens = 64,
    }
}
