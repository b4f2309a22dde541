/*
 * Builds this panel's markup-defined content at construction only; the plain UserControl defines
 * no logic of its own in code.
 */
using OMS.ViewModels.SaleOrder.Edit;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.DetailedPanels
{
    /// <summary>
    ///     Логика взаимодействия для SoHistoryDetailedPanel.xaml
    /// </summary>
    public partial class SoHistoryDetailedPanel : UserControl
    {
        public SoHistoryDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
