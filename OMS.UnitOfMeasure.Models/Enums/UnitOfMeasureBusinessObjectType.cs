/*
 * Enumerates business object kinds, each with a fixed integer value and a Description attribute
 * from System.ComponentModel that supplies its display label.
 */
using System.ComponentModel;

namespace OMS.UnitOfMeasure.Models.Enums
{
    /// <summary>
    /// Values are stored numbers, so existing ones must not be renumbered; 2 is unused.
    /// </summary>
    public enum UnitOfMeasureBusinessObjectType
    {
        /// <summary>
        /// Description text is the label shown for each value.
        /// </summary>
        [Description("Purchase Order")]
        PurchaseOrder = 0,

        [Description("Sales Order")]
        SalesOrder = 1,

        /// <summary>
        /// Numbering skips 2 here; adding a value as 2 would give it a number not used before.
        /// </summary>
        [Description("Item Receipt")]
        ItemReceipt = 3,

        [Description("Bill")]
        Bill = 4,

        [Description("Vendor Credit")]
        VendorCredit = 5,

        [Description("Customer Credit")]
        CustomerCredit = 6,

        [Description("Transfer Order")]
        TransferOrder = 7,

        [Description("Inventory Adjustment")]
        InventoryAdjustment = 8,

        [Description("Bill Of Material")]
        BillOfMaterial = 9,

        [Description("Production Request")]
        ProductionRequest = 10,
        /// <summary>
        /// These three members have no explicit value, so they take 11, 12 and 13 in order after
        /// ProductionRequest = 10; inserting or reordering a member among them would renumber the
        /// ones after it.
        /// </summary>
        [Description("Assembly Order")]
        AssemblyOrder,
        [Description("Assembly Order Decrease From Apr")]
        AssemblyOrderDecreaseFromApr,
        [Description("Assembly Production Request")]
        AssemblyProductionRequest,

        /// <summary>
        /// Item = 24 leaves 14 through 23 unassigned, so a new unnumbered member placed after
        /// AssemblyProductionRequest would get 14.
        /// </summary>
        [Description("Item")]
        Item = 24,
        /// <summary>
        /// None is 28, not 0, so a default or uninitialized value of this enum reads as
        /// PurchaseOrder rather than None.
        /// </summary>
        [Description("None")]
        None = 28,
        [Description("Sale UoM")]
        SaleUoM = 44,
        [Description("Selling Item")]
        SellingItem = 46,
        [Description("Assembly")]
        Assembly = 47,
        [Description("Infrastructure")]
        Infrastructure = 48,
        [Description("Main")]
        Main = 49,
        [Description("Standard")]
        Standard = 51,
        [Description("Buying Uom")]
        BuyingUom = 52,
        [Description("Unit Of Sale")]
        UnitOfSale = 53,
        [Description("Warehouse")]
        Warehouse = 54,
        [Description("Price Level")]
        PriceLevel = 55,
        [Description("Pick Order")]
        PickOrder = 56,
        [Description("Price Level A")]
        PriceLevelA = 57,
        [Description("Order Item")]
        OrderItem = 58,
        [Description("Inventory Item")]
        InventoryItem = 59,
        [Description("Item Transfer")]
        ItemTransfer = 60,
        [Description("Point Of Sale")]
        PointOfSale = 61,
        [Description("Primary")]
        Primary = 62,
        [Description("Selling")]
        Selling = 63,
        [Description("Sku")]
        Sku = 64,
        [Description("Purchase")]
        Purchase = 65,
        [Description("Purchase Unit")]
        PurchaseUnit = 66,
        [Description("Common")]
        Common = 67,
        [Description("Item Lookup")]
        ItemLookup = 68,
        [Description("Ordering")]
        Ordering = 69,
        /// <summary>
        /// Values 70 and 71 are not assigned to any member.
        /// </summary>
        [Description("Receiving Requests Line")]
        ReceivingRequestsLine = 72,
        [Description("Work Order")]
        WorkOrder = 73,
        [Description("Buy")]
        Buy = 74,

        /// <summary>
        /// Values 75 through 78 are not assigned to any member.
        /// </summary>
        [Description("Catalog Item")]
        CatalogItem = 79,
        [Description("Piece")]
        Piece = 80,
        /// <summary>
        /// UnitOfMeasure = 81 is the highest value, and the trailing comma lets a new member be
        /// appended after it without editing this line.
        /// </summary>
        [Description("Unit Of Measure")]
        UnitOfMeasure = 81,
    }
}
