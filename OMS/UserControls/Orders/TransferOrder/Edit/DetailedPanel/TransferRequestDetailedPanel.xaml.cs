/*
 * Code-behind for a transfer request panel whose constructor only builds its content from XAML.
 */
namespace OMS.UserControls.Orders.TransferOrder.Edit.DetailedPanel
{
    /// <summary>
    /// Interaction logic for TransferRequestDetailedPanel.xaml
    /// </summary>
    public partial class TransferRequestDetailedPanel
    {
        public TransferRequestDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
