/*
 * A BaseChildControl whose code-behind contains nothing except the constructor that loads its
 * XAML-declared content.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.ItemReceipt
{
    /// <summary>
    /// Interaction logic for ItemReceiptListControl.xaml
    /// </summary>
    public partial class ItemReceiptListControl : BaseChildControl
    {
        public ItemReceiptListControl()
        {
            InitializeComponent();
        }
    }
}
