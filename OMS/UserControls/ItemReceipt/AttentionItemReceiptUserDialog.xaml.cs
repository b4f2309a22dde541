/*
 * Code-behind for a BaseChildControl view with no logic of its own; the constructor only loads the
 * matching XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.ItemReceipt
{
    /// <summary>
    /// Interaction logic for AttentionItemReceiptUserDialog.xaml
    /// </summary>
    public partial class AttentionItemReceiptUserDialog : BaseChildControl
    {
        public AttentionItemReceiptUserDialog()
        {
            InitializeComponent();
        }
    }
}
