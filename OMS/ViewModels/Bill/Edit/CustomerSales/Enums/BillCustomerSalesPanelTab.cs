/*
 * Tabs of the bill customer-sales panel, by customer or by item.
 */
namespace OMS.ViewModels.Bill.Edit.CustomerSales.Enums
{
    public enum BillCustomerSalesPanelTab
    {
        Customers = 0,

        ByItem = 1
    }
}
