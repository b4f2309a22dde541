/*
 * Code-behind for a BaseChildControl view; it adds no members, and the constructor only loads the
 * XAML definition.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.ItemReceipt
{
    /// <summary>
    /// Interaction logic for ItemReceiptEditWindow.xaml
    /// </summary>
    public partial class ItemReceiptEditWindow : BaseChildControl
    {
        public ItemReceiptEditWindow()
        {
            InitializeComponent();
        }
    }
}
