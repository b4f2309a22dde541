/*
 * Code-behind for the customer notes tab in the point-of-sale dialogs; it only loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosCustomerTabs
{
    /// <summary>
    /// Interaction logic for PosCustomerNotesTabControl.xaml
    /// </summary>
    public partial class PosCustomerNotesTabControl : UserControl
    {
        public PosCustomerNotesTabControl()
        {
            InitializeComponent();
        }
    }
}
