using System.ComponentModel.DataAnnotations;
using OMS.Domain;
using OMS.Domain.Base;
using OMS.Domain.Models.Tax;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit.PaymentTerms;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base.Order;
using OMS.Domain.Models;
using OMS.Domain.Models.SaleOrders;
using OMS.Measurements.Models;
using static System.Double;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Taxes;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>
  , ICustomerPaymentBasedViewModel
  , IDiscountableOrderModel
  , ICanAttachFileViewModel
  , ISaleOrderViewModel
  , ICustomerHoldOrder
  , IContainsMarkerDetailedPanel
  , ISyncEntityViewModel
  , ICalculateOrderTotal
  , IInvoiceDetailedPanelParent
  , IAddFreightParentViewModel
  , IHandleEscOrder
{
  #region REVENUE IMPACT
  /// <summary>
  /// Voids the order after an administrator approves it. For an estimate the void is confirmed before
  /// any refund is tried. Estimates are voided here at once; every other order
  /// goes to the actions panel.
  /// </summary>
  public async Task TriggerVoidByUserAction()
  {
    // The admin dialog reads the required permission from ViewParams, so it must be set before the
    // dialog is shown.
    ViewParams["Permissions"] = new UserRoles[] { UserRoles.VoidSaleOrder };
    var dialogResult = _navigationExplorer.ShowAdminVerificationDialog();
    Wait(false);
    // Anything other than an explicit true result, including a closed dialog, stops here.
    if (dialogResult is not { Result: true })
    {
      return;
    }

    // For an estimate the void is confirmed before the refund runs; on false nothing is refunded
    // or voided and open views are left as they are.
    var voidResult = !IsEstimate || await ConfirmSystemToSystemLifecycleAction(SaleOrderLifecycleUserAction.Void);
    if (!voidResult)
    {
      return;
    }

    await TryRefund();

    // The reason typed by the administrator is nested two OutputResult levels deep; it is carried
    // to the actions panel for non-estimates.
    var adminOverrideInfo = (HoldedOrderAdminOverrideInfoDto)((DialogResult)dialogResult.OutputResult).OutputResult;

    if (IsEstimate)
    {
      // just a void directly as this requires action on UI
      await _saleOrderService.VoidOrder(
        new ActionModel
        {
          ObjectId = Model.Id!.Value,
          ActionType = (int)ActionType.Void
        }
      );
      
      // Open views are told to drop the order only after the service call has returned, so they
      // are not cleared if the void throws.
      Messenger.Send(EventMessageTypes.RemoveSaleOrder, Model.Id);
      Messenger.Send(EventMessageTypes.CheckMarkerRemoved, Model.Id);
      // Reloads this view so it shows the voided state.
      await RefreshData();
    }
    else
    {
      // SalesOrderStatus must have a value here, since .Value throws on null.
      SaleOrderActionManagerInputModel input = new SaleOrderActionManagerInputModel()
      {
        SaleOrderId = Model.Id,
        SaleOrderStatus = SalesOrderStatus!.Value,
        Action = ActionType.Void,
        ActionDisplayName = string.Format(Resources.Dictionary.t_voidSaleOrderActionManagerTitle, Number),
        NextAction = ActionsManagerNextAction.Void,
        Reason = adminOverrideInfo.Reason
      };
      // The panel is only opened here; the void happens there and is not awaited by this method.
      SaleOrderActionsManagerPanelViewModel.Show(input);
    }
  }
  #endregion
}

/// <summary>
/// Adapts an item view model so tax-code rules can be matched and applied to it by price.
/// </summary>
public class TaxableSaleOrderItem : ITaxableOrderItem
{
  private readonly ITaxableItemViewModel _viewModel;

  public TaxableSaleOrderItem(ITaxableItemViewModel viewModel)
  {
    _viewModel = viewModel;
  }

  /// <summary>
  /// Matches when Rate lies within the rule's price range, with both ends inclusive. A null
  /// MinPrice or MaxPrice leaves that side open, so a rule with neither set matches every rate. For
  /// example, Min 10 and Max 50 match rates from 10 to 50.
  /// </summary>
  public bool Match(TaxCodeSetting rule)
  {
    bool priceConstraintis = (rule.MinPrice == null || _viewModel.Rate >= rule.MinPrice!.Value)
                             && (rule.MaxPrice == null || _viewModel.Rate <= rule.MaxPrice!.Value);

    return priceConstraintis;
  }

  public void UpdateTax(TaxCodeDto taxCode, TaxItemDto taxItem) => _viewModel.UpdateTaxCode(taxCode, taxItem);
}
