/*
 * Code-behind whose constructor only loads the XAML for this BaseChildControl.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.ItemReceipt
{
    public partial class QuickAddItemReceiptWindow : BaseChildControl
    {
        public QuickAddItemReceiptWindow()
        {
            InitializeComponent();
        }

    }
}
