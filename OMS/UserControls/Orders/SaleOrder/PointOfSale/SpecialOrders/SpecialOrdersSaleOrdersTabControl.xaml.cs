/*
 * Code-behind for the special orders sale orders tab that only loads its markup.
 */
namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.SpecialOrders;

public partial class SpecialOrdersSaleOrdersTabControl
{
    public SpecialOrdersSaleOrdersTabControl()
    {
        InitializeComponent();
    }
}
