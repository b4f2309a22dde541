/*
 * Only loads this panel's XAML-defined content when constructed; as a plain UserControl it holds
 * no code-side logic.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.DetailedPanels
{
    /// <summary>
    ///     Логика взаимодействия для CustomerItemSummaryPanel.xaml
    /// </summary>
    public partial class CustomerItemSummaryPanel : UserControl
    {
        public CustomerItemSummaryPanel()
        {
            InitializeComponent();
        }
    }
}
