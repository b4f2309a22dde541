/*
 * Code-behind for a WPF user control with no logic of its own; constructing it only builds the
 * element tree declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost.DetailedPanel;

/// <summary>
/// Interaction logic for SaleOrderProfitAndLossDetailedPanelOtherCostControl.xaml
/// </summary>
public partial class SaleOrderProfitAndLossDetailedPanelOtherCostControl : UserControl
{
    #region Constructors

    public SaleOrderProfitAndLossDetailedPanelOtherCostControl()
    {
        // Builds the tree from the XAML; named elements are null before this call.
        InitializeComponent();
    }

    #endregion
}
