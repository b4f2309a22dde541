/*
 * Code-behind for the special orders detail panel that only loads its markup.
 */
namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.SpecialOrders;

public partial class SpecialOrdersDetailedPanelControl
{
    public SpecialOrdersDetailedPanelControl()
    {
        InitializeComponent();
    }
}
