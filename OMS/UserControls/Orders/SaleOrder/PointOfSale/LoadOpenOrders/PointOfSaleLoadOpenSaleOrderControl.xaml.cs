/*
 * Code-behind for the open sale order control that only loads its markup.
 */
namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.LoadOpenOrders;

public partial class PointOfSaleLoadOpenSaleOrderControl
{
    public PointOfSaleLoadOpenSaleOrderControl()
    {
        InitializeComponent();
    }
}
