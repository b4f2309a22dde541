/*
 * Code-behind for a WPF user control with no logic of its own; constructing it only builds the
 * element tree declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost.DetailedPanel
{
    /// <summary>
    /// Interaction logic for SaleOrderProfitAndLossDetailedPanelControl.xaml
    /// </summary>
    public partial class SaleOrderProfitAndLossDetailedPanelControl : UserControl
    {
        #region Constructors

        public SaleOrderProfitAndLossDetailedPanelControl()
        {
            // Builds the tree from the XAML; named elements stay null until this call returns, so
            // later code goes after it.
            InitializeComponent();
        }

        #endregion
    }
}
