/*
 * Handles the case where a customer's payments exceed the amount due, letting the cashier choose
 * what to do with the extra amount. ShowOverpaymentDialogAsync first has CheckOverPaymentActions
 * work out which choices are allowed, then opens the dialog and waits on a TaskCompletionSource.
 * Whichever handler the user triggers (give change, check refund, card refund, apply to customer
 * or invoices, open the POS dialog, cancel) completes that source and closes the dialog.
 * InitializeInternal also loads merchant settings and may preselect a card terminal when the
 * parent is a customer payment screen.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.CashRegister.Services;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Extensions;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Payment;
using OMS.Utils;
using OMS.Utils.Exceptions;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.Enums;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Enums;
using OverpaymentResult = OMS.Domain.Enums.SaleOrder.OverpaymentDialogResult;

namespace OMS.ViewModels.Base
{
    /// <summary>
    /// Extends the base payment panel with the overpayment dialog flow; the dialog flags it sets
    /// (CanGiveChange, CanRefund, OverPaymentDialogValue and so on) come from the base class.
    /// </summary>
    public class PaymentPanelWithOverpaidViewModel : PaymentPanelViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MerchantSettingsService _merchantSettingsService;
        private readonly MerchantPaymentService _merchantPaymentService;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly MessageDialog _messageDialog;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly CashRegisterService _cashRegisterService;
        private readonly SecurityManager _securityManager;
        /// <summary>
        /// Replaced with a new instance each time the dialog opens. Handlers use TrySetResult, so a
        /// second click after a choice is made does nothing. It stays null until the first dialog
        /// opens, so the handlers below expect the dialog to have been shown.
        /// </summary>
        private TaskCompletionSource<OverpaymentDialogResult> _overpaymentTaskCompletionSource;
        private bool _canRemovePayments;
        private bool _needToGoToEditPayment;
        private string _overpaymentWarningMessage;

        /// <summary>
        /// Binds the change, check refund and card refund buttons to the private handlers below.
        /// </summary>
        public DelegateCommand GiveChangeCommand => GetCommand(() => GiveChangeCommand, GiveChange);
        public DelegateCommand CheckRefundCommand => GetCommand(() => CheckRefundCommand, CheckRefund);
        public DelegateCommand CardRefundCommand => GetCommand(() => CardRefundCommand, CardRefund);

        public PaymentPanelWithOverpaidViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            IPaymentViewModel paymentViewModel,
            ViewParams viewParams,
            CompanySettingsProvider companySettingsProvider,
            CashRegisterService cashRegisterService,
            NavigationExplorer navigationExplorer,
            MerchantSettingsService merchantSettingsService,
            MerchantPaymentService merchantPaymentService,
            PrinterSettingManager printerSettingManager,
            MessageDialog messageDialog,
            WarehouseService warehouseService,
            IOfflineManager offlineManager,
            ISendNotificationManager sendNotificationManager,
            SecurityManager securityManager,
            PaymentService paymentService) : base(validationManager, viewParams,
            navigationManager, messenger, paymentViewModel,
            companySettingsProvider, warehouseService, offlineManager,
            sendNotificationManager, securityManager,
            cashRegisterService, paymentService)
        {
            _companySettingsProvider = companySettingsProvider;
            _cashRegisterService = cashRegisterService;
            _navigationExplorer = navigationExplorer;
            _merchantSettingsService = merchantSettingsService;
            _merchantPaymentService = merchantPaymentService;
            _printerSettingManager = printerSettingManager;
            _messageDialog = messageDialog;
            _securityManager = securityManager;
        }

        /// <summary>
        /// Outside POS this is always "Change Due:". On POS each later check overrides the earlier
        /// ones, giving checks the highest priority, then vouchers, gift cards and cards. For
        /// example, a sale paid by card and check shows the check text.
        /// </summary>
        public string OverpaymentMessage
        {
            get
            {
                var result = "Change Due:";
                if (!IsPos)
                {
                    return result;
                }

                if (PaymentViewModel?.Cards != null && PaymentViewModel.Cards.Count > 0)
                {
                    result = "Overpayment of Credit Card payment:";
                }

                if (PaymentViewModel?.GiftCards != null && PaymentViewModel.GiftCards.Count > 0)
                {
                    result = "Overpayment of Gift Card payment:";
                }

                if (PaymentViewModel?.Vouchers != null && PaymentViewModel.Vouchers.Count > 0)
                {
                    result = "Overpayment of Voucher payment:";
                }

                if (PaymentViewModel?.Checks != null && PaymentViewModel.Checks.Count > 0)
                {
                    result = "Overpayment of Check payment:";
                }

                return result;
            }
        }

        /// <summary>
        /// Set only by CheckOverPaymentActions; reset to false at the start of each check.
        /// </summary>
        public bool NeedToGoToEditPayment
        {
            get => _needToGoToEditPayment;
            private set => _needToGoToEditPayment = value;
        }

        public string OverpaymentWarningMessage
        {
            get => _overpaymentWarningMessage;
            private set => _overpaymentWarningMessage = value;
        }

        public override bool CanRemovePayments { get => _canRemovePayments; set => _canRemovePayments = value; }

        /// <summary>
        /// Reads the overpayment from the payment view model, counting processed payments unless
        /// notProcessed is set. A zero overpayment returns true at once with no dialog. Otherwise
        /// the method stays suspended until a handler completes the task. It returns true for every
        /// choice except Cancel and OpenPosPaymentDialog, which tell the caller to stop.
        /// </summary>
        public override async Task<bool> ShowOverpaymentDialogAsync(decimal overpayment = 0m, bool canGiveChange = true, bool notProcessed = false, bool canPayInvoices = false)
        {
            var overpay = PaymentViewModel.GetOverPayment(!notProcessed);
            if (overpay == 0m)
            {
                return true;
            }

            // Cleared so a give-change result from an earlier dialog does not stay visible while
            // the user decides.
            PaymentViewModel.ShowGiveChange = false;

            CheckOverPaymentActions(canGiveChange, notProcessed, canPayInvoices);

            OverPaymentDialogValue = overpay;

            // Must be created before the dialog becomes visible, so the buttons complete the task
            // this call is awaiting.
            _overpaymentTaskCompletionSource = new TaskCompletionSource<OverpaymentDialogResult>();
            ShowOverpaymentDialog = true;
            var dialogResult = await _overpaymentTaskCompletionSource.Task;
            OverpaymentDialogResult = dialogResult;
            // Give-change display is turned on only when the user actually chose GiveChange.
            PaymentViewModel.ShowGiveChange = (OverpaymentResult)OverpaymentDialogResult == OverpaymentResult.GiveChange;
            RaisePropertiesChanged();

            var finalResult = (OverpaymentResult)OverpaymentDialogResult;
            return finalResult != OverpaymentResult.Cancel && finalResult != OverpaymentResult.OpenPosPaymentDialog;
        }

        /// <summary>
        /// Like the handlers that follow, this completes the pending dialog task with its own
        /// result and then hides the dialog.
        /// </summary>
        protected override void ApplyOverpayment()
        {
            _overpaymentTaskCompletionSource.TrySetResult(OverpaymentResult.ApplyToCustomer);
            ShowOverpaymentDialog = false;
        }

        protected override void OpenPaymentPosDialog()
        {
            _overpaymentTaskCompletionSource.TrySetResult(OverpaymentResult.OpenPosPaymentDialog);
            ShowOverpaymentDialog = false;
        }

        protected override void ApplyOverpaymentToInvoices()
        {
            _overpaymentTaskCompletionSource.TrySetResult(OverpaymentResult.ApplyToInvoices);
            ShowOverpaymentDialog = false;
        }

        protected override void CancelOverpayment()
        {
            _overpaymentTaskCompletionSource.TrySetResult(OverpaymentResult.Cancel);
            ShowOverpaymentDialog = false;
        }

        /// <summary>
        /// Bound to GiveChangeCommand; only reachable while the dialog is open.
        /// </summary>
        private void GiveChange()
        {
            _overpaymentTaskCompletionSource.TrySetResult(OverpaymentResult.GiveChange);
            ShowOverpaymentDialog = false;
        }

        /// <summary>
        /// Sets the dialog's options before it opens. The busy indicator wraps the whole method.
        /// Card refund, edit-payment and warning values are reset on every call. CanGiveChange is
        /// only set when canGiveChange is true; otherwise it keeps its previous value.
        /// </summary>
        protected override void CheckOverPaymentActions(bool canGiveChange, bool notProcessed, bool canPayInvoices)
        {
            Wait();

            CanCardRefund = false;
            NeedToGoToEditPayment = false;
            OverpaymentWarningMessage = null;

            if (canGiveChange)
            {
                // Change can only come out of cash and check amounts. With notProcessed set, only
                // new entries count. Example: cash 20 plus check 30 against an overpayment of 40
                // gives 50 >= 40, so change is allowed.
                var totalChecks = PaymentViewModel.Cash.Where(x => !notProcessed || x.IsNew).Sum(x => x.Amount) +
                                  PaymentViewModel.Checks.Where(x => !notProcessed || x.IsNew).Sum(x => x.Amount);
                if (notProcessed)
                {
                    CanGiveChange = totalChecks >= PaymentViewModel.OverPayment;
                }
                else
                {
                    CanGiveChange = totalChecks >= PaymentViewModel.OverPayment;
                }

                // A card refund is offered only when exactly one card carries a merchant
                // transaction id. Two processed cards disable it, since CardRefund refunds only
                // the first.
                if (PaymentViewModel.Cards.Count(x => !string.IsNullOrEmpty(x.Model.MerchantTransactionId)) == 1)
                {
                    CanCardRefund = true;
                }
            }

            CanRefund = !DisableCheckRefunds;
            CanPayInvoices = canPayInvoices;

            // On POS, a walk-in must go back and edit payment unless a card refund is possible.
            // For a named customer, any check amount sends the user to edit payment with a
            // warning, unless their roles include NotAuthorizedCheckOverpayment.
            if (IsPos)
            {
                if (IsWalkIn)
                {
                    NeedToGoToEditPayment = !CanCardRefund;
                }
                else
                {
                    var checksAmount = PaymentViewModel.Checks.Where(x => !notProcessed || x.IsNew).Sum(x => x.Amount);
                    NeedToGoToEditPayment = checksAmount > 0 && !_securityManager.CurrentUser.Roles.Contains(UserRoles.NotAuthorizedCheckOverpayment);
                    if (NeedToGoToEditPayment)
                    {
                        OverpaymentWarningMessage = "*Unable to overpay by check";
                    }

                    // Change is withdrawn when checks are present and the current user's roles
                    // lack NotAuthorizedGiveChange.
                    if (CanGiveChange && checksAmount > 0 && !_securityManager.CurrentUser.Roles.Contains(UserRoles.NotAuthorizedGiveChange))
                    {
                        CanGiveChange = false;
                    }
                }
            }

            // OverpaymentMessage is computed, so the view is told explicitly that the payment
            // lists it reads may have changed.
            RaisePropertyChanged(() => OverpaymentMessage);

            Wait(false);
        }

        /// <summary>
        /// Prefills a check for the overpaid amount and opens the add-check dialog. OwnerId.Value
        /// throws if no owner is set. NotNeedCustomerCredit is true when the parent total is
        /// negative, and the bank account comes from the logged-in user's cash register when one
        /// loads.
        /// </summary>
        private async void CheckRefund()
        {
            Wait();

            var checkModel = new CheckModel
            {
                OverPayment = PaymentViewModel.OverPayment,
                CustomerId = OwnerId.Value,
                OwnerName = OwnerName,
                NotNeedCustomerCredit = ParentViewModel.Total < 0,
                BankAccount = (await _cashRegisterService.LoadLoggedUserCashRegister())?.ChartOfAccount
            };

            // Dialog inputs travel through the shared ViewParams. IsCreditRefund is cleared right
            // after the dialog returns so later dialogs using ViewParams do not inherit it.
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = checkModel;
            ViewParams["IsCreditRefund"] = true;
            var dialogResult = _navigationExplorer.ShowAddCheckDialog();
            ViewParams["IsCreditRefund"] = null;

            Wait(false);

            // A null output means the check dialog was closed without a check, so the overpayment
            // dialog stays open for another choice.
            if (dialogResult.OutputResult != null)
            {
                var check = dialogResult.GetOutputResult<CheckModel>();
                PaymentViewModel.CheckRefunds.Add(check);
                _overpaymentTaskCompletionSource.TrySetResult(OverpaymentResult.CheckRefund);
                ShowOverpaymentDialog = false;
            }
        }

        /// <summary>
        /// Refunds the full overpayment to the first card with a merchant transaction id, the same
        /// card CheckOverPaymentActions counted. If no card has one, only the busy indicator is
        /// toggled.
        /// </summary>
        private async void CardRefund()
        {
            Wait();

            var creditCard = PaymentViewModel.Cards?.FirstOrDefault(x => !string.IsNullOrEmpty(x.Model.MerchantTransactionId));

            if (creditCard != null)
            {
                var refundResult = await _merchantPaymentService.RefundByCustomer(new MerchantPaymentSaveModel
                {
                    Amount = PaymentViewModel.OverPayment,
                    AccessSettingId = creditCard.Model.MerchantAccessSettingId,
                    MerchantTransactionId = creditCard.Model.MerchantTransactionId,
                    ProviderType = creditCard.Model.MerchantProviderType,
                    WarehouseId = PaymentViewModel.Warehouse?.Id,
                    CustomerId = OwnerId
                });

                // On failure the processor's message is shown and the overpayment dialog stays
                // open.
                if (!refundResult.IsSuccess)
                {
                    _messageDialog.Show(refundResult.ExternalMessage, MessageType.Error);
                }
                else
                {
                    // The refund type comes from the stored card type, falling back to the card
                    // type the processor reports, and to a plain credit card if neither resolves.
                    RefundType? refundType = creditCard.CardType.MapToRefundType();
                    if (refundType == null && !string.IsNullOrEmpty(refundResult.CardType))
                    {
                        var ccType = refundResult.CardType.ParseCreditCardTypeByName();
                        // A zero (default) parse result means the reported name was not
                        // recognised, so refundType stays null and falls back to a credit card
                        // refund.
                        if (ccType != 0)
                        {
                            refundType = ccType.MapToRefundType();
                        }
                    }
                    
                    // The refund is recorded with the amount, auth code and transaction id the
                    // processor returned, not the requested amount. The total is then recalculated
                    // and the merchant result kept with the payment.
                    var refund = await PaymentViewModel.CreateRefundModel(refundType ?? RefundType.CreditCard, refundResult.Amount, refundResult.AuthCode, null, refundResult.TransactionId);
                    PaymentViewModel.CheckRefunds.Add(refund);
                    PaymentViewModel.UpdateTotal(false);
                    PaymentViewModel.MerchantOperationInfo.Add(refundResult);

                    _overpaymentTaskCompletionSource.TrySetResult(OverpaymentResult.CheckRefund);
                    ShowOverpaymentDialog = false;
                }
            }

            Wait(false);
        }

        /// <summary>
        /// The base initialization runs first and its result is returned unchanged. Merchant
        /// options are set only for customer payment parents. Missing general settings are replaced
        /// by a default object, so the support flags take that object's defaults.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();

            if (ParentViewModel is ICustomerPaymentBasedViewModel)
            {
                var merchantSettings = await _merchantSettingsService.GetGeneralSettings() ?? new GeneralMerchantSettings();
                PaymentViewModel.CanChargePayment = merchantSettings.SupportMerchant;
                PaymentViewModel.CanChargeAch = merchantSettings.SupportAch;

                // A terminal is chosen only when the popup is disabled and printing processes
                // automatically. A terminal flagged default wins; otherwise a sole terminal is
                // used. Example: three terminals with none flagged default select nothing.
                if (merchantSettings.DoNotShowChargePaymentPopup && _printerSettingManager.Settings.ProcessAutomatically)
                {
                    var terminals = _printerSettingManager.Settings.Terminals?.ToList();
                    var defaultTerminal = terminals?.FirstOrDefault(x => x.Default);
                    if (defaultTerminal != null)
                    {
                        PaymentViewModel.Terminal = defaultTerminal;
                    }
                    else if (terminals?.Count == 1)
                    {
                        PaymentViewModel.Terminal = terminals[0];
                    }

                    // The popup is skipped only if a terminal ended up selected, whether chosen
                    // here or already set.
                    PaymentViewModel.DoNotShowChargePaymentPopup = PaymentViewModel.Terminal != null;
                }
            }
            return result;
        }
    }
}
