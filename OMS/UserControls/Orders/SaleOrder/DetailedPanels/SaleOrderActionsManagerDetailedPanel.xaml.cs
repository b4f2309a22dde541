/*
 * Builds the panel's markup-defined content in its constructor and nothing more; as a plain
 * UserControl it defines no behaviour in code.
 */
using OMS.ViewModels.SaleOrder.Edit;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.DetailedPanels
{
    /// <summary>
    ///     Логика взаимодействия для SaleOrderActionsManagerDetailedPanel.xaml
    /// </summary>
    public partial class SaleOrderActionsManagerDetailedPanel : UserControl
    {
        public SaleOrderActionsManagerDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
