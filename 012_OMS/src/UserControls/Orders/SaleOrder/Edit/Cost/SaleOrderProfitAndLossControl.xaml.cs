using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.WindowsUI;
using DevExpress.XtraCharts;
using DevExpress.XtraRichEdit.Model;
using OMS.BusinessLogic.Calendar.Services;
using OMS.BusinessLogic.CustomControl;
using OMS.BusinessLogic.Orders;
using OMS.BusinessLogic.Orders.Managers;
using OMS.BusinessLogic.Orders.Models;
using OMS.BusinessLogic.Orders.Services;
using OMS.BusinessLogic.Product.Services;
using OMS.BusinessLogic.Quoting.Models.Orders.SaleOrder;
using OMS.BusinessLogic.Quoting.Services;
using OMS.Core;
using OMS.Domain;
using OMS.Domain.Calendar.Domain;
using OMS.Domain.Controls.AutoComplete.PriceControl;
using OMS.Domain.Enums;
using OMS.Domain.Order.Domain.SaleOrder;
using OMS.Server.ApiResponse.Domain.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Sessions;
using OMS.UserControls.Common.Wait.Window;
using OMS.UserControls.CustomControl;
using OMS.UserControls.Orders.SaleOrder.Edit.Cost.DetailedPanel;
using OMS.UserControls.Product;
using OMS.UserControls.Quotations.Locations;
using OMS.UserControls.Quotations.OutputComponents;
using OMS.UserControls.SaleOrder.Edit;
using OMS.Utils.Extensions;
using OMS.View.Core.Common.Events;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows;
using OMS.View.Core.Windows.MessageBoxes;
using OMS.View.Domain;
using OMS.View.Localization;
using EVBEDEX.Domain.Enums.Layout;
using EVBEDEX.Domain.Layout.Domain.Base;
using Cell = DevExpress.Xpf.Grid.Cell;
using Column = DevExpress.Xpf.Grid.Column;
using OMS.Controls;
using OMS.Models.Schedule.Event;
using OMS.Models.Shared.Common;
using OMS.QBO.Server.Managers;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost;

/// <summary>
/// Interaction logic for SaleOrderProfitAndLossControl.xaml
/// </summary>
public partial class SaleOrderProfitAndLossControl : UserControl
{
    #region Constructors

    /// <summary>
    /// Only loads the XAML; the profit and loss layout is defined in the markup.
    /// </summary>
    public SaleOrderProfitAndLossControl()
    {
        InitializeComponent();
    }

    #endregion
}
