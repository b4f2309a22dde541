using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders;
using OMS.Helpers.Report;
using OMS.Helpers.Report.Models;
using OMS.Measurements.Services;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Customer.CustomerAccountVerification;
using OMS.ViewModels.Customer.CustomerAccountVerification.Enums;
using OMS.ViewModels.Customer.CustomerAccountVerification.Models;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.PointOfSale;

namespace OMS.ViewModels.SaleOrder.Managers.Core
{
    /// <summary>
    /// Manager for SaleOrderHoldOn
    /// </summary>
    public class SaleOrderHoldOnManager : BaseViewModelManager<ISaleOrderViewModel>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly Messenger _messenger;
        private readonly CustomerService _customerService;
        private readonly ViewParams _viewParams;
        private readonly SaleOrderService _saleOrderService;
        private readonly MessageDialog _messageDialog;
        private readonly MeasurementService _measurementService;
        private readonly SecurityManager _securityManager;
        private readonly PaymentsPrintService _paymentsPrintService;
        private readonly SaleOrderPrintService _saleOrderPrintService;
        private readonly AccountLockService _accountLockService;
        // Latest-wins guard for GetCustomerHoldOn: rapid selections can return out of order and
        // clobber CustomerHoldOnInfo / the customer summary. Bumped per call; a stale Get* that
        // resolves after a newer one defers to the latest result.
        private int _holdOnLookupVersion;
        private Task<CustomerHoldOnInfoModel> _latestHoldOnLookup;

        public SaleOrderHoldOnManager(NavigationExplorer navigationExplorer, Messenger messenger, CustomerService customerService, ViewParams viewParams, SaleOrderService saleOrderService, MessageDialog messageDialog, MeasurementService measurementService, SecurityManager securityManager, PaymentsPrintService paymentsPrintService, SaleOrderPrintService saleOrderPrintService, AccountLockService accountLockService)
        {
            _navigationExplorer = navigationExplorer;
            _messenger = messenger;
            _customerService = customerService;
            _viewParams = viewParams;
            _saleOrderService = saleOrderService;
            _messageDialog = messageDialog;
            _measurementService = measurementService;
            _securityManager = securityManager;
            _paymentsPrintService = paymentsPrintService;
            _saleOrderPrintService = saleOrderPrintService;
            _accountLockService = accountLockService;
        }

        /// <summary>
        /// Shows the locked-customer warning when the just-selected customer has an active
        /// Account Lock. Returns true when the order should stay on the customer, false when
        /// the user declined and the caller must detach.
        /// </summary>
        /// <param name="customerId">ID of the customer just selected</param>
        public async Task<bool> ConfirmLockedCustomerOnSelectAsync(long customerId)
        {
            var accountLock = await _accountLockService.GetCustomerAccountLock(customerId);
            if (accountLock == null || !accountLock.IsLocked)
            {
                return true;
            }

            // InputParameter is shared across dialogs, so it is set right before this dialog
            // opens.
            _viewParams["InputParameter"] = accountLock;
            var result = _navigationExplorer.ShowAccountLockWarningDialog()?.GetOutputResult<bool>();
            // A dialog that does not open, or that returns no result, counts as declined.
            return result == true;
        }

        ///<inheritdoc/>
        public void Initialize(ISaleOrderViewModel viewModel)
        {
            SetViewModel(viewModel);
        }

        /// <summary>
        /// Refreshes the customer's hold status and saves the order on hold.
        /// </summary>
        /// <param name="window">Window to close (browser)</param>
        /// <param name="saleOrderItems">Items of the order</param>
        /// <param name="manualHold">Sets this order to be on hold</param>
        public async Task<bool> SaveOnHold(BaseChildControl window, List<SaleOrderItemModel> saleOrderItems, bool manualHold)
        {
            // Refreshed first so the save uses the hold reason for the current customer and
            // payments.
            await GetCustomerHoldOn(manualHold);
            var viewModel = GetViewModel();
            await SaveOnHoldInternal(saleOrderItems, window, viewModel.CustomerHoldOnInfo.HoldOnReason);

            return true;
        }

        /// <summary>
        /// Saved order on hold.
        /// </summary>
        /// <param name="saleOrderItems">Items to be saved as On Hold</param>
        /// <param name="window">Window to close (browser)</param>
        /// <param name="holdOnReason">Hold On reason</param>
        public async Task<bool> SaveOnHoldInternal(List<SaleOrderItemModel> saleOrderItems, BaseChildControl window, CustomerHoldOnReason holdOnReason)
        {
            var saleOrderHoldOnReason = HoldOnReasonExtension.ParseToHoldOnReason(holdOnReason);
            // Bail on a soft-refused save rather than running the continuation below.
            var saved = await SaveQuoteInternal(saleOrderItems, update: false, saleOrderHoldOnReason);
            // Any refused save stops here.
            if (!saved)
            {
                return false;
            }
            var viewModel = GetViewModel();
            _messenger.Send(EventMessageTypes.RELOAD_ORDERS_TAB, viewModel.Model.Id);

            // With no window, the call came from the POS check payment, which resets the sale
            // instead of closing anything.
            if (window != null)
            {
                _navigationExplorer.CloseWindow(window, null);
            }
            else
            {
                // Save from POS check payment.
                if (viewModel is PointOfSaleViewModel posViewModel)
                {
                    await posViewModel.Reset(false, false);
                }
            }

            return true;
        }

        /// <summary>
        /// The hold state of an order: without an order there is nothing on hold and the screen may
        /// start a new one; an order on hold is not valid to go on with as it is, and its id is
        /// handed back so it can be resumed. With ValidateHoldOnItems an order whose lines are held
        /// counts as on hold too.
        /// </summary>
        public Task<HoldOnInfoModel> GetHoldOnInfo(HoldOnInfoModelParams parameters, SaleOrderModel order)
        {
            if (order == null)
            {
                return Task.FromResult(new HoldOnInfoModel { SaleOrderIsValid = true });
            }

            var onHold = order.Status == SaleOrderStatus.OnHold
                         || (parameters?.ValidateHoldOnItems == true && order.HoldOrder);

            return Task.FromResult(new HoldOnInfoModel
            {
                SaleOrderIsValid = !onHold,
                SaleOrderId = onHold ? order.Id : null
            });
        }

        /// <summary>
        /// Asks customer status for hold
        /// </summary>
        /// <param name="manualHold">if user wants to hold order , manual hold </param>
        public Task<CustomerHoldOnInfoModel> GetCustomerHoldOn(bool manualHold = false)
        {
            var task = LoadCustomerHoldOn(manualHold);
            // Recorded before any await so a stale lookup that resolves later can await this
            // newest task instead of writing its own result.
            _latestHoldOnLookup = task;
            return task;
        }

        private async Task<CustomerHoldOnInfoModel> LoadCustomerHoldOn(bool manualHold)
        {
            var viewModel = GetViewModel();
            var customer = viewModel is PointOfSaleViewModel posViewModel ? posViewModel.CurrentCustomer : viewModel.SelectedCustomer;

            if (customer?.Id is null || customer.IsAnonymous)
            {
                viewModel.CustomerHoldOnInfo = null;
                return viewModel.CustomerHoldOnInfo;
            }

            var model = new CustomerHoldOnInfoModel();
            // Bumped only for a real customer, so clearing the info for a missing or anonymous
            // customer never makes a pending lookup look stale.
            var lookupVersion = ++_holdOnLookupVersion;

            if (viewModel.PaymentPanel?.PaymentViewModel != null)
            {
                // When the payments already cover the total and are above zero, the service is
                // skipped and the customer is treated as not held. For example, total 100 with 120
                // paid gives reason None, while total 0 with 0 paid still asks the service.
                if (viewModel.Total <= viewModel.PaymentPanel.PaymentViewModel.Total && viewModel.PaymentPanel.PaymentViewModel.Total > 0)
                {
                    model = new CustomerHoldOnInfoModel
                    {
                        HoldOnReason = CustomerHoldOnReason.None,
                    };
                }
                else
                {
                    model = await _customerService.GetSaleOrderHoldOnStatusAsync(
                        customer.Id!.Value,
                        viewModel.Total,
                        viewModel.PaymentPanel.PaymentViewModel.Total +
                        viewModel.PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied,
                        viewModel.Model.DepositPercent,
                        viewModel.Model.Id);

                    // The lookup can resolve after the operator has picked a different
                    // customer; bail before any writes so the summary on screen is not clobbered.
                    var currentCustomer = viewModel is PointOfSaleViewModel currentPosViewModel
                        ? currentPosViewModel.CurrentCustomer
                        : viewModel.SelectedCustomer;
                    // Compared by id, so re-selecting the same customer still lets the result
                    // through.
                    if (currentCustomer?.Id != customer.Id)
                    {
                        return viewModel.CustomerHoldOnInfo;
                    }
                    // Latest-wins: when a newer lookup has started meanwhile, defer to it.
                    // Skipped for manualHold (a deliberate request to apply now).
                    if (lookupVersion != _holdOnLookupVersion && !manualHold && _latestHoldOnLookup != null)
                    {
                        // The stale call returns the newest lookup's result, so every awaiting
                        // caller sees the same model. A manual hold skips this and applies its own
                        // result.
                        return await _latestHoldOnLookup;
                    }
                }
            }

            if (manualHold)
            {
                // Applied after the lookup so a manual request always wins over whatever reason
                // the service returned.
                model.HoldOnReason = CustomerHoldOnReason.ManualHold;
            }

            viewModel.CustomerHoldOnInfo = model;
            // Edit children keep an independent CustomerHoldOnInfo on
            // TransactionPanel and their summary binds to that property — write it
            // directly and refresh its hold override.
            if (viewModel is SaleOrderViewModel editViewModel)
            {
                if (editViewModel.TransactionPanel?.CustomerSummaryInfo != null)
                {
                    // The edit view binds its summary to this copy, so it must be written as well,
                    // or the screen keeps showing the previous customer's status.
                    editViewModel.TransactionPanel.CustomerSummaryInfo.CustomerHoldOnInfo = model;
                    editViewModel.UpdateCustomerSummaryHoldOverride();
                }
            }
            else
            {
                viewModel.CustomerHoldOnInfo = model;
            }

            // Only an order already on hold takes a reason here. A None reason from the customer
            // still becomes ManuallyRequested, so a held order never shows an empty reason.
            if (viewModel.HoldOnStatus == HoldOnStatus.OnHold)
            {
                if (viewModel.CustomerHoldOnInfo.HoldOnReason == CustomerHoldOnReason.None)
                {
                    if (manualHold)
                    {
                        viewModel.HoldOnReason = OrderHoldOnReason.ManualHold;
                    }
                    else
                    {
                        // Without a manual hold, the reason goes straight to Model, bypassing the
                        // HoldOnReason setter, and only a change notification is raised.
                        viewModel.Model.HoldOnReason = OrderHoldOnReason.ManualHold;
                        viewModel.RaisePropertyChanged(() => viewModel.HoldOnReason);
                    }
                }
                else
                {
                    if (manualHold)
                    {
                        viewModel.HoldOnReason = viewModel.CustomerHoldOnInfo.HoldOnReason.ParseToHoldOnReason();
                    }
                    else
                    {
                        viewModel.Model.HoldOnReason = viewModel.CustomerHoldOnInfo.HoldOnReason.ParseToHoldOnReason();
                        viewModel.RaisePropertyChanged(() => viewModel.HoldOnReason);
                    }
                }
            }

            (viewModel as SaleOrderViewModel)?.ApplyApprovalStateToHoldStatus();

            // The override button is shown only for a held, requested order whose hold was not
            // asked for by the user.
            viewModel.IsDisplayOverrideBtnBlock = (viewModel.Model.HoldOnStatus == HoldOnStatus.OnHold) &&
                                                  (viewModel.SalesOrderStatus == SaleOrderStatus.Request) &&
                                                  (viewModel.HoldOnReason != OrderHoldOnReason.ManualHold);

            return model;
        }

        /// <summary>
        /// Runs the customer account verification (or the admin hold override on POS) and saves the order accordingly.
        /// </summary>
        /// <param name="saleOrderItems">List of items of the order</param>
        /// <param name="window">Window to close after completion</param>
        /// <param name="orderHoldOnReason">Reason why the order is going to be held</param>
        /// <returns></returns>
        public async Task<MessageBoxResult?> CustomerAccountVerification(List<SaleOrderItemModel> saleOrderItems, BaseChildControl window, OrderHoldOnReason orderHoldOnReason = OrderHoldOnReason.None)
        {
            var viewModel = GetViewModel();
            DialogResult? accountVerificationResult = null;
            var isPos = false;
            CustomerShortDto customer = null;

            if (viewModel is PointOfSaleViewModel posViewModel &&
                posViewModel.CurrentCustomer?.Id != null)
            {
                isPos = true;
                customer = posViewModel.CurrentCustomer;

                // On POS the order id is passed as null, so the status is computed from the
                // amounts alone.
                var holdOnInfo = await _customerService.GetSaleOrderHoldOnStatusAsync(
                    customer.Id!.Value,
                    viewModel.Total,
                    viewModel.PaymentPanel.PaymentViewModel.Total +
                    viewModel.PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied,
                    viewModel.Model.DepositPercent,
                    null);

                // Open the hold override dialog with the hold reasons
                _viewParams["InputParameter"] = BusinessObjectType.SaleOrder;
                _viewParams["CustomerHoldOnReasons"] = orderHoldOnReason.ParseToCustomerHoldOnReasons();
                _viewParams["HoldOnInfoModel"] = holdOnInfo;
                var showAdminVerificationDialog = _navigationExplorer.ShowAdminVerificationDialog();

                if (showAdminVerificationDialog.Result == true)
                {
                    // Wrapped twice so the POS result has the same shape as the account
                    // verification dialog's result, and the unwrapping below serves both paths.
                    var row = showAdminVerificationDialog.GetOutputResult<DialogResult>();

                    var accountDialog = new DialogResult
                    {
                        Result = true,
                        OutputResult = row.GetOutputResult<HoldedOrderAdminOverrideInfoDto>(),
                    };

                    accountVerificationResult = new DialogResult
                    {
                        Result = true,
                        OutputResult = accountDialog
                    };
                }
            }

            if (!isPos)
            {
                customer = viewModel.SelectedCustomer;
                var saleOrderViewModel = viewModel as SaleOrderViewModel;

                // Settle any outstanding deposit before the account verification check runs.
                if (saleOrderViewModel != null)
                {
                    // Runs before the input model is built, so the deposit figures read below
                    // reflect the settled term.
                    await saleOrderViewModel.SettleDepositTermAsync();
                }

                // Input for the account verification dialog.
                _viewParams["InputParameter"] = new CustomerAccountVerificationInputModel
                {
                    CustomerId = customer?.Id ?? 0,
                    SaleOrderId = viewModel.Model.Id,
                    OrderId = viewModel.Model.Id,
                    OrderNumber = viewModel.Model.Number,
                    SourceWarehouse = saleOrderViewModel?.Warehouse,
                    Type = BusinessObjectType.SaleOrder,
                    Total = viewModel.Total,
                    PrepaymentTotal = viewModel.PaymentPanel.PaymentViewModel.Total +
                                      (viewModel.PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied ?? 0m),
                    DepositPercent = saleOrderViewModel?.PaymentTermInfo?.DepositPercent ?? viewModel.Model.DepositPercent,
                    // Persist the order as an estimate before any sale-only flow.
                    QuickSaveAction = saleOrderViewModel == null ? null : () => saleOrderViewModel.QuickSaveQuoteAsync(false, false),
                    // Sale-only processing checks. Skipped on an Estimate.
                    IncludeProcessingRestrictions = saleOrderViewModel is { IsEstimate: false },
                    // Payments the user already added this session.
                    UnsavedPaymentAmount = saleOrderViewModel?.GetUnsavedPaymentAmount() ?? 0m,
                    // Credit applied to this order.
                    CreditAmount = saleOrderViewModel?.GetAppliedCreditAmount(),
                    // The on-screen deposit.
                    ProcessingDepositPercent = saleOrderViewModel?.GetOnScreenDepositPercent(),
                    CanTakeDepositPayment = saleOrderViewModel != null,
                    // The clerk already overrode this order's hold this session, so the dialog
                    // waives its own hold check.
                    HoldAlreadyOverridden = viewModel.HoldOnStatus == HoldOnStatus.OverridePaymentVerification,
                    // Resolved at run time so a quick-save later in the dialog's life is visible.
                    CurrentSaleOrderId = () => viewModel.Model.Id,
                };
                // A null result, or any result other than true, falls through to the final No.
                accountVerificationResult = _navigationExplorer.ShowCustomerAccountVerificationDialog();
            }

            if (accountVerificationResult != null &&
                accountVerificationResult.Result == true)
            {
                var output = accountVerificationResult.GetOutputResult<DialogResult>();

                // A dialog that closes with true but gives no output does not save anything.
                if (output == null)
                {
                    return MessageBoxResult.No;
                }

                // Signed outcome from the dialog (RFC-128): the action to continue with.
                if (output.OutputResult is CustomerAccountVerificationOutcome outcome)
                {
                    return await ApplyVerificationOutcomeAsync(viewModel, outcome);
                }

                // No output payload means the dialog chose to keep the hold, so the order is saved
                // on hold with the customer's current reason.
                if (output.OutputResult == null)
                {
                    await SaveOnHoldInternal(saleOrderItems, window, viewModel.CustomerHoldOnInfo?.HoldOnReason ?? CustomerHoldOnReason.None);
                }
                else
                {
                    var holdedOrderAdminOverrideInfoDto = output.GetOutputResult<HoldedOrderAdminOverrideInfoDto>();

                    holdedOrderAdminOverrideInfoDto.Total = viewModel.Total;
                    holdedOrderAdminOverrideInfoDto.CustomerId = customer.Id!.Value;

                    viewModel.Wait(true);

                    // The override needs a saved order id, since it is written against an existing
                    // order.
                    holdedOrderAdminOverrideInfoDto.Id = viewModel.Model.Id!.Value;
                    HoldedOrderAdminOverrideResult? overrideResult;

                    try
                    {
                        // Persists the hold override.
                        overrideResult = await _saleOrderService.Override(holdedOrderAdminOverrideInfoDto);
                    }
                    catch
                    {
                        viewModel.Wait(false);
                        throw;
                    }
                    finally
                    {
                        // The admin password is cleared in a finally block, so it does not stay on
                        // the DTO even when Override throws.
                        holdedOrderAdminOverrideInfoDto.AdminPassword = null;
                    }

                    // The hold info is refreshed before the busy state ends, whatever the override
                    // returned, so the screen matches the server.
                    await GetCustomerHoldOn(false);
                    viewModel.Wait(false);

                    // The override never saved — do not report the hold as overridden.
                    if (overrideResult == null || overrideResult.AccountLockBlocked || !overrideResult.Success)
                    {
                        // A null result shows the generic HTTP error message, and the flow never
                        // goes on to processing.
                        _messageDialog.Show(overrideResult?.Message ?? Resources.Dictionary.m_GlogalHttpErrorMessage, MessageType.Warning, MessageBoxButton.OK);
                        return MessageBoxResult.No;
                    }

                    // The hold or the deposit could not be approved; surface the reason.
                    if (overrideResult.HoldNotPermitted || overrideResult.DepositNotPermitted)
                    {
                        // When shipping is still locked, the message is shown further down as
                        // Information instead, so it never appears twice.
                        if (!overrideResult.ShippingStillLocked && !string.IsNullOrEmpty(overrideResult.Message))
                        {
                            _messageDialog.Show(overrideResult.Message, MessageType.Warning, MessageBoxButton.OK);
                        }
                    }

                    if (overrideResult.HoldOverridden)
                    {
                        viewModel.HoldOnStatus = HoldOnStatus.OverridePaymentVerification;
                        viewModel.IsDisplayOverrideBtnBlock = false;
                    }

                    // Refresh the account lock bar so the clerk sees the change immediately.
                    if (viewModel is SaleOrderViewModel refreshable)
                    {
                        refreshable.RefreshAccountLockBar().Forget();
                    }

                    if (overrideResult.ShippingStillLocked)
                    {
                        _messageDialog.Show(overrideResult.Message, MessageType.Info, MessageBoxButton.OK);
                    }

                    // The hold-override was refused — the order stays on hold, so stop here.
                    if (overrideResult.HoldNotPermitted)
                    {
                        // Checked only after the status, the lock bar and the messages are
                        // updated. A refused deposit alone still continues to the processing
                        // question.
                        return MessageBoxResult.No;
                    }

                    // POS never asks the user and always proceeds; other views let the clerk
                    // decline processing.
                    var messageResult = isPos ? MessageBoxResult.Yes : _messageDialog.Show(Resources.Dictionary.m_processSaleOrder, MessageType.Question,
                        MessageBoxButton.YesNo);

                    return messageResult;
                }
            }

            return MessageBoxResult.No;
        }

        /// <summary>
        /// Reacts to the dialog's signed outcome (RFC-128).
        /// </summary>
        private async Task<MessageBoxResult?> ApplyVerificationOutcomeAsync(ISaleOrderViewModel viewModel, CustomerAccountVerificationOutcome outcome)
        {
            // Only the edit view model can act on an outcome; any other view just stops.
            if (viewModel is not SaleOrderViewModel saleOrderViewModel)
            {
                return MessageBoxResult.No;
            }

            switch (outcome.Action)
            {
                case CustomerAccountVerificationAction.TakeDepositPayment:
                    // The payment is started here, so the caller is told not to continue
                    // processing.
                    saleOrderViewModel.StartDepositPayment(outcome.Amount);
                    return MessageBoxResult.No;
                case CustomerAccountVerificationAction.ApprovalRequested:
                    await saleOrderViewModel.RefreshAsync();
                    return MessageBoxResult.No;
                case CustomerAccountVerificationAction.ApprovalDecided:
                    // A fresh read, then resume or report.
                    await saleOrderViewModel.RefreshAsync();

                    // Processing is offered only when approval was granted and nothing still
                    // blocks the order.
                    return outcome.Approved && !outcome.StillBlocked
                        ? _messageDialog.Show(Resources.Dictionary.m_processSaleOrder, MessageType.Question, MessageBoxButton.YesNo)
                        : MessageBoxResult.No;
                default:
                    return MessageBoxResult.No;
            }
        }

        /// <summary>
        /// Saves the order with its items and received payments, e-mails payment receipts when requested
        /// and, for a new splitted order, saves its door measurements.
        /// </summary>
        public async Task<bool> SaveQuoteInternal(List<SaleOrderItemModel> saleOrderItems, bool update, OrderHoldOnReason holdOnReason = OrderHoldOnReason.None, SaleOrderRequestedSubStatus saleOrderRequestedSubStatus = SaleOrderRequestedSubStatus.None)
        {
            var viewModel = GetViewModel();
            // Keep the item indexes aligned with the current row order before saving.
            if (viewModel is SaleOrderViewModel saleOrderViewModel)
            {
                saleOrderViewModel.UpdateItemIndexes();
            }

            // Only the payments entered on screen are sent with the save: the saved parts and the
            // customer-credit payments are left out here and also out of the receipt check below.
            viewModel.Model.ReceivePayment = viewModel.PaymentPanel.PaymentViewModel.GetModel(
                skipSavedParts: true, customerCreditPayment: false);

            if (viewModel is SaleOrderViewModel svm)
            {
                var contractLockMessage = svm.GetContractLockValidationMessage();
                if (!string.IsNullOrEmpty(contractLockMessage))
                {
                    _messageDialog.Show(contractLockMessage, MessageType.Warning, MessageBoxButton.OK);
                    // Returns before Wait(true), so there is no busy state to undo here.
                    return false;
                }
            }

            // Every later return clears this busy state first; a new early return must do the
            // same.
            viewModel.Wait(true);

            var result = await _saleOrderService.SaveQuote(
                viewModel.Model,
                saleOrderItems,
                viewModel.Model.ReceivePayment,
                holdOnReason,
                saleOrderRequestedSubStatus);

            // S2: the backend vetoed the save for a locked contract — surface it and abort
            // before any post-save work runs against an unsaved order.
            if (result?.ContractLockBlocked == true)
            {
                // Aborts before the id is taken or any receipt is e-mailed, since the order was
                // not saved.
                viewModel.Wait(false);
                _messageDialog.Show(result.Errors?.FirstOrDefault() ?? Resources.Dictionary.t_contractLockedOrder,
                    MessageType.Warning, MessageBoxButton.OK);
                return false;
            }

            // Customer PO hard block. Soft-refuse rather than throwing: the save aborts
            // here, so the post-save flow below never runs and the operator stays on the order.
            if (result?.OrderNotSaved == true && result.ErrorKey == "CustomerPoRequired")
            {
                viewModel.Wait(false);
                _messageDialog.Show(result.Errors?.FirstOrDefault()
                        ?? "Customer PO is required for this customer. Please enter a PO number before saving.",
                    MessageType.Warning, MessageBoxButton.OK);
                return false;
            }

            if (result == null)
            {
                viewModel.Wait(false);
                return false;
            }

            // Takes the id the backend assigned, so a newly created order carries it into the
            // report, the e-mailed receipts and the door measurements below.
            viewModel.Model.Id = viewModel.Model.Id = result?.SaleOrderId;

            var parameter = new SaleOrderReportParam()
            {
                Items = saleOrderItems,
                Model = viewModel.Model,
                Path = "",
            };
            var paymentModel = viewModel.Model.ReceivePayment;

            if (paymentModel != null)
            {
                // The report is rendered even when no receipt is e-mailed.
                var saleOrderReportData = await _saleOrderPrintService.SaveReport(parameter, true);

                // Mail is sent once if any card, cash or check payment asks for it, with the
                // order's report attached.
                if (paymentModel.ByCards.Any(x => x.SendEmail) ||
                    paymentModel.InCash.Any(x => x.SendEmail) ||
                    paymentModel.WithChecks.Any(x => x.SendEmail))
                {
                    await _paymentsPrintService.EmailReport(
                        paymentModel,
                        viewModel.PaymentPanel.OwnerId,
                        new List<string> { saleOrderReportData },
                        new List<NameDto>
                        {
                            new()
                            {
                                Id = viewModel.Model.Id,
                                BusinessObjectType = BusinessObjectType.SaleOrder,
                                Name = viewModel.Model.Number,
                            }
                        });
                }
            }

            // Updates skip both the new-order broadcast and the measurement save.
            if (!update)
            {
                if (viewModel is SaleOrderViewModel editViewModel)
                {
                    // Notify any other windows (e.g. open searches) that a new sale order exists.
                    // Skipped for a splitted order, which instead saves its own door measurements.
                    if (!editViewModel.SplittedSaleOrder)
                    {
                        _messenger.Send(EventMessageTypes.NEW_SALE_ORDER_SAVED, viewModel.Model.Id);
                    }
                    // Save each splitted component's own door measurements.
                    else if (editViewModel.SplittedRequirements?.Count > 0)
                    {
                        // Needs the id just assigned, so it can only run after a successful save.
                        await _measurementService.SaveDoorMeasurements(viewModel.Model.Id!.Value, editViewModel.SplittedRequirements, true);
                    }
                }
            }

            viewModel.Wait(false);

            return true;
        }
    }
}
