/*
 * Child control whose constructor only builds the element tree declared in its XAML; it adds no
 * handlers or state.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Domain;
using OMS.Domain.Enums;
using OMS.Shared.Common.Enums;
using OMS.UserControls.Orders.SaleOrder.Edit;
using OMS.View.Core.UserControls.Base;
using DevExpress.Xpf.Grid;

namespace OMS.UserControls.Orders.SaleOrder.Lots;

/// <summary>
/// Interaction logic for LotHistoryControl.xaml
/// </summary>
public partial class LotHistoryControl : BaseChildControl
{
    #region Constructors

    public LotHistoryControl()
    {
        // Named elements stay null until this call returns, so code added here goes after it.
        InitializeComponent();
    }

    #endregion
}
