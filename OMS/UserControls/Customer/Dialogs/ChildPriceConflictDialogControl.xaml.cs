/*
 * Code-behind for dialog content with an object input type that only loads its XAML.
 */
using System.Windows.Controls;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Customer.Dialogs
{
    public partial class ChildPriceConflictDialogControl : BaseDialogContent<object>
    {
        public ChildPriceConflictDialogControl()
        {
            this.InitializeComponent();
        }
    }
}
