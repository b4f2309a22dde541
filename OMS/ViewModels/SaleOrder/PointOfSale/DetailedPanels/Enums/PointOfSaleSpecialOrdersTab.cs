/*
 * Point of sale detailed panel tabs: sale orders or special orders.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DetailedPanels.Enums;

public enum PointOfSaleSpecialOrdersTab
{
    SaleOrders = 0,
    SpecialOrders = 1
}
