/*
 * Code-behind for the special orders requests tab that only loads its markup.
 */
namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.SpecialOrders;

public partial class SpecialOrdersRequestsTabControl
{
    public SpecialOrdersRequestsTabControl()
    {
        InitializeComponent();
    }
}
