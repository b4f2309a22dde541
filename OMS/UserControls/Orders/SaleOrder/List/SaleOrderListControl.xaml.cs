/*
 * Child control for the sale order list, marked with a RoleAccess attribute naming the
 * WorkWithOrders role; its constructor only builds the element tree declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Core;
using OMS.Domain;
using OMS.Domain.Enums;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.UserControls.Orders.SaleOrder.Edit;
using OMS.Utils.Extensions;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder.List;

/// <summary>
/// Interaction logic for SaleOrderListControl.xaml
/// </summary>
[RoleAccess(UserRoles.WorkWithOrders)]
public partial class SaleOrderListControl : BaseChildControl
{
    #region Constructors

    public SaleOrderListControl()
    {
        // Named elements stay null until this call returns, so code added here goes after it.
        InitializeComponent();
    }

    #endregion
}
