using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;
using System.Windows.Documents;
using OMS.BusinessLogic.Orders;
using OMS.BusinessLogic;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors.Helpers;
using System.Collections.Generic;
using OMS.Core;
using OMS.Models.Shared.Schedule.Thresholds;
using OMS.UserControls.Orders.SaleOrder.Edit;
using OMS.BusinessLogic.MaterialRequirement.Services;
using OMS.UserControls.Orders.SaleOrder.Lots;
using OMS.Domain.Enums;
using OMS.Utils.Extensions;
using OMS.View.Core.Messaging;
using OMS.View.Core.Common.Messaging;
using OMS.View.Domain;
using OMS.View.Core.UserControls.Base;
using OMS.Server.ApiResponse.Domain.Lot;
using OMS.Server.ApiResponse.Domain.Order;
using OMS.View.Core.Common.WindowPrinting.Messages;
using OMS.Shared.Common;
using OMS.View.Core.Common.Events;
using OMS.Controls;
using DevExpress.Xpf.Grid.LookUp;
using OMS.View.Core.Common.WindowPrinting.Settings;
using OMS.Client.Data;
using OMS.Managers;
using OMS.Models.Shared.ApiResponse;
using OMS.Models.Shared.Orders.Thresholds;
using OMS.Utils.Mapper;
using OMS.View.Core.Windows;
using OMS.View.Core.Converters;
using OMS.Client.Log.Managers;
using Newtonsoft.Json;
using OMS.BusinessLogic.MaterialRequirement.Business;
using OMS.Client.Data.Managers.Models;
using OMS.Domain.Lot.Domain;
using OMS.View.Localization;
using OMS.View.Core.Windows.Messages.Dialog;
using OMS.View.Core.Windows.MessageBoxes;
using WarningResponseType = OMS.Server.ApiResponse.Domain.Warning.WarningResponseType;
using static OMS.Domain.Enums.Event;
using static OMS.Datasource.Client.Data.WarehouseList;
using LocationModel = OMS.Domain.Lot.Models.LocationModel;
using OMS.Server.ApiResponse.Domain.Warning;

namespace OMS.UserControls.Orders.SaleOrder.List;

/// <summary>
/// Interaction logic for HoldDetailPanelControl.xaml
/// </summary>
public partial class HoldDetailPanelControl : UserControl
{
    #region Constructors

    /// <summary>
    /// Only loads the XAML; the hold detail layout and behaviour live in the markup.
    /// </summary>
    public HoldDetailPanelControl()
    {
        InitializeComponent();
    }

    #endregion
}
