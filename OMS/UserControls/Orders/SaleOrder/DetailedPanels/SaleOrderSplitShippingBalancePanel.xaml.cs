/*
 * Loads the panel's XAML layout when constructed and adds no code; as a plain UserControl its
 * behaviour sits in markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.DetailedPanels
{
    /// <summary>
    ///     Логика взаимодействия для SaleOrderSplitShippingBalancePanel.xaml
    /// </summary>
    public partial class SaleOrderSplitShippingBalancePanel : UserControl
    {
        public SaleOrderSplitShippingBalancePanel()
        {
            InitializeComponent();
        }
    }
}
