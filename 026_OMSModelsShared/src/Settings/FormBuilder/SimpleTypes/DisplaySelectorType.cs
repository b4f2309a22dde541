namespace OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;

/// <summary>
/// Implicit values; adding a member anywhere but the end renumbers every later one.
/// </summary>
public enum DisplaySelectorType
{
    None,
    InventoryCaseFlow,
    CustomerCaseFlow,
    VendorCaseFlow,

    SaleOrderPdf,
    ShipOrderPdf,
    PickOrderPdf,
    PurchaseOrderPdf,
    ItemReceiptPdf,
    BillPdf,
    SltPdf,
    TransferOrderPdf,
    InvoicePdf,
    PosPdf,
    CustomerCaseFlowPos,
    CustomerCreditPdf,

    ItemEdit,
    ItemList,
    ItemUpload,
    // Read by the code, not declared in the first commit: values continue after the highest.
    Item = 19,
    Checkbox = 20,
    ItemPackageRule = 21,
    Items = 22,
    Pos = 23,
    Bill = 24,
    PurchaseOrder = 25,
    DisplayInFilter = 26,
    ListItem = 27,
    Shown = 28,
    Cases = 29,
    FormBuilderSettings = 30,
    OnlyForPos = 31,
    UnitsPerCase = 32,
    AliasValue = 33,
    CasePerPallet = 34,
    LineItems = 35,
    SalesOrder = 36,
    Cbm = 37,
    ScanningWorkflow = 38,
    System = 39,
    TabularData = 40,
    Preset = 41,
    TransferOrder = 42,
    Transfer = 43,
    Field = 44,
    Grid = 45,
    BaseItems = 46,
    Pieces = 47,
}
