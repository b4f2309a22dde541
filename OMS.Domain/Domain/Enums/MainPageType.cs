/*
 * Main document page kinds, from purchase order to invoice, at implicit values 0 to 4.
 */
namespace OMS.Domain.Enums;

public enum MainPageType
{
    PurchaseOrder,
    SaleOrder,
    ShipOrder,
    Bill,
    Invoice
}
