using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Helpers;
using DevExpress.Xpf.Grid.LookUp;
using DevExpress.XtraGrid.Menu;
using DevExpress.Xpf.Scheduling.Reporting;
using DevExpress.XtraGrid.Views.Grid;
using System.Collections.Generic;
using DevExpress.Xpf.Charts;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.Xpf.Export;
using OMS.BusinessLogic;
using OMS.BusinessLogic.Orders.Models;
using OMS.BusinessLogic.Product.Services;
using OMS.Core;
using OMS.Domain.Enums;
using DevExpress.Xpf.Printing.Printing;
using OMS.Core.Base;
using OMS.BusinessLogic.Local;
using OMS.UserControls.Common.MessageBoxes;
using OMS.Resources.Images;
using OMS.BusinessLogic.Permissions.Managers;
using OMS.Domain.Models.Parameters;
using OMS.QBO.Server.Managers;
using OMS.Server.ApiResponse.Domain.Product;
using OMS.Resource;
using OMS.Server.ApiResponse.Domain.Order;
using OMS.View.Core.Common.Events;
using OMS.UserControls.Orders.SaleOrder.Edit;
using OMS.UserControls.Products.ProductCard;
using OMS.Utils.Extensions;
using OMS.View.Core.Common.Messaging;
using OMS.View.Core.Common.Popups.Expand.DataGrid.Locations;
using OMS.View.Core.Common.ShortcutKeys;
using OMS.View.Core.Common.ShortcutKeys.Enums;
using OMS.View.Core.Common.WindowPrinting.Messages;
using OMS.View.Core.Converters;
using OMS.View.Core.Exceptions;
using OMS.View.Core.Session;
using OMS.View.Core.UserControls.Base;
using OMS.View.Domain;

namespace OMS.UserControls.Orders.SaleOrder.List;

/// <summary>
/// Interaction logic for SaleOrderListContentControl.xaml
/// </summary>
public partial class SaleOrderListContentControl : UserControl
{
    #region Constructors

    /// <summary>
    /// Only loads the XAML; the list content, grid and commands are defined in the markup.
    /// </summary>
    public SaleOrderListContentControl()
    {
        InitializeComponent();
    }

    #endregion
}
