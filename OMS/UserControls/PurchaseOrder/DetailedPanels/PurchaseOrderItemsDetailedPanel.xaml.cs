/*
 * Code-behind for a UserControl whose only work is loading its XAML-defined layout through
 * InitializeComponent in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.PurchaseOrder.DetailedPanels
{
    /// <summary>
    /// Interaction logic for PurchaseOrderItemsDetailedPanel.xaml
    /// </summary>
    public partial class PurchaseOrderItemsDetailedPanel : UserControl
    {
        public PurchaseOrderItemsDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
