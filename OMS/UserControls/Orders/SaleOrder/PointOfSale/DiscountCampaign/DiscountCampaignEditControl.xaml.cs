/*
 * Code-behind for the discount campaign edit control; the constructor only loads its XAML markup
 * and adds no logic.
 */
using DevExpress.Xpf.Grid;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.DiscountCampaign;

public partial class DiscountCampaignEditControl
{
    public DiscountCampaignEditControl()
    {
        InitializeComponent();
    }
}
