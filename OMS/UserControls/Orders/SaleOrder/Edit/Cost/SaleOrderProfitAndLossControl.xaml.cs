/*
 * Code-behind for a WPF user control whose constructor only builds the element tree declared in
 * its XAML. It imports the detailed-panel namespace and DevExpress editor, bar and grid types, but
 * nothing here uses them.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using OMS.Core;
using OMS.Domain;
using OMS.Domain.Enums;
using OMS.Shared.Common.Enums;
using OMS.UserControls.Orders.SaleOrder.Edit.Cost.DetailedPanel;
using OMS.Utils.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows;
using OMS.Controls;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost;

/// <summary>
/// Interaction logic for SaleOrderProfitAndLossControl.xaml
/// </summary>
public partial class SaleOrderProfitAndLossControl : UserControl
{
    #region Constructors

    public SaleOrderProfitAndLossControl()
    {
        // Builds the tree from the XAML; named elements stay null until this call returns, so any
        // code added here goes after it.
        InitializeComponent();
    }

    #endregion
}
