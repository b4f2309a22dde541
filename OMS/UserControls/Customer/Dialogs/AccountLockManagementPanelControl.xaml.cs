/*
 * Code-behind for a plain WPF UserControl whose only code loads the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Customer.Dialogs
{
    public partial class AccountLockManagementPanelControl : UserControl
    {
        #region Constructors and Destructor

        public AccountLockManagementPanelControl()
        {
            // Creates the controls declared in the XAML markup.
            this.InitializeComponent();
        }

        #endregion Constructors and Destructor
    }
}
