/*
 * Code-behind for a BaseChildControl with no code beyond loading its XAML.
 */
using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer.Dialogs
{
    public partial class AdminOverrideControl : BaseChildControl
    {
        public AdminOverrideControl()
        {
            this.InitializeComponent();
        }
    }
}
