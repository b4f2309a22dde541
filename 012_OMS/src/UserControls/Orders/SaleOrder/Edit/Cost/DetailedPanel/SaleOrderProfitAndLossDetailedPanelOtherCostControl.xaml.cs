using System.Windows;
using System.Windows.Controls;
using OMS.QBO.Server.Enums;
using OMS.QBO.Server.Services.Order;
using OMS.UserControls.Orders.SaleOrder.Edit.Cost.Model.SoCosting;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost.DetailedPanel;

/// <summary>
/// Interaction logic for SaleOrderProfitAndLossDetailedPanelOtherCostControl.xaml
/// </summary>
public partial class SaleOrderProfitAndLossDetailedPanelOtherCostControl : UserControl
{
    #region Constructors

    public SaleOrderProfitAndLossDetailedPanelOtherCostControl()
    {
        // Only loads the XAML for the other-costs section.
        InitializeComponent();
    }

    #endregion
}
