/*
 * Constructs the panel's XAML layout and does nothing else; any behaviour this plain UserControl
 * shows lives in its markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.DetailedPanels
{
    /// <summary>
    ///     Логика взаимодействия для CustomerLastSoldDetailedPanel.xaml
    /// </summary>
    public partial class CustomerLastSoldDetailedPanel : UserControl
    {
        public CustomerLastSoldDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
