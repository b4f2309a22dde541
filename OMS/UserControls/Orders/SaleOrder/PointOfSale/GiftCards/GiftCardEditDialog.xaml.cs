/*
 * Code-behind for the gift card edit dialog that only loads its XAML markup.
 */
namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.GiftCards;

public partial class GiftCardEditDialog
{
    public GiftCardEditDialog()
    {
        InitializeComponent();
    }
}
