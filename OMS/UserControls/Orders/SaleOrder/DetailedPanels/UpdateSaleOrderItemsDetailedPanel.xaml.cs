/*
 * Loads the panel's XAML layout in its constructor and does nothing more; any logic of this plain
 * UserControl lives in markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.DetailedPanels
{
    /// <summary>
    ///     Логика взаимодействия для UpdateSaleOrderItemsDetailedPanel.xaml
    /// </summary>
    public partial class UpdateSaleOrderItemsDetailedPanel : UserControl
    {
        public UpdateSaleOrderItemsDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
