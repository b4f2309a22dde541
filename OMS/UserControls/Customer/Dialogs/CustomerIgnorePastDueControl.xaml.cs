/*
 * Code-behind for a BaseChildControl whose only code loads its XAML layout.
 */
using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer.Dialogs
{
    public partial class CustomerIgnorePastDueControl : BaseChildControl
    {
        public CustomerIgnorePastDueControl()
        {
            this.InitializeComponent();
        }
    }
}
