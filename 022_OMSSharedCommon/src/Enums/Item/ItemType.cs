using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item
{
    /// <summary>
    /// Numeric values are stored and compared, so they must not be renumbered. All is -1 as a
    /// filter sentinel outside the stored range; 2 is unused and Template sits apart at 101.
    /// </summary>
    public enum ItemType
    {
        [Description("All")]
        All = -1,

        [Description("Non Inventory Item")]
        NonInventoryItem = 0,

        [Description("Inventory Item")]
        InventoryItem = 1,

        [Description("Service")]
        Service = 3,

        [Description("Group")]
        Group = 4,

        [Description("Assembly Item")]
        AssemblyItem = 5,

        [Description("Other Charge Item")]
        OtherChargeItem = 6,

        [Description("Payment Item")]
        PaymentItem = 7,

        [Description("Discount Item")]
        DiscountItem = 8,

        [Description("Sales Tax Item")]
        SalesTaxItem = 9,

        [Description("Template")]
        Template = 101,

        [Description("None")]
        None = -2,

        [Description("Charge")]
        Charge = 2,
        KitBundle = 10,
        Manufacture = 11,

        // Read by the code, not declared in the first commit: values continue after the highest.
        Discount = 120,
        GroupHeaderItem = 137,
        Inventory = 145,
        NonInventory = 163,
        Section = 186,
        SellingStockItem = 188,
        SingleItem = 192,
        Assembly = AssemblyItem,
        Cost = 193,
        Item = 194,
        Master = 195,
        [Description("Stock")]
        Stock = 196,
        [Description("Set")]
        Set = 197,
        Standard = 198,
        [Description("Non Stock")]
        NonStock = 199,
        [Description("Temp")]
        Temp = 200,
        [Description("Assembly Service")]
        AssemblyService = 201,
        [Description("Product")]
        Product = 202,
        [Description("Vmi")]
        Vmi = 203,
        [Description("Not Landed Cost")]
        NotLandedCost = 204,
    }
}
