/*
 * Code-behind for a BaseChildControl subclass whose constructor only builds the visual tree
 * declared in its XAML.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.Dialogs
{
    public partial class BulkPriceUpdateCustomerPricingControl : BaseChildControl
    {
        public BulkPriceUpdateCustomerPricingControl()
        {
            InitializeComponent();
        }
    }
}
