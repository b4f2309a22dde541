using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using OMS.Core;
using OMS.Domain;
using OMS.BusinessLogic.Product.Services;
using OMS.BusinessLogic.Quoting;
using OMS.BusinessLogic.Orders;
using OMS.Domain.Order.Domain.SaleOrder;
using OMS.Server.ApiResponse.Domain.Order;
using OMS.QBO.Server.Domain.Orders;
using OMS.QBO.Server.Services.Order;
using OMS.UserControls.Product;
using OMS.Utils.Extensions;
using OMS.View.Core.Common.Messaging;
using OMS.View.Domain;
using OMS.View.Localization;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost;

public partial class SaleOrderCostTabContentControl : UserControl
{
    /// <summary>
    /// Only loads the XAML for the cost tab.
    /// </summary>
    public SaleOrderCostTabContentControl()
    {
        InitializeComponent();
    }
}
