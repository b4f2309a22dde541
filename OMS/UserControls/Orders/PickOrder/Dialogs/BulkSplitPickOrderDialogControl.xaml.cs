/*
 * Code-behind that only loads the dialog's XAML layout and adds no logic of its own.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.PickOrder.Dialogs
{
    /// <summary>
    /// View of BulkSplitPickOrderDialogViewModel.
    /// </summary>
    public partial class BulkSplitPickOrderDialogControl : BaseChildControl
    {
        public BulkSplitPickOrderDialogControl()
        {
            // Elements named in the markup exist only after this call returns.
            InitializeComponent();
        }
    }
}
