/*
 * Loads this panel's XAML-defined content at construction only; the plain UserControl adds no
 * logic in code.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.DetailedPanels
{
    /// <summary>
    ///     Логика взаимодействия для OrderPrintConfigurationPanel.xaml
    /// </summary>
    public partial class OrderPrintConfigurationPanel : UserControl
    {
        public OrderPrintConfigurationPanel()
        {
            InitializeComponent();
        }
    }
}
