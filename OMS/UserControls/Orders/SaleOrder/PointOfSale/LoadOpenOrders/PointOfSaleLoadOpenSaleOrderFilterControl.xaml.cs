/*
 * Code-behind for the open sale order filter control that only loads its markup.
 */
namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.LoadOpenOrders;

public partial class PointOfSaleLoadOpenSaleOrderFilterControl
{
    public PointOfSaleLoadOpenSaleOrderFilterControl()
    {
        InitializeComponent();
    }
}
