/*
 * Code-behind for a transfer order panel whose constructor only builds its content from XAML.
 */
namespace OMS.UserControls.Orders.TransferOrder.DetailedPanels
{
    /// <summary>
    /// Interaction logic for TransferOrderBulkItemsAddDetailedPanel.xaml
    /// </summary>
    public partial class TransferOrderBulkItemsAddDetailedPanel
    {
        public TransferOrderBulkItemsAddDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
