/*
 * Plain WPF UserControl rather than BaseChildControl; its code-behind holds no logic, and the
 * constructor just builds the XAML element tree.
 */
using System.Windows.Controls;

namespace OMS.UserControls.ItemReceipt.DetailedPanel
{
    /// <summary>
    /// Interaction logic for ItemReceiptActionsManagerPanelControl.xaml
    /// </summary>
    public partial class ItemReceiptActionsManagerPanelControl : UserControl
    {
        public ItemReceiptActionsManagerPanelControl()
        {
            InitializeComponent();
        }
    }
}
