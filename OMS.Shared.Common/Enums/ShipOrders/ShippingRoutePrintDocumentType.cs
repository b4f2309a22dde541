/*
 * Kinds of document a shipping route can print, numbered 0 through 5.
 */
namespace OMS.Shared.Common.Enums.ShipOrders;

public enum ShippingRoutePrintDocumentType
{
    Manifest = 0,
    PackingSlip = 1,
    Invoice = 2,
    CustomerCredit = 3,
    VendorCredit = 4,
    PurchaseOrder = 5
}
