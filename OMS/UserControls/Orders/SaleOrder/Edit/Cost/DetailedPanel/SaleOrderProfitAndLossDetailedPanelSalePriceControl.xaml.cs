/*
 * Code-behind for a WPF user control with no logic of its own; constructing it only builds the
 * element tree declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using OMS.Core;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost.DetailedPanel
{
    /// <summary>
    /// Interaction logic for SaleOrderProfitAndLossDetailedPanelSalePriceControl.xaml
    /// </summary>
    public partial class SaleOrderProfitAndLossDetailedPanelSalePriceControl : UserControl
    {
        #region Constructors

        public SaleOrderProfitAndLossDetailedPanelSalePriceControl()
        {
            // Builds the tree from the XAML; named elements stay null until this call returns, so
            // any code added here goes after it.
            InitializeComponent();
        }

        #endregion
    }
}
