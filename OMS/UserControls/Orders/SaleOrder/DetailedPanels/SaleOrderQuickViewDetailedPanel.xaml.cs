/*
 * Constructs the panel's XAML-defined content and does nothing else; any behaviour of this plain
 * UserControl lives in its markup.
 */
using System.Windows.Controls;
using System.Windows;

namespace OMS.UserControls.Orders.SaleOrder.DetailedPanels
{
    /// <summary>
    ///     Логика взаимодействия для SaleOrderQuickViewDetailedPanel.xaml
    /// </summary>
    public partial class SaleOrderQuickViewDetailedPanel : UserControl
    {
        public SaleOrderQuickViewDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
