/*
 * A UserControl whose code-behind does nothing but load its XAML layout; whatever the panel
 * displays is defined in the markup.
 */
using OMS.ViewModels.SuggestPurchaseOrder;
using System.Windows.Controls;

namespace OMS.UserControls.SuggestPurchaseOrder.DetailedPanels
{
    /// <summary>
    /// Interaction logic for SuggestStockBreakdownsDetailedPanel.xaml
    /// </summary>
    public partial class SuggestStockBreakdownsDetailedPanel : UserControl
    {
        public SuggestStockBreakdownsDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
