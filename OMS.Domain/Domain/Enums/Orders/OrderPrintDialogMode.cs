/*
 * Which kind of order a print dialog is opened for.
 */
namespace OMS.Domain.Enums.Orders;

public enum OrderPrintDialogMode
{
    PointOfSale,
    SaleOrder,
    ShipOrder,
}
