namespace OMS.Domain.Enums;

/// <summary>
/// Page identifier used to choose tabs and to decide the customer or vendor side. Values follow
/// declaration order, so add new pages at the end.
/// </summary>
public enum PageType
{
    Default,
    PurchaseOrder,
    Bills,
    Invoices,
    SalesOrders,
    Shipping,
    ItemReceipt,
    VendorCredit,
    Assembly,
    ProductionWorkOrder,
    AutoflowWorkOrder,
    CustomerPayment,
    CustomerCredit,
    ItemShipping,
    VendorPayment,
    RateQuote,
    ProductionScheduling,
    ShippingScheduling,
    Estimate,
    AvailableOrder,
    TransferOrder,
    ContainerLoadOrder,
    Inventory,
    InviteCustomer,
    InventoryOffer,
    PickOrder,
    CalendarEvent,

    // Read by the code, not declared in the first commit: values continue after the highest.
    BillManagement = 31,
    ShipOrder = 71,
    QuoteRequest = 72,
    SaleOrder = 73,
    EstimateOrder = 74,
    SalesOrder = 75,
    Invoice = 76,
    Bill = 77,
    Vendor = 78,
    Quote = 79,
    TransferOrderReports = 80,
    PaymentMade = 81,
    VendorPaymentReceipt = 82,
}
