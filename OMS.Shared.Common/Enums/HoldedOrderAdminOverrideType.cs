/*
 * Names what an admin hold override covers. The first four members count 0 to 3, and later members
 * set explicit values.
 */
namespace OMS.Shared.Common.Enums
{
    public enum HoldedOrderAdminOverrideType
    {
        None,
        OnlySaleOrder,
        OnlyShipOrder,
        SaleAndShipOrders,

        Cashier = 4,
        Payment = 6,
        SaleOrder = 8,
        Quote = 9,
        Sales = 10,
        FinanceAndSales = 11,
    }
}
