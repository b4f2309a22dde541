namespace OMS.Shared.Common.Enums.Storage;

/// <summary>
/// The values are explicit integers and are not fully grouped by meaning, so new sources must be
/// added at the end and existing numbers never reused.
/// </summary>
public enum StorageSourceType
{
    None = 0,
    Company = 1,
    SaleOrder = 2,
    PurchaseOrder = 3,
    QuoteRequest = 4,
    VendorQuote = 5,
    Logo = 6,
    ItemReceipt = 7,
    Bill = 8,
    ShipOrder = 9,
    Invoice = 10,
    CustomerCredit = 11,
    AssemblyOrder = 12,
    Brand = 13,
    Item = 14,
    Customer = 15,
    Vendor = 16,
    Folder = 17,
    VendorCredit = 18,
    ShipmentLoadTracking = 19,
    CustomerLogo = 20,
    VendorLogo = 21,
    TransferOrder = 22,
    Payment = 23,
    BillPayment = 24,
    PickOrder = 25,
    ApplicationLogError = 26,
    ItemClass = 27,
    Category = 28,
    Department = 29,
    Workorder = 30,
    Project = 31,
    UserSignature = 32,
    CompanyQrCode = 33,
    ArchiveItem = 34,
    ReportFile = 35,
    UserTask = 36,
    Lead = 37,

    // Read by the code, not declared in the first commit: values continue after the highest.
    MedicalHistoryDocument = 51,
    Clinic = 52,
    ItemDelivery = 53,
    RuntimeReport = 54,
    Sale = 55,
    ShippingOrder = 56,
    Order = 57,
    Icon = 58,
    ShipOrders = 59,
    SalesOrder = 60,
    ShipOrderPackingSlip = 61,
    CustomerPayment = 62,
    ClientSettingImage = 63,
    CompanyImageLogo = 64,
    InternalSettingImage = 65,
    Users = 66,
    BillPaymentBulk = 67,
    PaymentFile = 68,
    XRequest = 69,
    ContainerLoadOrder = 70,
    Documents = 71,
    TransferOrders = 72,
    CustomerInfo = 73,
    CustomerPanel = 74,

    // Read by the code, not declared in the first commit: values continue after the highest.
    Default = 75,
    ProformaSupplier = 76,
<<<<<<< HEAD
    InvoicePaymentTransaction = CustomerPayment,
=======
    Credit = CustomerCredit,
    WorkOrder = Workorder,
    Production = 77,
>>>>>>> h/rest
}
