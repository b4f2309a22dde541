/*
 * Plain UserControl code-behind with nothing beyond construction; InitializeComponent creates the
 * elements and named fields declared in the paired XAML markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.ItemReceipt.DetailedPanel
{
    /// <summary>
    /// Interaction logic for ItemReceiptConvertToDraftPanelControl.xaml
    /// </summary>
    public partial class ItemReceiptConvertToDraftPanelControl : UserControl
    {
        public ItemReceiptConvertToDraftPanelControl()
        {
            InitializeComponent();
        }
    }
}
