/*
 * Code-behind for a BaseChildControl that only loads its XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer.ItemPricing
{
    public partial class ItemPricingWindow : BaseChildControl
    {
        public ItemPricingWindow()
        {
            this.InitializeComponent();
        }
    }
}
