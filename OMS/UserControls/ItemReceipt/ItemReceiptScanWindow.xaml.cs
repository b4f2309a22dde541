/*
 * BaseChildControl code-behind with no logic beyond InitializeComponent, which builds the elements
 * described in the paired XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.ItemReceipt
{
    /// <summary>
    /// Interaction logic for ItemReceiptScanWindow.xaml
    /// </summary>
    public partial class ItemReceiptScanWindow : BaseChildControl
    {
        public ItemReceiptScanWindow()
        {
            InitializeComponent();
        }
    }
}
