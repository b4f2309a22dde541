/*
 * Code-behind for the gift card list control that only loads its XAML markup.
 */
namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.GiftCards;

public partial class GiftCardListControl
{
    public GiftCardListControl()
    {
        InitializeComponent();
    }
}
