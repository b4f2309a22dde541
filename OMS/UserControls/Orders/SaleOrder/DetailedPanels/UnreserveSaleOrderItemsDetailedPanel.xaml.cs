/*
 * Only constructs the panel's XAML-defined content; this plain UserControl adds no code-side
 * behaviour beyond that call.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.DetailedPanels
{
    /// <summary>
    ///     Логика взаимодействия для UnreserveSaleOrderItemsDetailedPanel.xaml
    /// </summary>
    public partial class UnreserveSaleOrderItemsDetailedPanel : UserControl
    {
        public UnreserveSaleOrderItemsDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
