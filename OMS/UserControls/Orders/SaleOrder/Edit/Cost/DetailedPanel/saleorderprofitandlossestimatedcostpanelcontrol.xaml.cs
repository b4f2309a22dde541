/*
 * Code-behind for a plain WPF UserControl panel whose constructor only loads its XAML-defined
 * layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost.DetailedPanel;

public partial class SaleOrderProfitAndLossEstimatedCostPanelControl : UserControl
{
    #region Methods

    #region Public

    public SaleOrderProfitAndLossEstimatedCostPanelControl()
    {
        InitializeComponent();
    }

    #endregion

    #endregion
}
