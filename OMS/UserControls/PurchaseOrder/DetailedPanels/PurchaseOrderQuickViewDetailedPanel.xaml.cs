/*
 * Code-behind for a UserControl that adds no logic; the constructor calls InitializeComponent to
 * build the content declared in the XAML.
 */
using OMS.View.Core;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.PurchaseOrder.DetailedPanels
{
    /// <summary>
    /// Interaction logic for PurchaseOrderQuickViewDetailedPanel.xaml
    /// </summary>
    public partial class PurchaseOrderQuickViewDetailedPanel : UserControl
    {
        public PurchaseOrderQuickViewDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
