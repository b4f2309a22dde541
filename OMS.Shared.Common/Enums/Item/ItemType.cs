/*
 * Defines the integer codes for the kinds of item, each paired with display text through
 * System.ComponentModel's DescriptionAttribute. The members fall into three bands: negative
 * sentinels, a compact low range from 0 to 11 with Template at 101, and a sparse range from 186 to
 * 283. No two members share a value, so each stored code converts back to exactly one name.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item
{
    /// <summary>
    /// Numeric values are stored and compared, so they must not be renumbered. All is -1 as a
    /// filter sentinel outside the stored range; 2 is unused and Template sits apart at 101.
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// All and None are the only negative members, so any value below zero marks a sentinel
        /// rather than an item kind.
        /// </summary>
        [Description("All")]
        All = -1,

        /// <summary>
        /// NonInventoryItem takes 0, so a default ItemType field reads as a non-inventory item, not
        /// as None or All.
        /// </summary>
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

        /// <summary>
        /// None is declared after Template but holds -2, below All; declaration order here does not
        /// follow numeric order, so position in the source says nothing about the value.
        /// </summary>
        [Description("None")]
        None = -2,

        /// <summary>
        /// Charge fills 2, the slot between InventoryItem and Service, and is a separate code from
        /// Charges at 229 and OtherChargeItem at 6.
        /// </summary>
        [Description("Charge")]
        Charge = 2,
        /// <summary>
        /// KitBundle and Manufacture extend the low band to 10 and 11 with explicit values, so
        /// inserting members above them does not shift them.
        /// </summary>
        [Description("Kit Bundle")]
        KitBundle = 10,
        [Description("Manufacture")]
        Manufacture = 11,

        /// <summary>
        /// Section opens the high band at 186; codes in this band are not contiguous, for example
        /// 187, 189 to 191 and 199 have no member, so a stored number in a gap converts to an
        /// unnamed enum value.
        /// </summary>
        [Description("Section")]
        Section = 186,
        [Description("Selling Stock Item")]
        SellingStockItem = 188,
        [Description("Single Item")]
        SingleItem = 192,
        [Description("Cost")]
        Cost = 193,
        [Description("Item")]
        Item = 194,
        [Description("Master")]
        Master = 195,
        [Description("Stock")]
        Stock = 196,
        [Description("Set")]
        Set = 197,
        [Description("Standard")]
        Standard = 198,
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
        [Description("Adjustable")]
        Adjustable = 205,
        [Description("Assembly Or Kit")]
        AssemblyOrKit = 206,
        [Description("Compose")]
        Compose = 207,
        [Description("Consignment")]
        Consignment = 208,
        [Description("Fitting Service")]
        FittingService = 209,
        [Description("Folder")]
        Folder = 210,
        [Description("GL Account")]
        GLAccount = 211,
        [Description("Generic")]
        Generic = 212,
        [Description("Inventory Part Assembly")]
        InventoryPartAssembly = 215,
        [Description("Make Package")]
        MakePackage = 217,
        [Description("Negative Service")]
        NegativeService = 218,
        [Description("Note")]
        Note = 219,
        [Description("Part")]
        Part = 221,
        [Description("Raw Material")]
        RawMaterial = 223,
        [Description("Service Inventory")]
        ServiceInventory = 225,
        [Description("Sub Account")]
        SubAccount = 226,
        [Description("Unknown")]
        Unknown = 227,
        [Description("Vehicle")]
        Vehicle = 228,
        [Description("Charges")]
        Charges = 229,
        [Description("Footer")]
        Footer = 230,
        /// <summary>
        /// OWN_COST_VS_LANDED and UNPAIRED keep upper-case names and display text, and
        /// Enum.ToString returns the name exactly as written.
        /// </summary>
        [Description("OWN COST VS LANDED")]
        OWN_COST_VS_LANDED = 233,
        [Description("Package")]
        Package = 234,
        [Description("Regular")]
        Regular = 235,
        [Description("Non Stockkit")]
        NonStockkit = 239,
        [Description("Dynamic Kit")]
        DynamicKit = 240,
        [Description("Deposit")]
        Deposit = 241,
        [Description("Sub Category")]
        SubCategory = 242,
        /// <summary>
        /// A member named Description sits in an enum whose members carry DescriptionAttribute; its
        /// own value is 244 and its label is the text Description.
        /// </summary>
        [Description("Description")]
        Description = 244,
        [Description("Subtotal")]
        Subtotal = 245,
        [Description("Production")]
        Production = 247,
        [Description("Labor")]
        Labor = 248,
        [Description("Empty Row")]
        EmptyRow = 249,
        [Description("Gift Card")]
        GiftCard = 250,
        [Description("Parts Kit")]
        PartsKit = 251,
        [Description("UNPAIRED")]
        UNPAIRED = 252,
        [Description("Buy")]
        Buy = 253,
        [Description("Material")]
        Material = 255,
        [Description("Matrix")]
        Matrix = 256,
        [Description("Extra")]
        Extra = 257,
        [Description("Labour Charge")]
        LabourCharge = 258,
        [Description("PKO")]
        PKO = 259,
        [Description("Threaded Assembly")]
        ThreadedAssembly = 260,
        [Description("Transformation Service")]
        TransformationService = 261,
        [Description("Undefined")]
        Undefined = 262,
        [Description("Default")]
        Default = 263,
        [Description("Document")]
        Document = 264,
        [Description("Expense")]
        Expense = 265,
        [Description("Form")]
        Form = 266,
        [Description("Group Header Description")]
        GroupHeaderDescription = 267,
        [Description("Insurance")]
        Insurance = 268,
        [Description("Order Item Group")]
        OrderItemGroup = 269,
        [Description("Price Group")]
        PriceGroup = 270,
        [Description("Sales Group")]
        SalesGroup = 271,
        [Description("Wall Tile")]
        WallTile = 272,
        [Description("Free Good")]
        FreeGood = 273,
        [Description("Item Without Sku")]
        ItemWithoutSku = 274,
        [Description("Other")]
        Other = 275,
        [Description("Cr Memo Item")]
        CrMemoItem = 276,
        [Description("Installation Item")]
        InstallationItem = 277,
        [Description("Component")]
        Component = 278,
        [Description("Label")]
        Label = 279,
        [Description("Carpet")]
        Carpet = 280,
        [Description("Rug")]
        Rug = 281,
        [Description("Selling Item")]
        SellingItem = 282,
        /// <summary>
        /// DealType ends the list at 283 while its display text is just Deal, so a lookup by label
        /// and one by member name give different strings.
        /// </summary>
        [Description("Deal")]
        DealType = 283,
    }
}
