/*
 * Code-behind for the discount campaign list control that only loads its XAML markup.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.DiscountCampaign;

public partial class DiscountCampaignListControl
{
    public DiscountCampaignListControl()
    {
        InitializeComponent();
    }
}
