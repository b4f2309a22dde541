/*
 * Code-behind for a BaseChildControl that adds nothing beyond loading its XAML.
 */
using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer.Dialogs
{
    public partial class AccountLockRemoveControl : BaseChildControl
    {
        public AccountLockRemoveControl()
        {
            this.InitializeComponent();
        }
    }
}
