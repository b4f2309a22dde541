/*
 * Lists the kinds of dynamic dictionary, each with an explicit number and a Description label for
 * display. The numbers are set by hand and skip many values, so a new member needs a number
 * checked against the whole list. InventoryAdjustmentType is the only member without a label.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Dictionaries;

/// <summary>
/// Number 2 is unused. Keep the gap and do not reuse it, since stored numbers would then change
/// meaning.
/// </summary>
public enum DynamicDictionaryType
{
    /// <summary>
    /// None's label is a single space rather than an empty string, so it still shows as blank text.
    /// </summary>
    [Description(" ")]
    None = 0,

    /// <summary>
    /// The label keeps the hash sign, so it differs from the member name ScacNumber.
    /// </summary>
    [Description("SCAC #")]
    ScacNumber = 1,

    [Description("LTL Payment term")]
    LtlPaymentTerm = 3,

    /// <summary>
    /// Has no Description and is Ignore-marked, so it is left out wherever the Ignore attribute is
    /// checked.
    /// </summary>
    [Ignore]
    InventoryAdjustmentType = 4,

    [Description("Machine Type")]
    MachineType = 5,

    [Description("Machine Sub Type")]
    MachineSubType = 6,

    /// <summary>
    /// UnitOfMeasure is labelled by the short form UOM.
    /// </summary>
    [Description("UOM")]
    UnitOfMeasure = 7,

    [Description("Item")]
    Item = 8,

    [Description("Size")]
    Size = 9,

    [Description("Color")]
    Color = 10,

    [Description("Project Type")]
    ProjectType = 11,

    [Description("Contact Type")]
    ContactType = 12,

    [Description("Lead Status")]
    LeadStatus = 13,

    [Description("Engagement Level")]
    EngagementLevel = 14,

    [Description("Lead Type")]
    LeadType = 15,

    [Description("Lead Source")]
    LeadSource = 16,

    [Description("Area")]
    Area = 17,

    [Description("Class")]
    Class = 18,

    [Description("Location Tag")]
    LocationTag = 19,

    [Description("Measurement Of Area")]
    MeasurementOfArea = 20,

    [Description("Item Spec")]
    ItemSpec = 21,
    /// <summary>
    /// From Brand on, the members are packed without blank lines but still carry explicit numbers.
    /// </summary>
    [Description("Brand")]
    Brand = 22,
    [Description("Category")]
    Category = 23,
    /// <summary>
    /// Numbers 24 and 25 are skipped here, and later 27, 30, 33, 36 to 38, 41 and 49 are skipped as
    /// well.
    /// </summary>
    [Description("Item Class")]
    ItemClass = 26,
    [Description("Item Type")]
    ItemType = 28,
    [Description("Matrix Matching")]
    MatrixMatching = 29,
    [Description("Bill Transport Orders")]
    BillTransportOrders = 31,
    [Description("Clearance Area Info")]
    ClearanceAreaInfo = 32,
    [Description("Dynamic Dictionary Class")]
    DynamicDictionaryClass = 34,
    [Description("Dynamic Dictionary Class Info")]
    DynamicDictionaryClassInfo = 35,
    [Description("Dynamic Grid")]
    DynamicGrid = 39,
    [Description("Grid")]
    Grid = 40,
    [Description("Locations")]
    Locations = 42,
    [Description("Contact Status")]
    ContactStatus = 43,
    [Description("Currency")]
    Currency = 44,
    [Description("Destination List")]
    DestinationList = 45,
    [Description("Document Language")]
    DocumentLanguage = 46,
    [Description("Estimated Warehouse Location")]
    EstimatedWarehouseLocation = 47,
    [Description("Fulfilment Method")]
    FulfilmentMethod = 48,
    [Description("Order Production Status Assignment Mode")]
    OrderProductionStatusAssignmentMode = 50,
    [Description("Payment Term")]
    PaymentTerm = 51,
    [Description("Purchase Order Category")]
    PurchaseOrderCategory = 52,
    [Description("Purchase Order Type")]
    PurchaseOrderType = 53,
    [Description("Receipt Location")]
    ReceiptLocation = 54,
    /// <summary>
    /// Kit jumps from 54 to 64, leaving 55 to 63 unassigned; the list ends at Views with 68.
    /// </summary>
    [Description("Kit")]
    Kit = 64,
    [Description("Ingredient")]
    Ingredient = 65,
    [Description("Dynamic Item Table")]
    DynamicItemTable = 66,
    [Description("Order Dynamic Dictionary")]
    OrderDynamicDictionary = 67,
    [Description("Views")]
    Views = 68,
}
