/*
 * Drives the point-of-sale payment step: a payment command runs a chain of checks and dialogs,
 * collects a payment, and saves the sale when it is settled. Each gate either lets the flow
 * continue or ends it early. The gates cover discount campaigns, allowed payment types, admin
 * approval for negative lines, shipping data, customer and tax-ID rules, item-level tax
 * recalculation and lot allocation. A shared command-execution manager, keyed by
 * PaymentCommandConst, marks the command running for the whole chain. Values needed by the dialogs
 * are handed over through ViewParams before each one is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Controls;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.View.Core.Controls;
using OMS.View.Core.Controls.Dialog;
using System.Windows;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.Models.Shared.Base;
using OMS.Reports.DataSources;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.SaleOrder.Lots.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel
{
    /// <summary>
    /// Starts the payment step of the sale (ExecuteSaleCommand) with the given payment type: a
    /// null type opens the accept-payment dialog. With forceOpenPaymentDialog the dialog opens
    /// even when nothing is left to pay. ExecuteSaleCommand runs on its own, so the returned task
    /// completes once it has started.
    /// </summary>
    private Task OpenAcceptPaymentDialogInternal(PaymentType? type, bool forceOpenPaymentDialog = false)
    {
        ExecuteSaleCommand(type, forceOpenPaymentDialog);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Runs as async void, so the caller only starts it. Every early return inside the try still
    /// reaches the finally, which marks the command finished.
    /// </summary>
    private async void ExecuteSaleCommand(PaymentType? type = null, bool forceOpenPaymentPanel = false)
    {
        // This guard sits before the try, so a refused call returns without reaching the finally
        // and does not clear the running state of a payment already in progress.
        if (!_commandExecutionManager.CheckCommandCanExecute(PaymentCommandConst))
        {
            return;
        }

        try
        {
            _commandExecutionManager.SetCommandRunning(PaymentCommandConst);

            // When the order can no longer be updated, payment goes through the processed-order
            // payment view model instead. The view is reinitialized only if that payment reports
            // success.
            if (!IsAllowUpdate)
            {
                if (await ProcessedPointOfSalePaymentViewModel.AcceptPayment())
                {
                    await InitializeInternal();
                }

                return;
            }

            // Campaign selection is offered only if campaigns exist for the current time, the
            // total and the summed ordered quantity, where a null quantity counts as 0. The sale
            // stops if the selection dialog returns false.
            if (NeedShowDiscountCampaignSelection
                && await _discountCampaignService.HasAvailableCampaigns(DateTime.Now, Total, OrderItems.Sum(x => x.Ordered ?? default))
                && !await OpenDiscountCampaignInternal())
            {
                _commandExecutionManager.SetCommandFinished(PaymentCommandConst);
                return;
            }

            if (type != null)
            {
                // A campaign with a non-empty payment-type list limits which quick-pay types can
                // be used. Any other type ends the command with no message.
                if (DiscountCampaign?.AvailablePaymentTypes?.Count > 0 && !DiscountCampaign.AvailablePaymentTypes.Contains(type.Value))
                {
                    _commandExecutionManager.SetCommandFinished(PaymentCommandConst);
                    return;
                }
            }

            // Negative quantities on real lines without a receipt need admin verification unless
            // the user has the LimitedPosAccess role.
            if (OrderItems.Any(x => !x.IsEmptyItem && x.Ordered < 0) && !HasReceipt
                                                                     && !_securityManager.CurrentUser.Roles.Contains(UserRoles.LimitedPosAccess))
            {
                ViewParams["Permissions"] = new[] { UserRoles.Admin };
                var result = _navigationExplorer.ShowAdminVerificationDialog();
                Wait(false);
                // Only an explicit false stops the sale. A null dialog result lets the flow
                // continue.
                if (result.Result != null && !result.Result.Value)
                {
                    ResetFocus(true);
                    _commandExecutionManager.SetCommandFinished(PaymentCommandConst);
                    return;
                }
            }

            // Clears any overpayment choice left from an earlier attempt so it cannot carry into
            // this payment.
            PaymentPanel.OverpaymentDialogResult = null;

            // Only existing payment parts with merchant data are offered for refund. The list is
            // null when the model has no payment parts.
            PaymentPanel.PaymentViewModel.AvailableToRefundMerchantPaymentModels = Model.BaseOrderPaymentParts?.Where(x => x.MerchantPaymentInfo != null).ToList();

            // Delivery orders and cancellation lines with a positive quantity need a valid
            // shipping address and a shipment date before payment.
            if (IsDelivery || OrderItems.Any(x => x.ActionType == PointOfSaleProcessingActionType.Cancellation && x.Ordered > 0))
            {
                await CheckShippingAddressAndShowDialogIfNeed();

                if (!(IsShippingAddressValid() && ShipmentDate?.Date != null))
                {
                    ResetFocus(true);
                    return;
                }
            }

            if (SelectedCustomer.IsAnonymous)
            {
                // An anonymous customer cannot take lines flagged as needing a named customer. The
                // warning lists every such line by display name.
                var itemsWithCustomerRequirement = OrderItems.Where(x => x.ShortModel.AdditionalInfo.RequireNotAnonymousCustomer).ToList();
                if (itemsWithCustomerRequirement.Count > 0)
                {
                    var msg = $"Can not process items {string.Join(", ", itemsWithCustomerRequirement.Select(x => x.ShortModel.DisplayName))} for {SelectedCustomer.Name} customer";
                    _messageDialog.Show(msg, MessageType.Warning);
                    ResetFocus(true);
                    _commandExecutionManager.SetCommandFinished(PaymentCommandConst);
                    return;
                }
            }

            // When tax is supported but no taxable tax item is chosen and the customer has no tax
            // ID, a warning dialog must return a non-empty value for the sale to go on.
            if (SelectedCustomer != null && SupportTax
                                         && (TaxItem == null || TaxItem.IsNonTaxOption)
                                         && string.IsNullOrEmpty(SelectedCustomer?.AdditionalInfo?.CustomerTaxId))
            {
                ViewParams["Id"] = SelectedCustomer?.Id;

                if (string.IsNullOrEmpty(await new DialogControl<string>(typeof(PosCustomerTaxIdWarningDialog))
                     .ShowDialog<object>(null, "Attention")))
                {
                    ResetFocus(true);
                    _commandExecutionManager.SetCommandFinished(PaymentCommandConst);
                    return;
                }
            }

            var user = _securityManager.CurrentUser;
            var canRecalculateItemTax = user.Roles.Contains(UserRoles.PreviewTaxOnOrder);
            var companySettings = await _companySettingsProvider.Get();

            var isEnabledItemLevelTax = false;
            if (canRecalculateItemTax && companySettings.SupportTax)
            {
                // The item-level tax setting is looked up only for users with the preview-tax role
                // and when the company supports tax.
                isEnabledItemLevelTax = await _taxCodeSettingService.HasSettingsAsync(Warehouse!.Id, TaxSettingType.ItemLevel);
            }
            // A missing warehouse counts as ignoring custom item tax codes, so the recalculation
            // prompt is skipped.
            if (canRecalculateItemTax && isEnabledItemLevelTax && !(Warehouse?.IgnoreCustomItemTaxCodes ?? true))
            {
                var dialogResult = await new DialogControl<MessageBoxResult>(typeof(CustomMessageBoxControl))
                    .ShowDialog(MessageBoxButton.YesNo,
                        "BradeRo",
                        Resources.Dictionary.m_DoYouWantRecalculateItemTaxCode);

                // Cancel ends the command and Yes recalculates item tax. Any other answer
                // continues without recalculating.
                if (dialogResult == MessageBoxResult.Cancel)
                {
                    _commandExecutionManager.SetCommandFinished(PaymentCommandConst);
                    return;
                }

                if (dialogResult == MessageBoxResult.Yes)
                {
                    await RecalculateTaxItemLevelCommand.ExecuteAsync();
                }
            }

            var items = OrderItems.Select(item => item.Model).ToList();
            // Lots are checked against the allocation warehouse, falling back to the order
            // warehouse.
            var lotAllocationResult = await _saleOrderItemService.CanAllocateSaleOrderItemsFromSameLot(Model.Id, SelectedCustomer?.Id, AllocationWarehouse?.Id ?? Warehouse?.Id, CheckOtherStores, items);

            if (lotAllocationResult.ErrorSaleOrderItems != null && lotAllocationResult.ErrorSaleOrderItems.Count > 0)
            {
                var vm = new CanAllocateFromSameLotErrorModel
                {
                    ErrorMessage = string.Format(Resources.Dictionary.m_PosOrderLotAllocationError, lotAllocationResult.ErrorSaleOrderItems.Count),
                    Model = lotAllocationResult
                };
                ViewParams["InputModel"] = vm;
                // Any answer other than Yes on the lot allocation error dialog ends the command.
                if (_navigationExplorer.ShowLotErrorAllocation()?.GetOutputResult<MessageBoxResult>() != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            // Unless the panel is forced open, a sale with nothing to collect is saved directly.
            // That means a zero total with at least one line, or a positive total whose amount due
            // is already 0. A zero total with no lines falls through to the payment dialogs.
            if (!forceOpenPaymentPanel)
            {
                if (Total == 0 && OrderItems.Count > 0)
                {
                    await _pointOfSaleSaveManager.SaveSale(true, false);
                    PosParentViewModel?.OfflineOrdersListViewModel.RefreshData();
                    ResetFocus(true);
                    _commandExecutionManager.SetCommandFinished(PaymentCommandConst);
                    return;
                }

                var remainPaymentAmount = PaymentPanel?.PaymentViewModel?.AmountDue ?? default;
                if (Total > 0 && remainPaymentAmount == 0)
                {
                    await _pointOfSaleSaveManager.SaveSale(true, false);
                    PosParentViewModel?.OfflineOrdersListViewModel.RefreshData();
                    ResetFocus(true);
                    _commandExecutionManager.SetCommandFinished(PaymentCommandConst);
                    return;
                }
            }

            // These values configure the payment dialogs. ReturnOnlyOnAccount applies only when
            // the order is a return.
            ViewParams["InputModel"] = SelectedCustomer;
            ViewParams["Total"] = Total;
            ViewParams["WarehouseId"] = Warehouse?.Id;
            ViewParams["ReturnOnlyOnAccount"] = IsReturn && ReturnOnlyOnAccount;
            ViewParams["DiscountCampaign"] = DiscountCampaign;

            object? payment = null;
            // A null type opens the full accept-payment dialog, and cash and credit card open
            // their own panels. Account passes the type through as the result, and any other type
            // leaves the payment null.
            if (type == null)
            {
                payment = await new DialogControl<object>(typeof(PosAcceptPaymentDialog)).ShowDialog(PaymentPanel, Resources.Dictionary.t_AcceptPayment);
            }
            else if (type == PaymentType.Cash)
            {
                payment = await PaymentPanel!.ShowCashPayment(true);
            }
            else if (type == PaymentType.CreditCard)
            {
                payment = await PaymentPanel!.ShowCreditCardPayment(true);
            }
            else if (type == PaymentType.Account)
            {
                payment = type;
            }

            // A PaymentType result is handled without the amount-due check, and only Account saves
            // the sale. A negative total records a Return overpayment choice, while a zero or
            // positive total switches to on-account mode.
            if (payment is PaymentType paymentType)
            {
                if (paymentType == PaymentType.Account)
                {
                    if (Total < 0)
                    {
                        PaymentPanel.OverpaymentDialogResult = OverpaymentDialogResult.Return;
                    }
                    else
                    {
                        OnAccountMode = true;
                    }

                    PosParentViewModel?.OpenDrawer(false, true);

                    await _pointOfSaleSaveManager.SaveSale(true, false);
                    PosParentViewModel?.OfflineOrdersListViewModel.RefreshData();
                }

                ResetFocus(false);
                _commandExecutionManager.SetCommandFinished(PaymentCommandConst);
                return;
            }

            var isPaymentDone = false;

            // For a non-negative total, the sale is done only when nothing is due and the dialog
            // returned true.
            if (Total >= 0)
            {
                isPaymentDone = PaymentPanel!.PaymentViewModel!.AmountDue <= 0 && payment is true;
            }
            else
            {
                // For a refund, check refunds and on-account amounts are added as absolute values.
                // For example, a total of -50 with 30 in check refunds and 20 on account gives 0,
                // which counts as done. With only the 30 in check refunds the sum is -20, so the
                // sale is not done.
                var name = Total + (PaymentPanel!.PaymentViewModel?.CheckRefunds?.Sum(x => Math.Abs(x.Amount ?? 0)) ?? 0) + (PaymentPanel!.PaymentViewModel?.OnAccounts?.Sum(x => Math.Abs(x.Amount)) ?? 0) >= 0 && payment is true;
                isPaymentDone = name;
            }


            if (isPaymentDone)
            {
                // The drawer opens if any tender used is one the warehouse is set to auto-open
                // for. The second argument is false when the credit-card condition triggered it.
                var isOpenCreditCardDrawer = (PaymentPanel?.PaymentViewModel?.CreditCardType != null
                                               && PaymentPanel?.PaymentViewModel?.Cards?.Count > 0)
                                             && Warehouse.AutoOpenCashDrawerForCreditCards;
                var isOpenCashDrawer = PaymentPanel?.PaymentViewModel?.Cash?.Count > 0 && Warehouse.AutoOpenCashDrawerForCashs;
                var isOpenCheckDrawer = PaymentPanel?.PaymentViewModel?.Checks?.Count > 0 && Warehouse.AutoOpenCashDrawerForChecks;
                var isOpenGiftCardDrawer = PaymentPanel?.PaymentViewModel?.GiftCards?.Count > 0 && Warehouse.AutoOpenCashDrawerForGiftCards;
                var isOpenVoucherDrawer = PaymentPanel?.PaymentViewModel?.Vouchers?.Count > 0 && Warehouse.AutoOpenCashDrawerForVouchers;

                if (isOpenCreditCardDrawer || isOpenCashDrawer || isOpenCheckDrawer || isOpenGiftCardDrawer || isOpenVoucherDrawer)
                {
                    PosParentViewModel?.OpenDrawer(false, !isOpenCreditCardDrawer);
                }

                await _pointOfSaleSaveManager.SaveSale(true, false);
                PosParentViewModel?.OfflineOrdersListViewModel.RefreshData();
            }

            ResetFocus(false);
        }
        finally
        {
            // Runs on every path inside the try, including exceptions, so the payment command can
            // be started again.
            _commandExecutionManager.SetCommandFinished(PaymentCommandConst);
        }
    }
}
