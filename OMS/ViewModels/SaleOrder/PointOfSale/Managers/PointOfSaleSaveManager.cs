/*
 * Saves a point-of-sale sale and then brings the screen up to date with what was stored. SaveSale
 * first passes a gate: CanSaveSale for a sale, or CanSaveDraft for a draft. It then refuses an
 * unpaid walk-in sale, marks the command tag as running and may ask about a missing customer tax
 * id before calling SaveSaleInternal and HandleSaveResult. SaveSaleInternal builds the payment
 * model from the payment panel and saves either a quote or a closed sale. It then reloads the
 * stored order and copies its line and payment ids back through GetModelToSaveModel. Initialize
 * must run before any other call so that GetViewModel and the hold manager both refer to the same
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Utils;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.PointOfSale;
using OMS.Helpers.Report;
using OMS.Managers.Core;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Payment;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Dialogs;
using OMS.ViewModels.Managers.CashRegister;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using SimpleInjector;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Managers
{
    public partial class PointOfSaleSaveManager : BaseViewModelManager<PointOfSaleViewModel>
    {
        private readonly ViewParams _viewParams;
        private readonly CustomerService _customerService;
        private readonly SaleOrderService _saleOrderService;
        private readonly Messenger _messenger;
        private readonly MessageDialog _messageDialog;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly PointOfSalePrintManager _pointOfSalePrintManager;
        private readonly SaleOrderPrintService _saleOrderPrintService;
        private readonly SaleOrderHoldOnManager _saleOrderHoldOnManager;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CashRegisterManager _cashRegisterManager;
        /// <summary>
        /// Holds the running state of the command tag: every Can gate except CanSaveDraft asks it
        /// whether the tag may execute, and SaveSale sets and clears the tag around a save.
        /// </summary>
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly AddressManager _addressManager;
        private readonly IOfflineManager _offlineManager;
        private readonly VoucherService _voucherService;
        private readonly SecurityManager _securityManager;
        private readonly IAppConfig _appConfig;

        public PointOfSaleSaveManager(ViewParams viewParams, CustomerService customerService,
            SaleOrderService saleOrderService, Messenger messenger, MessageDialog messageDialog,
            CompanySettingsProvider companySettingsProvider, PrinterSettingManager printerSettingManager,
            PointOfSalePrintManager pointOfSalePrintManager, SaleOrderPrintService saleOrderPrintService,
            SaleOrderHoldOnManager saleOrderHoldOnManager, ISendNotificationManager sendNotificationManager,
            NavigationExplorer navigationExplorer, ITransactionNavigationHelper transactionNavigationHelper,
            CashRegisterManager cashRegisterManager, CommandExecutionManager commandExecutionManager,
            AddressManager addressManager, IOfflineManager offlineManager, VoucherService voucherService,
            SecurityManager securityManager, IAppConfig appConfig)
        {
            _viewParams = viewParams;
            _customerService = customerService;
            _saleOrderService = saleOrderService;
            _messenger = messenger;
            _messageDialog = messageDialog;
            _companySettingsProvider = companySettingsProvider;
            _printerSettingManager = printerSettingManager;
            _pointOfSalePrintManager = pointOfSalePrintManager;
            _saleOrderPrintService = saleOrderPrintService;
            _saleOrderHoldOnManager = saleOrderHoldOnManager;
            _sendNotificationManager = sendNotificationManager;
            _navigationExplorer = navigationExplorer;
            _transactionNavigationHelper = transactionNavigationHelper;
            _cashRegisterManager = cashRegisterManager;
            _commandExecutionManager = commandExecutionManager;
            _addressManager = addressManager;
            _offlineManager = offlineManager;
            _voucherService = voucherService;
            _securityManager = securityManager;
            _appConfig = appConfig;
        }

        /// <summary>
        /// The tag is a fixed non-empty string, so the IsNullOrEmpty guards in the gates always go
        /// on to ask the command execution manager.
        /// </summary>
        public string CommandTag => "SavePosCommand";

        /// <summary>
        /// The view model is stored first so that GetViewModel works here, and the hold manager is
        /// bound to the same screen so that PutOnHold acts on it.
        /// </summary>
        public void Initialize(PointOfSaleViewModel viewModel)
        {
            SetViewModel(viewModel);
            _saleOrderHoldOnManager.Initialize(viewModel);
        }

        /// <summary>
        /// Checks the command tag and then applies the full sale rules in CanSaveSaleInternal,
        /// which checks the tag again before looking at the screen.
        /// </summary>
        public bool CanSaveSale()
        {
            if (!string.IsNullOrEmpty(CommandTag) && !_commandExecutionManager.CheckCommandCanExecute(CommandTag))
            {
                return false;
            }
            return CanSaveSaleInternal();
        }

        /// <summary>
        /// Rejects on the first failing rule, in this order: command tag, freight still required,
        /// delivery address, missing line list, screen errors, updates not allowed, bad lines. It
        /// returns true only when a current customer is set and at least one line exists.
        /// </summary>
        public bool CanSaveSaleInternal(bool skipInStockValidation = false)
        {
            if (!string.IsNullOrEmpty(CommandTag) && !_commandExecutionManager.CheckCommandCanExecute(CommandTag))
            {
                return false;
            }

            PointOfSaleViewModel viewModel = GetViewModel();

            if (viewModel.FreightIsRequired)
            {
                return false;
            }

            // The shipping address is validated only when the whole order or at least one line is
            // a delivery; a sale with neither passes without an address.
            if (viewModel.IsDelivery || viewModel.OrderItemsExistDelivery)
            {
                if (!_addressManager.ValidateAddress(viewModel.AddressValidationSettingsRule, viewModel.OrderShippingAddress, viewModel.HideCustomerNameOnShipToAddress))
                {
                    return false;
                }
            }

            if (viewModel.OrderItems == null)
            {
                return false;
            }

            if (viewModel.HasErrors)
            {
                return false;
            }

            if (!viewModel.IsAllowUpdate)
            {
                return false;
            }

            // A line blocks the save when it has errors, or when it orders a positive quantity
            // without an action type; for example Ordered = 2 with ActionType NotSpecified fails,
            // and Ordered = 0 with NotSpecified passes.
            if (viewModel.OrderItems.Any(x => x.HasErrors || (x.Ordered > 0 && x.ActionType == PointOfSaleProcessingActionType.NotSpecified)))
            {
                return false;
            }

            // An empty line list fails here even though a non-null list passed the earlier check.
            return viewModel.CurrentCustomer != null && viewModel.OrderItems.Any();
        }

        /// <summary>
        /// isNeedPrint asks SaveSaleInternal to print after a successful save, and skipTaxCheck
        /// suppresses the tax id dialog; both SaveDraft overloads reach this method with
        /// isSaleOrderDraft set.
        /// </summary>
        public async Task SaveSale(bool isNeedPrint, bool isSaleOrderDraft = false, bool skipTaxCheck = false)
        {
            // A draft is saved under the draft's own rule, which skips the sale's.
            if (isSaleOrderDraft ? !CanSaveDraft() : !CanSaveSale())
            {
                return;
            }

            PointOfSaleViewModel viewModel = GetViewModel();

            // This check runs before the try block, so the command is never marked running and
            // nothing needs clearing; any positive AmountDue stops a walk-in sale.
            if (viewModel.IsAnonymous && viewModel.PaymentPanel.PaymentViewModel.AmountDue > 0)
            {
                _messageDialog.Show(Resources.Dictionary.m_YouCantProcessNotFullyPaidOrderForWalkInCustomer, MessageType.Error);
                return;
            }

            try
            {
                // Marked running before any await, so the command tag shows a save in progress
                // until the finally block clears it on every exit, including the early return
                // after the dialog.
                _commandExecutionManager.SetCommandRunning(CommandTag);

                // The tax id question arises only for a selected customer on a screen that
                // supports tax, when no tax item is chosen or the chosen one is the non-tax
                // option.
                if (viewModel.SelectedCustomer != null && viewModel.SupportTax)
                {
                    if (viewModel.TaxItem == null || viewModel.TaxItem.IsNonTaxOption)
                    {
                        if (!skipTaxCheck)
                        {
                            // Id.Value requires the selected customer to have an id; on a null Id
                            // the nullable conversion throws InvalidOperationException before any
                            // request is made.
                            bool isEmpty = string.IsNullOrEmpty(await _customerService.LoadCustomerTaxId(viewModel.SelectedCustomer.Id.Value));

                            if (isEmpty)
                            {
                                // The customer id is placed in the shared view parameters before
                                // the warning dialog is created.
                                _viewParams["Id"] = viewModel.SelectedCustomer.Id;
                                DialogControl<string> dialog = new DialogControl<string>(typeof(UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosCustomerTaxIdWarningDialog));
                                string result = await dialog.ShowDialog<object>(null, "Attention");

                                // A null or empty dialog result cancels the save; the finally
                                // block still clears the running mark.
                                if (string.IsNullOrEmpty(result))
                                {
                                    return;
                                }
                            }
                        }

                    }
                }


                // HandleSaveResult receives whatever SaveSaleInternal returned, including a null
                // result or one that carries errors.
                SaveSaleOrderResultModel result2 = await SaveSaleInternal(viewModel, isNeedPrint, isSaleOrderDraft);
                await HandleSaveResult(viewModel, result2);
                // Raised after the result is handled, so commands bound to this screen re-check
                // the gates once the save is over.
                viewModel.RaiseCanExecuteChanged();
            }
            finally
            {
                _commandExecutionManager.SetCommandFinished(CommandTag);
            }
        }

        /// <summary>
        /// Prints only when the company settings enable automatic receipts on the point of sale and
        /// a payment receipt printer name is configured; if either is missing, nothing is printed.
        /// </summary>
        protected async Task AutoPrintReceiptAsync(SaleOrderModel saleOrderModel, IList<SaleOrderItemModel> items, CompanySettingsDto settings)
        {
            PrinterSettingsModel printers = _printerSettingManager.Settings;
            if (settings.AutoPrintReceiptOnPos && !string.IsNullOrEmpty(printers.PaymentReceiptPrinter))
            {
                await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, saleOrderModel, items, null);
            }
        }

        protected void MapPaymentPartInfoToModel(SaleOrderModel saleOrderModel)
        {
            // Payment parts and merchant data are read from the live payment panel, so this must
            // run after ReceivePayment has been assigned from that panel.
            IPaymentViewModel payment = GetViewModel().PaymentPanel.PaymentViewModel;
            saleOrderModel.PaymentParts = payment.GetPaymentParts();
            if (saleOrderModel.ReceivePayment != null)
            {
                // The explicit cast requires the merchant operation info object to implement
                // IList<MerchantOperationResult>; the merchant info is copied only when a receive
                // payment model exists.
                saleOrderModel.ReceivePayment.MerchantTransactionInfo = (IList<MerchantOperationResult>)payment.MerchantOperationInfo;
            }
        }

        /// <summary>
        /// Uses the full sale rules with skipInStockValidation set to true, after the same command
        /// tag check.
        /// </summary>
        public bool CanConvertToSaleOrder()
        {
            if (!string.IsNullOrEmpty(CommandTag) && !_commandExecutionManager.CheckCommandCanExecute(CommandTag))
            {
                return false;
            }
            return CanSaveSaleInternal(true);
        }

        /// <summary>
        /// Turns the screen's order into a regular sale order and saves it through the draft path,
        /// without printing and without the running mark that SaveSale sets.
        /// </summary>
        public async Task ConvertToSaleOrder()
        {
            PointOfSaleViewModel viewModel = GetViewModel();
            viewModel.Model.SaleOrderType = SaleOrderType.SaleOrder;
            // The draft path saves with SaveQuote, so the order is stored without being closed;
            // the returned result is not examined here.
            await SaveSaleInternal(viewModel, false, true);
            // Closes the view that owns the point-of-sale screen once the save returns.
            _navigationExplorer.CloseOwnerByViewModel(viewModel.PosParentViewModel);
        }

        /// <summary>
        /// The draft rule ignores the command tag and the lines: an initialized screen with a
        /// selected customer is enough, even with no lines.
        /// </summary>
        public bool CanSaveDraft()
        {
            PointOfSaleViewModel viewModel = GetViewModel();
            return viewModel.IsInitialized && viewModel.SelectedCustomer != null;
        }

        /// <summary>
        /// The parameterless overload always skips the tax id question.
        /// </summary>
        public async Task SaveDraft()
        {
            await SaveDraft(true);
        }

        /// <summary>
        /// Saves the order as a draft; a draft skips the tax id question when asked to.
        /// </summary>
        public async Task SaveDraft(bool skipTaxCheck)
        {
            await SaveSale(false, true, skipTaxCheck);
        }

        /// <summary>
        /// Puts the sale on hold: the order is saved on hold for the current customer (a walk-in
        /// customer, who has no hold status, with the manual-hold reason) and the screen starts a
        /// new sale.
        /// </summary>
        public async Task PutOnHold()
        {
            PointOfSaleViewModel viewModel = GetViewModel();
            // Empty placeholder lines are excluded, so only real lines go on hold.
            List<SaleOrderItemModel> items = viewModel.OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();

            // The screen is reset only when the hold manager reports success; when the call
            // returns false the sale stays as it is.
            if (viewModel.IsAnonymous
                    ? await _saleOrderHoldOnManager.SaveOnHoldInternal(items, null, CustomerHoldOnReason.ManualHold)
                    : await _saleOrderHoldOnManager.SaveOnHold(null, items, true))
            {
                await viewModel.FastResetAsync(false);
            }
        }

        /// <summary>
        /// Saves the sale with its lines and payments: a draft is saved as a quote left open, a
        /// sale is saved and closed. The identifiers the save assigns are copied back onto the
        /// screen, and with isNeedPrint the receipt is printed when the company prints receipts on
        /// the point of sale, and the print dialog is shown for the saved sale.
        /// </summary>
        private async Task<SaveSaleOrderResultModel> SaveSaleInternal(PointOfSaleViewModel viewModel, bool isNeedPrint, bool isSaleOrderDraft)
        {
            // The busy state is turned on before any work and turned off in the finally block,
            // even when a service call throws.
            viewModel.Wait(true);

            try
            {
                // Empty placeholder lines are dropped here, so the list sent to the service can be
                // shorter than the screen's line list.
                List<SaleOrderItemModel> items = viewModel.OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();
                // Gift cards are keyed by position in the filtered list; for example, screen lines
                // [X, empty, Y] become items [X, Y] with keys 0 for X's cards and 1 for Y's.
                Dictionary<int, IList<SaveGiftCardResultModel>> giftCards = items
                    .Select((item, index) => (item, index))
                    .ToDictionary(x => x.index, x => x.item.GiftCards);

                // The receive payment is rebuilt from the panel each time, and
                // MapPaymentPartInfoToModel then adds the payment parts and merchant data to it.
                viewModel.Model.ReceivePayment = viewModel.PaymentPanel.PaymentViewModel.GetModel();
                MapPaymentPartInfoToModel(viewModel.Model);

                // Only the draft path passes the gift card map to the service; the closing path
                // passes false as its fourth argument.
                SaveSaleOrderResultModel result = isSaleOrderDraft
                    ? await _saleOrderService.SaveQuote(viewModel.Model, items, viewModel.Model.ReceivePayment, giftCards: giftCards)
                    : await _saleOrderService.SaveAndClose(viewModel.Model, items, viewModel.Model.ReceivePayment, false);

                // A missing result or any error ends the method without reloading or printing;
                // HandleSaveResult then reports the errors to the user.
                if (result == null || result.Errors?.Count > 0)
                {
                    return result;
                }

                // The order is read back by the id the save returned, and that stored copy
                // supplies the ids that are written onto the screen.
                SaleOrderModel saved = await _saleOrderService.Get(result.SaleOrderId);
                GetModelToSaveModel(saved, viewModel, giftCards);

                // Printing needs both the flag and a reloaded order; the receipt is printed first
                // and the completed-transaction print dialog is shown afterwards.
                if (isNeedPrint && saved != null)
                {
                    CompanySettingsDto settings = await _companySettingsProvider.Get();
                    await AutoPrintReceiptAsync(saved, saved.OrderItems, settings);
                    await _pointOfSalePrintManager.ShowPrintDialog(saved, _pointOfSalePrintManager.GetPosTransactionCompletedDialogInputModel(viewModel));
                }

                return result;
            }
            finally
            {
                viewModel.Wait(false);
            }
        }

        /// <summary>
        /// Errors of the save are shown and the sale stays on the screen; a saved sale is
        /// announced and the screen starts a new sale.
        /// </summary>
        private async Task HandleSaveResult(PointOfSaleViewModel viewModel, SaveSaleOrderResultModel result)
        {
            // A null result has already been handled or produced no outcome, so nothing is shown
            // and the screen is kept.
            if (result == null)
            {
                return;
            }

            if (result.Errors?.Count > 0)
            {
                // All error messages are joined into one dialog, one message per line.
                _messageDialog.Show(string.Join(Environment.NewLine, result.Errors), MessageType.Error);
                return;
            }

            // Sends the completed-transaction message with the saved order id before the screen is
            // reset for the next sale.
            _messenger.Send(EventMessageTypes.CatchDelayedPrintsPosTransactionCompleted, result.SaleOrderId);
            await viewModel.FastResetAsync(false);
        }

        /// <summary>
        /// Copies the ids of the stored order onto the screen and prunes payment entries that were
        /// not stored; nothing happens when the reload returned null.
        /// </summary>
        private void GetModelToSaveModel(SaleOrderModel model, PointOfSaleViewModel viewModel, Dictionary<int, IList<SaveGiftCardResultModel>> giftCards)
        {
            if (model == null)
                return;

            viewModel.Id = model.Id;
            viewModel.Number = model.Number;
            viewModel.RaisePropertyChanged(() => viewModel.Id);
            // Lines are matched by position: line i of the stored order gives its id to screen
            // line i and gets back the gift cards recorded under key i.
            for (int i = 0; i < model.OrderItems.Count; ++i)
            {
                viewModel.OrderItems[i].Model.GiftCards = giftCards[i];
                viewModel.OrderItems[i].Model.Id = model.OrderItems[i].Id;
            }

            // The stored address id replaces the screen's address id, and it becomes null when the
            // stored order has no shipping address.
            if (viewModel.OrderShippingAddress != null)
            {
                viewModel.OrderShippingAddress.Id = model.OrderShippingAddress?.Id;
            }

            // Each payment list is reconciled the same way. A screen entry takes the id of the
            // first stored entry with an equal amount whose id no screen entry holds yet.
            // Otherwise the entry is kept only when it already has an id that the stored list
            // contains.
            if (viewModel.Model.ReceivePayment != null)
            {
                List<PaymentCreditCardModel> byCardsToRemove = new List<PaymentCreditCardModel>();
                foreach (PaymentCreditCardModel byCard in viewModel.Model.ReceivePayment.ByCards)
                {
                    // The All check sees ids assigned earlier in this loop, so two equal amounts
                    // get different ids. For example, screen cards [20, null] and [20, null]
                    // against stored ids 7 and 8 become 7 and then 8.
                    PaymentCreditCardModel byCardInResult = model.ReceivePayment.ByCards.FirstOrDefault(
                        x => x.Amount == byCard.Amount
                             && viewModel.Model.ReceivePayment.ByCards.All(
                                 c => c.Id != x.Id));

                    if (byCardInResult != null)
                    {
                        byCard.Id = byCardInResult.Id;
                        continue;
                    }

                    // A screen card that already carries id 5, while stored card 5 exists, finds
                    // no fresh match and is kept by this test; a card with no id and no match is
                    // removed.
                    if (byCard.Id == null
                        || model.ReceivePayment.ByCards.All(
                            x => x.Id != byCard.Id))
                    {
                        byCardsToRemove.Add(byCard);
                    }
                }

                // Entries are collected first and removed after the loop, because removing from
                // the list during its foreach would break the enumeration.
                foreach (PaymentCreditCardModel c in byCardsToRemove)
                {
                    viewModel.Model.ReceivePayment.ByCards.Remove(c);
                }

                // Cash entries follow the same amount-and-unused-id matching and pruning as card
                // entries.
                List<PaymentCashModel> inCashToRemove = new List<PaymentCashModel>();
                foreach (PaymentCashModel inCash in viewModel.Model.ReceivePayment.InCash)
                {
                    PaymentCashModel inCashInResult = model.ReceivePayment.InCash.FirstOrDefault(
                        x => x.Amount == inCash.Amount
                             && viewModel.Model.ReceivePayment.InCash.All(
                                 c => c.Id != x.Id));

                    if (inCashInResult != null)
                    {
                        inCash.Id = inCashInResult.Id;
                        continue;
                    }

                    if (inCash.Id == null
                        || model.ReceivePayment.InCash.All(
                            x => x.Id != inCash.Id))
                    {
                        inCashToRemove.Add(inCash);
                    }
                }

                foreach (PaymentCashModel c in inCashToRemove)
                {
                    viewModel.Model.ReceivePayment.InCash.Remove(c);
                }

                // Check entries follow the same matching and pruning.
                List<PaymentCheckModel> withChecksToRemove = new List<PaymentCheckModel>();
                foreach (PaymentCheckModel byCheck in viewModel.Model.ReceivePayment.WithChecks)
                {
                    PaymentCheckModel byCheckInResult = model.ReceivePayment.WithChecks.FirstOrDefault(
                        x => x.Amount == byCheck.Amount
                             && viewModel.Model.ReceivePayment.WithChecks.All(
                                 c => c.Id != x.Id));

                    if (byCheckInResult != null)
                    {
                        byCheck.Id = byCheckInResult.Id;
                        continue;
                    }

                    if (byCheck.Id == null
                        || model.ReceivePayment.WithChecks.All(
                            x => x.Id != byCheck.Id))
                    {
                        withChecksToRemove.Add(byCheck);
                    }
                }

                foreach (PaymentCheckModel c in withChecksToRemove)
                {
                    viewModel.Model.ReceivePayment.WithChecks.Remove(c);
                }

                // Gift card payments follow the same matching and pruning.
                List<PaymentGiftCardModel> byGiftCardsToRemove = new List<PaymentGiftCardModel>();
                foreach (PaymentGiftCardModel byGiftCard in viewModel.Model.ReceivePayment.ByGiftCards)
                {
                    PaymentGiftCardModel byGiftCardInResult = model.ReceivePayment.ByGiftCards.FirstOrDefault(
                        x => x.Amount == byGiftCard.Amount
                             && viewModel.Model.ReceivePayment.ByGiftCards.All(
                                 c => c.Id != x.Id));

                    if (byGiftCardInResult != null)
                    {
                        byGiftCard.Id = byGiftCardInResult.Id;
                        continue;
                    }

                    if (byGiftCard.Id == null
                        || model.ReceivePayment.ByGiftCards.All(
                            x => x.Id != byGiftCard.Id))
                    {
                        byGiftCardsToRemove.Add(byGiftCard);
                    }
                }

                foreach (PaymentGiftCardModel c in byGiftCardsToRemove)
                {
                    viewModel.Model.ReceivePayment.ByGiftCards.Remove(c);
                }

                // Voucher payments follow the same matching and pruning.
                List<PaymentVoucherModel> byVouchersToRemove = new List<PaymentVoucherModel>();
                foreach (PaymentVoucherModel byVoucher in viewModel.Model.ReceivePayment.ByVouchers)
                {
                    PaymentVoucherModel byVoucherInResult = model.ReceivePayment.ByVouchers.FirstOrDefault(
                        x => x.Amount == byVoucher.Amount
                             && viewModel.Model.ReceivePayment.ByVouchers.All(
                                 c => c.Id != x.Id));

                    if (byVoucherInResult != null)
                    {
                        byVoucher.Id = byVoucherInResult.Id;
                        continue;
                    }

                    if (byVoucher.Id == null
                        || model.ReceivePayment.ByVouchers.All(
                            x => x.Id != byVoucher.Id))
                    {
                        byVouchersToRemove.Add(byVoucher);
                    }
                }

                foreach (PaymentVoucherModel c in byVouchersToRemove)
                {
                    viewModel.Model.ReceivePayment.ByVouchers.Remove(c);
                }

                // Check refund ids are copied by position from the stored checks, up to the
                // shorter of the two lists; for example, 3 stored checks and 2 refunds update
                // refunds 0 and 1 only.
                if (model.ReceivePayment.SaleOrderChecks != null && viewModel.Model.ReceivePayment.CheckRefunds != null)
                {
                    for (int i = 0; i < model.ReceivePayment.SaleOrderChecks.Count; ++i)
                    {
                        if (viewModel.Model.ReceivePayment.CheckRefunds.Count > i)
                        {
                            viewModel.Model.ReceivePayment.CheckRefunds[i].Id = model.ReceivePayment.SaleOrderChecks[i].Id;
                        }
                    }
                }

                // Applied credit amounts are replaced with an empty list once the payments have
                // been reconciled.
                viewModel.Model.ReceivePayment.CreditAmounts = new List<AppliedCreditAmountModel>();
            }
        }
    }
}
