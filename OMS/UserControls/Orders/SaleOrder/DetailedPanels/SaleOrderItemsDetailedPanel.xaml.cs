/*
 * Only loads this panel's XAML-defined layout at construction; the plain UserControl carries no
 * code-side logic.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.DetailedPanels
{
    /// <summary>
    ///     Логика взаимодействия для SaleOrderItemsDetailedPanel.xaml
    /// </summary>
    public partial class SaleOrderItemsDetailedPanel : UserControl
    {
        public SaleOrderItemsDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
