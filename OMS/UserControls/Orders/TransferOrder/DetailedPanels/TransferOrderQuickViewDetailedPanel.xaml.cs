/*
 * Code-behind for another transfer order panel; its constructor only loads the content defined in
 * XAML.
 */
namespace OMS.UserControls.Orders.TransferOrder.DetailedPanels
{
    /// <summary>
    /// Interaction logic for TransferOrderQuickViewDetailedPanel.xaml
    /// </summary>
    public partial class TransferOrderQuickViewDetailedPanel
    {
        public TransferOrderQuickViewDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
