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
}
