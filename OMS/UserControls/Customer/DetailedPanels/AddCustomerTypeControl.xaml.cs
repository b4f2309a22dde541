/*
 * Code-behind for a BaseChildControl that only loads its XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer.DetailedPanels
{
	public partial class AddCustomerTypeControl : BaseChildControl
    {
        public AddCustomerTypeControl()
        {
            // Builds the layout declared in XAML.
            this.InitializeComponent();
        }
    }
}
