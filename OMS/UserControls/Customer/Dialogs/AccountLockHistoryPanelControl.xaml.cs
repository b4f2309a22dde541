/*
 * Code-behind for a plain UserControl that only loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Customer.Dialogs
{
    public partial class AccountLockHistoryPanelControl : UserControl
    {
        public AccountLockHistoryPanelControl()
        {
            // Instantiates the elements declared in the XAML.
            this.InitializeComponent();
        }
    }
}
