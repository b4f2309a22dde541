using System.Windows;
using System.Windows.Controls;
using OMS.BusinessLogic.Buying.Models;
using OMS.BusinessLogic.Buying.Services;
using OMS.BusinessLogic.Product.Services;
using OMS.BusinessLogic.Product.Models;
using OMS.BusinessLogic.PurchaseQuantityUnitOfMeasures.Managers;
using OMS.Domain;
using OMS.Domain.Controls.AutoComplete.PriceControl;
using OMS.Domain.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Login;
using OMS.Shared.Common.Sessions;
using OMS.UserControls.Common.Windows.Expand;
using OMS.UserControls.Controls;
using OMS.UserControls.Orders.SaleOrder.Edit;
using OMS.UserControls.Quotations;
using OMS.UserControls.Quotations.Controls;
using OMS.UserControls.SaleOrder.Edit;
using OMS.View.Core.Common.Events;
using OMS.View.Core.UserControls.Base;
using DevExpress.Xpf.Grid;
using OMS.BusinessLogic.Orders.Models;
using OMS.BusinessLogic.Quoting.Models.Orders.SaleOrder;
using OMS.Domain.Order.Domain.SaleOrder;
using OMS.Server.ApiResponse.Domain.Order;
using OMS.View.Core.Windows.MessageBoxes;
using OMS.View.Localization;
using LocationModel = OMS.Domain.Lot.Models.LocationModel;

namespace OMS.UserControls.Orders.SaleOrder.Lots;

/// <summary>
/// Interaction logic for LotHistoryControl.xaml
/// </summary>
public partial class LotHistoryControl : BaseChildControl
{
    #region Constructors

    /// <summary>
    /// Only loads the XAML; the lot history content and its behaviour are defined in the markup.
    /// </summary>
    public LotHistoryControl()
    {
        InitializeComponent();
    }

    #endregion
}
