/*
 * Code-behind for the open transfer order control that only loads its markup.
 */
namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.LoadOpenOrders;

public partial class PointOfSaleLoadOpenTransferOrderControl
{
    public PointOfSaleLoadOpenTransferOrderControl()
    {
        InitializeComponent();
    }
}
