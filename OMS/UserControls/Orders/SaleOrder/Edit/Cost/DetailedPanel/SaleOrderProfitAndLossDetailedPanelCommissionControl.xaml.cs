/*
 * Code-behind for a WPF user control with no logic of its own; constructing it only builds the
 * element tree declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost.DetailedPanel
{
    /// <summary>
    /// Interaction logic for SaleOrderProfitAndLossDetailedPanelCommissionControl.xaml
    /// </summary>
    public partial class SaleOrderProfitAndLossDetailedPanelCommissionControl : UserControl
    {
        #region Constructors

        public SaleOrderProfitAndLossDetailedPanelCommissionControl()
        {
            // Builds the tree from the XAML; named elements stay null until this call returns, so
            // any code added here goes after it.
            InitializeComponent();
        }

        #endregion
    }
}
