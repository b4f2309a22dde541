/*
 * Code-behind for a plain UserControl whose constructor only runs InitializeComponent and adds
 * nothing else.
 */
using System.Windows.Controls;

namespace OMS.UserControls.ItemReceipt.DetailedPanel
{
    public partial class ItemReceiptQuickViewPanelControl : UserControl
    {
        public ItemReceiptQuickViewPanelControl()
        {
            InitializeComponent();
        }
    }
}
