/*
 * Code-behind for a BaseChildControl view with no added behavior; construction only runs
 * InitializeComponent to build the markup's elements.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.ItemReceipt
{
    /// <summary>
    /// Interaction logic for ItemReceiptPrintPreviewControl.xaml
    /// </summary>
    public partial class ItemReceiptPrintPreviewControl : BaseChildControl
    {
        public ItemReceiptPrintPreviewControl()
        {
            InitializeComponent();
        }
    }
}
