/*
 * Code-behind for a BaseChildControl with no code beyond loading its XAML layout.
 */
using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer.Dialogs
{
    public partial class ShippingLockOverrideControl : BaseChildControl
    {
        public ShippingLockOverrideControl()
        {
            this.InitializeComponent();
        }
    }
}
