using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows;
using OMS.View.Core.Windows.MessageBoxes;
using OMS.Resor.Moduler.Domain.Order.Domain.Order.Domain.Jobs;
using OMS.BusinessLogic.Calendar.Services;
using OMS.BusinessLogic.Orders;
using OMS.BusinessLogic.Orders.Models;
using OMS.BusinessLogic.Product.Managers;
using OMS.BusinessLogic.Product.Services;
using OMS.BusinessLogic.Product.Services.Local;
using OMS.BusinessLogic.Provisioners;
using OMS.BusinessLogic.Quoting.Logic.Documents;
using OMS.BusinessLogic.Quoting.Models.Orders.SaleOrder;
using OMS.BusinessLogic.Quoting.Services;
using OMS.BusinessLogic.Resources.Scrap.Managers;
using OMS.BusinessLogic.Resources.Scrap.Services;
using OMS.BusinessLogic.Users.Services;
using OMS.Core;
using OMS.Domain;
using OMS.Domain.Exceptions;
using OMS.Domain.Item.Domain.Manufacturing;
using OMS.Domain.Order.Domain.SaleOrder;
using OMS.QBO.Server.Enums;
using OMS.QBO.Server.Managers;
using OMS.QBO.Server.Models.Entities;
using OMS.QBO.Server.Models.Responses.Queries.Models;
using OMS.QBO.Server.Models.Responses.Queries.Models.ItemService;
using OMS.QBO.Server.Services.Order;
using OMS.QBO.Server.Services.Product;
using OMS.QBO.Server.Services.Shared;
using OMS.Resor.Moduler.Domain.Order.Models.Jobs;
using OMS.Resources.Images;
using OMS.Server.ApiResponse.Domain.Order;
using OMS.Server.ApiResponse.Response.Job;
using OMS.Server.ApiResponse.Response.Provision;
using OMS.Server.Function.Quoting.Models.WorkOrder.Output;
using OMS.Shared.Common.DataType;
using OMS.Shared.Common.Enums;
using OMS.UserControls.Common.Windows.ExpandComment;
using OMS.UserControls.Controls;
using OMS.UserControls.Fascades.ProvisionerSettingsButtonFascade;
using OMS.UserControls.JobComment;
using OMS.UserControls.Orders.SaleOrder.Edit.Cost.Controls;
using OMS.UserControls.Orders.SaleOrder.Edit.Cost.Model.ItemCost;
using OMS.UserControls.Orders.SaleOrder.Edit.Cost.Model.SoCosting;
using OMS.UserControls.Orders.SaleOrder.Returns.Components;
using OMS.UserControls.Product;
using OMS.UserControls.Quotations;
using OMS.UserControls.Quotations.Controls;
using OMS.UserControls.Quotations.OutputComponents;
using OMS.UserControls.Quotations.Popup;
using OMS.UserControls.SaleOrder.Edit;
using OMS.Utils.Extensions;
using OMS.View.Core.Common.Events;
using OMS.View.Core.Common.Messaging;
using OMS.View.Domain;
using OMS.View.Localization;
using OMS.View.Localization.Resources;
using EVBEDEX.Domain.Enums;
using EVBEDEX.Domain.Enums.Layout;
using DevExpress.Xpf.Grid;
using OMS.Controls;
using OMS.Datasource.Client.Data.Data;
using OMS.Domain.Order.Domain.SaleOrder.Data.Enum;
using OMS.Shared.Common;
using OMS.UserControls.Common.MessageBoxes;
using OMS.View.Core.Windows.Messages.Dialog;
using OMS.View.Domain.ConfiguredColumn.ConfigColumn;
using OMS.View.Domain.ConfiguredColumn.Line;
using OMS.View.Domain.ConfiguredColumn.Line.Models;
using static OMS.QBO.Server.Services.Stock.SaleOrderStockService;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost.DetailedPanel
{
    /// <summary>
    /// Interaction logic for SaleOrderProfitAndLossDetailedPanelCostDetailsControl.xaml
    /// </summary>
    public partial class SaleOrderProfitAndLossDetailedPanelCostDetailsControl : UserControl
    {
        #region Constructors

        /// <summary>
        /// Only loads the XAML; the cost detail content and its behaviour come from the markup and
        /// bindings.
        /// </summary>
        public SaleOrderProfitAndLossDetailedPanelCostDetailsControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
