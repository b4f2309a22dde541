/*
 * Base view model for a payment panel that prepares one shared IPaymentViewModel for each kind of
 * payment part (credit card, check, gift card, voucher, cash, on account, credit). In
 * point-of-sale mode it opens the matching modal dialog on that view model. Every Show method
 * except ShowCreditPayment first runs BeforePaymentPartShow. That method raises
 * OnBeforePaymentPartShow so subscribers can report the owner balance, an anonymous customer or a
 * negative amount, and sets the overpayment flags from those reports. Each Show method then loads
 * company settings and fills the part's amount from what is still missing or due. Outside point of
 * sale, the card, check, cash and credit methods switch the Show* flags that the panel binds to,
 * and FillPayment sets the parent and loads its stored payments.
 */
using OMS.Shared.Common.Enums.SaleOrder;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.CashRegister.Services;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Payment;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Weak;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.Base
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// Derived classes must supply CanRemovePayments and the overpayment members;
    /// ApplyOverpaymentToInvoices is an empty virtual they may override.
    /// </summary>
    public abstract class PaymentPanelViewModel : ValidationViewModel, IPaymentPanelViewModel, IEditViewModelWithPayment
    {
        #region privates

        private bool _showPaymentPanel;
        private bool _showCreditCard;
        private bool _showCheks;
        private bool _showCash;
        private bool _showCredit;
        private bool _showOverpaymentDialog;
        /// <summary>
        /// Set by BeforePaymentPartShow to the balance a subscriber reports, or to null when that
        /// balance is not above zero; the add-balance commands add it to a part amount.
        /// </summary>
        private decimal? _ownerBalance;
        private long? _ownerId;
        private bool _canRefund;
        private bool _canCardRefund;
        private bool _canGiveChange;
        private bool _canPayInvoices;
        private bool _disableCheckRefunds;
        private string _ownerName;

        private UserType _userType;
        /// <summary>
        /// Holds the parent through WeakReferenceEx; DestroyInternal sets it to null, after which
        /// ParentViewModel reads null.
        /// </summary>
        private WeakReferenceEx<IPaymentBasedViewModel> _parentViewModel;
        private IPaymentViewModel _paymentViewModel;

        private readonly SecurityManager _securityManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly WarehouseService _warehouseService;
        private readonly IOfflineManager _offlineManager;
        private readonly ISendNotificationManager _sendNotificationManager;
        
        #endregion

        /// <summary>
        /// Raised by BeforePaymentPartShow before a payment part opens; handlers fill the event
        /// args with OwnerBalance, IsAnonymousCustomer and NegativeAmount, which then decide
        /// OwnerBalance and the overpayment flags.
        /// </summary>
        public FastSmartWeakEvent<EventHandler<BeforePaymentPartShowEventArgs>> OnBeforePaymentPartShow { get; } = new();

        public abstract bool CanRemovePayments { get; set; }

        /// <summary>
        /// All services are stored first, and only then does the payment view model get this panel
        /// as its ParentViewModel.
        /// </summary>
        protected PaymentPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, 
            Messenger messenger, IPaymentViewModel paymentViewModel, CompanySettingsProvider companySettingsProvider, 
            WarehouseService warehouseService, IOfflineManager offlineManager, ISendNotificationManager sendNotificationManager,
            SecurityManager securityManager, CashRegisterService cashRegisterService, PaymentService paymentService) 
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            PaymentViewModel = paymentViewModel;

            _companySettingsProvider = companySettingsProvider;
            _warehouseService = warehouseService;
            _offlineManager = offlineManager;
            _sendNotificationManager = sendNotificationManager;
            _securityManager = securityManager;
            _cashRegisterService = cashRegisterService;
            _paymentService = paymentService;
            PaymentViewModel.ParentViewModel = this;
        }

        #region public properties

        public DelegateCommand ApplyOverpaymentCommand => GetCommand(() => ApplyOverpaymentCommand, ApplyOverpayment);
        public DelegateCommand OpenPaymentPosDialogCommand => GetCommand(() => OpenPaymentPosDialogCommand, OpenPaymentPosDialog);
        public DelegateCommand ApplyOverpaymentToInvoicesCommand => GetCommand(() => ApplyOverpaymentToInvoicesCommand, ApplyOverpaymentToInvoices);
        public DelegateCommand CancelOverpaymentCommand => GetCommand(() => CancelOverpaymentCommand, CancelOverpayment);
        /// <summary>
        /// The bool parameter of these async commands is the isPos flag; the Ex wrappers used by
        /// the card and check commands turn a null result into false.
        /// </summary>
        public AsyncDelegateCommand<bool> ShowCreditCardPaymentCommand => GetAsyncCommand<AsyncDelegateCommand<bool>, bool>(() => ShowCreditCardPaymentCommand, f => ShowCreditCardPaymentEx(f));
        public AsyncDelegateCommand<bool> ShowCheckPaymentCommand => GetAsyncCommand<AsyncDelegateCommand<bool>, bool>(() => ShowCheckPaymentCommand, f => ShowCheckPaymentEx(f));
        public AsyncDelegateCommand<bool> ShowCashPaymentCommand => GetAsyncCommand<AsyncDelegateCommand<bool>, bool>(() => ShowCashPaymentCommand, ShowCashPayment);
        public SimpleAsyncDelegateCommand ShowOnAccountPaymentCommand => GetAsyncCommand(() => ShowOnAccountPaymentCommand, ShowOnAccountPayment);
        public DelegateCommand HidePaymentPanelCommand => GetCommand(() => HidePaymentPanelCommand, HidePaymentPanel);
        public AsyncDelegateCommand<bool> ShowCreditPaymentCommand => GetAsyncCommand<AsyncDelegateCommand<bool>, bool>(() => ShowCreditPaymentCommand, ShowCreditPayment);
        public DelegateCommand AddOwnerBalanceCommand => GetCommand(() => AddOwnerBalanceCommand, AddOwnerBalance);
        /// <summary>
        /// These add OwnerBalance to one part's amount with lifted decimal? arithmetic, so a null
        /// on either side makes the sum null. Example: CashAmount 20 and OwnerBalance 5 give 25;
        /// OwnerBalance null gives null.
        /// </summary>
        public DelegateCommand PosAddOwnerBalanceCashCommand => GetCommand(() => PosAddOwnerBalanceCashCommand, () => { PaymentViewModel.CashAmount = PaymentViewModel.CashAmount + OwnerBalance; });
        public DelegateCommand PosAddOwnerBalanceCheckCommand => GetCommand(() => PosAddOwnerBalanceCheckCommand, () => { PaymentViewModel.CheckAmount = PaymentViewModel.CheckAmount + OwnerBalance; });
        public DelegateCommand PosAddOwnerBalanceCreditCardCommand => GetCommand(() => PosAddOwnerBalanceCreditCardCommand, () => { PaymentViewModel.CreditCardAmount = PaymentViewModel.CreditCardAmount + OwnerBalance; });
        public IPaymentViewModel PaymentViewModel { get { return _paymentViewModel; } set { _paymentViewModel = value; } }

        /// <summary>
        /// Falls back to 0 when no payment view model is set.
        /// </summary>
        public decimal CalculatedPayments => PaymentViewModel?.CalculatedPayments ?? 0m;

        /// <summary>
        /// The point-of-sale payment actions the panel offers; the screen showing the panel fills
        /// it.
        /// </summary>
        public IList<PointOfSalePaymentActionType> PaymentActions { get; } = new List<PointOfSalePaymentActionType>();

        public bool HasPaymentAction(PointOfSalePaymentActionType actionType) => PaymentActions.Contains(actionType);
        /// <summary>
        /// Flattens every payment element into one sequence in the order cards, cash, checks, gift
        /// cards, vouchers, on-account. The Cast lets Concat join the collections as the shared
        /// element interface.
        /// </summary>
        public IEnumerable<OMS.ViewModels.Core.Payments.Interfaces.PaymentParts.IBasePaymentElementViewModel> PaymentElements =>
            PaymentViewModel.Cards.Cast<OMS.ViewModels.Core.Payments.Interfaces.PaymentParts.IBasePaymentElementViewModel>()
                .Concat(PaymentViewModel.Cash)
                .Concat(PaymentViewModel.Checks)
                .Concat(PaymentViewModel.GiftCards)
                .Concat(PaymentViewModel.Vouchers)
                .Concat(PaymentViewModel.OnAccounts);
        /// <summary>
        /// Setting always wraps the value in a new WeakReferenceEx, even when the value is null;
        /// reading returns null when nothing was ever set.
        /// </summary>
        public IPaymentBasedViewModel ParentViewModel { get { return _parentViewModel?.Target; } set { _parentViewModel = new WeakReferenceEx<IPaymentBasedViewModel>(value); } }
        public decimal? OwnerBalance { get { return _ownerBalance; } set { _ownerBalance = value; } }
        public bool ShowCash { get { return _showCash; } set { _showCash = value; RaisePropertyChanged(() => ShowCash); } }
        public bool ShowCheks { get { return _showCheks; } set { _showCheks = value; RaisePropertyChanged(() => ShowCheks); } }
        public bool ShowCreditCard { get { return _showCreditCard; } set { _showCreditCard = value; RaisePropertyChanged(() => ShowCreditCard); } }
        public bool ShowCredit { get { return _showCredit; } set { _showCredit = value; RaisePropertyChanged(() => ShowCredit); } }
        public bool ShowPaymentPanel { get { return _showPaymentPanel; } set { _showPaymentPanel = value; } }
        public bool ShowOverpaymentDialog { get { return _showOverpaymentDialog; } set { _showOverpaymentDialog = value; RaisePropertyChanged(() => ShowOverpaymentDialog); } }
        public decimal? OverPaymentDialogValue { get { return _overPaymentDialogValue; } set { _overPaymentDialogValue = value; RaisePropertyChanged(() => OverPaymentDialogValue); } }
        public object OverpaymentDialogResult { get; set; }
        public long? OwnerId { get { return _ownerId; } set { _ownerId = value; } }
        public string OwnerName { get { return _ownerName; } set { _ownerName = value; } }
        public bool DoNotUpdateFreePaymentsOnChangeOwner { get; set; }
        public bool CanCardRefund { get { return _canCardRefund; } set { _canCardRefund = value; RaisePropertyChanged(() => CanCardRefund); } }
        public bool CanRefund { get { return _canRefund; } set { _canRefund = value; RaisePropertyChanged(() => CanRefund); } }
        public bool CanGiveChange { get { return _canGiveChange; } set { _canGiveChange = value; RaisePropertyChanged(() => CanGiveChange); } }
        public bool CanPayInvoices { get { return _canPayInvoices; } set { _canPayInvoices = value; RaisePropertyChanged(() => CanPayInvoices); } }
        public bool DisableCheckRefunds { get { return _disableCheckRefunds; } set { _disableCheckRefunds = value; } }
        public UserType UserType { get { return _userType; } set { _userType = value; } }
        public decimal? UnAppliedCreditAmount { get; set; }
        public bool IsPos { get { return _isPos; } set { _isPos = value; } }
        public bool IsWalkIn { get { return _isWalkIn; } set { _isWalkIn = value; } }
        /// <summary>
        /// When set, it replaces the computed due as the prefill for the card, check, non-POS cash
        /// and credit parts, but only when nothing is reported missing.
        /// </summary>
        public decimal? OverrideDueAmount { get; set; }
        public bool ShowClose { get; set; }

        public PaymentType? SelectedPaymentType { get; set; }
        public bool ShowDepositOption { get; set; }

        #endregion

        /// <summary>
        /// Hides every part and also resets the credit payments view model, which
        /// HidePaymentPanelWithoutReset leaves alone.
        /// </summary>
        public void HidePaymentPanel()
        {
            HidePaymentPanelWithoutReset();
            PaymentViewModel.CreditPaymentsViewModel.Reset();
        }

        /// <summary>
        /// Clears all five visibility flags but leaves any amounts already entered untouched.
        /// </summary>
        public void HidePaymentPanelWithoutReset()
        {
            ShowPaymentPanel = false;
            ShowCheks = false;
            ShowCash = false;
            ShowCreditCard = false;
            ShowCredit = false;
        }

        public void DeletePayment()
        {
            PaymentViewModel.RemovePayments();
        }

        /// <summary>
        /// The parent is stored before the early return, so a new document with nothing to load
        /// still gets its parent set.
        /// </summary>
        public async Task FillPayment(IPaymentBasedViewModel parentViewModel, bool setIsView, IList<long> ids = null)
        {
            ParentViewModel = parentViewModel;

            // An explicit ids list always wins. Otherwise the parent's Id is used when the parent
            // is an IIdModel with a non-null Id, and an empty list is used if not. Example: ids
            // null and parent Id 42 gives [42].
            var invoiceIds = ids ?? (parentViewModel is OMS.Shared.Common.Models.IIdModel { Id: { } id } ? new List<long> { id } : new List<long>());
            // Nothing is stored yet for a new document, so there are no payments to load.
            if (invoiceIds.Count == 0)
            {
                return;
            }

            // Loads the stored payments for all ids in one call and hands them to the payment view
            // model; setIsView is passed on unchanged.
            var payment = await _paymentService.LoadPayments(invoiceIds, false);
            PaymentViewModel.SetModel(payment, setIsView);
        }

        public void SetOwnerId(long? id)
        {
            _ownerId = id;
        }

        /// <summary>
        /// Empty by default, so ApplyOverpaymentToInvoicesCommand does nothing unless a derived
        /// class overrides this.
        /// </summary>
        protected virtual void ApplyOverpaymentToInvoices()
        {
        }

        /// <summary>
        /// The payment view model is initialized before the base initialization runs, and the base
        /// result is returned.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await PaymentViewModel.Initialize();
            return await base.InitializeInternal();
        }

        /// <summary>
        /// Base teardown runs first, then the payment view model is destroyed and the parent
        /// reference is dropped.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            _paymentViewModel?.Destroy();
            _parentViewModel = null;
        }

        #region ShowCreditCardPayment

        /// <summary>
        /// Command wrapper around ShowCreditCardPayment that maps a null result to false.
        /// </summary>
        public async Task<bool> ShowCreditCardPaymentEx(bool isPos)
        {
            return (await ShowCreditCardPayment(isPos)) ?? false;
        }

        /// <summary>
        /// Returns true when the POS dialog returns true and null when it returns null. Every other
        /// case returns false, including every non-POS call, which only shows the card part in the
        /// panel.
        /// </summary>
        public async Task<bool?> ShowCreditCardPayment(bool isPos)
        {
            await BeforePaymentPartShow();

            var settings = await _companySettingsProvider.Get();
            // The receipt-email default comes from company settings each time the part opens.
            PaymentViewModel.SendEmail = settings.SendEmailWithPaymentReceiptAutomatically;

            // For customers, this loads the logged cash register and the default credit card chart
            // of account, and clears any previously chosen deposit vendor.
            if (UserType == UserType.Customer)
            {
                PaymentViewModel.LoggedCashRegister = await _cashRegisterService.LoadLoggedUserCashRegister();
                PaymentViewModel.SelectedCustomerDepositCreditCardChartOfAccount = await _paymentService.GetDefaultPaymentChartOfAccount(PaymentType.CreditCard);
                PaymentViewModel.SelectedCustomerDepositCreditCardVendor = null;
            }

            // The fee percent is set only for customers while the fee setting is on; otherwise the
            // earlier value stays.
            if (settings.UseCreditCardFee && UserType == UserType.Customer)
            {
                PaymentViewModel.CreditCardChargePercent = settings.CreditCardFeePercent;
            }

            if (!isPos)
            {
                ShowPaymentPanel = true;
                ShowCheks = false;
                ShowCash = false;
                ShowCreditCard = true;
            }

            // Prefill order: a positive missing amount wins, then OverrideDueAmount, then the due.
            // The due uses DepositDue when it is above zero and PaymentDue otherwise. Example:
            // DepositDue 0 and PaymentDue 80 give 80; DepositDue 30 gives 30.
            if (PaymentViewModel.PaymentsMissings > 0)
            {
                PaymentViewModel.CreditCardAmount = PaymentViewModel.PaymentsMissings;
            }
            else if (OverrideDueAmount != null)
            {
                PaymentViewModel.CreditCardAmount = OverrideDueAmount;
            }
            else
            {
                var dueAmount = (PaymentViewModel.DepositDue <= 0 ? null : PaymentViewModel.DepositDue) ?? PaymentViewModel.PaymentDue;

                // For course lists paid with a write-off, the write-off is subtracted and a
                // negative result is clamped to 0. Example: due 50 and WriteOffAmount 70 give -20,
                // so the amount becomes 0.
                if (PaymentViewModel.PaymentType == BusinessObjectType.CourseList && PaymentViewModel.WriteOffPayment)
                {
                    dueAmount = dueAmount - PaymentViewModel.WriteOffAmount;
                }

                PaymentViewModel.CreditCardAmount = dueAmount < 0 ? 0 : dueAmount;
            }

            // In POS mode the prefill above is replaced again. PaymentDue is used when due and
            // invoice are both negative (with amount validation off while the dialog is open) or
            // both positive; in mixed cases the field is left empty.
            if (isPos)
            {
                PaymentViewModel.PosMaxCreditCardPayment = settings.PosMaxCreditCardPayment;

                if (PaymentViewModel.PaymentDue < 0 && PaymentViewModel.InvoiceAmount < 0)
                {
                    PaymentViewModel.DisableAmountValidation = true;
                    PaymentViewModel.CreditCardAmount = PaymentViewModel.PaymentDue;
                }
                else if (PaymentViewModel.PaymentDue > 0 && PaymentViewModel.InvoiceAmount > 0)
                {
                    PaymentViewModel.CreditCardAmount = PaymentViewModel.PaymentDue;
                }
                else
                {
                    PaymentViewModel.CreditCardAmount = null;
                }

                var dlg = new DialogControl<object>(typeof(PosCreditCardPaymentDialog));
                var result = await dlg.ShowDialog(PaymentViewModel, Dictionary.t_CreditCard);
                // Validation is turned back on after the dialog closes, whatever its result.
                PaymentViewModel.DisableAmountValidation = false;

                // Only a boxed true passes Equals(true); any other non-null result falls through
                // to false.
                if (result != null && result.Equals(true))
                {
                    return true;
                }

                if (result == null)
                {
                    return null;
                }
            }

            return false;
        }

        #endregion

        #region ShowCheckPayment

        public async Task<bool> ShowCheckPaymentEx(bool isPos)
        {
            return (await ShowCheckPayment(isPos)) ?? false;
        }

        /// <summary>
        /// Unlike the card path, this shows the check part in the panel even in POS mode. In POS it
        /// also keeps the prefilled amount unless due and invoice are both negative. Returns true,
        /// null or false exactly like ShowCreditCardPayment.
        /// </summary>
        public async Task<bool?> ShowCheckPayment(bool isPos)
        {
            await BeforePaymentPartShow();

            var settings = await _companySettingsProvider.Get();
            PaymentViewModel.SendEmail = settings.SendEmailWithPaymentReceiptAutomatically;

            if (UserType == UserType.Customer)
            {
                PaymentViewModel.LoggedCashRegister = await _cashRegisterService.LoadLoggedUserCashRegister();
                PaymentViewModel.SelectedCustomerDepositCheckBankChartOfAccount = await _paymentService.GetDefaultPaymentChartOfAccount(PaymentType.Check);
                PaymentViewModel.SelectedCustomerDepositCheckVendor = null;
            }

            ShowPaymentPanel = true;
            ShowCash = false;
            ShowCreditCard = false;
            ShowCheks = true;

            if (PaymentViewModel.PaymentsMissings > 0)
            {
                PaymentViewModel.CheckAmount = PaymentViewModel.PaymentsMissings;
            }
            else
                if (OverrideDueAmount != null)
            {
                PaymentViewModel.CheckAmount = OverrideDueAmount;
            }
            else
            {
                var dueAmount = (PaymentViewModel.DepositDue <= 0 ? null : PaymentViewModel.DepositDue) ?? PaymentViewModel.PaymentDue;

                if (PaymentViewModel.PaymentType == BusinessObjectType.CourseList && PaymentViewModel.WriteOffPayment)
                {
                    dueAmount = dueAmount - PaymentViewModel.WriteOffAmount;
                }

                PaymentViewModel.CheckAmount = dueAmount < 0 ? 0 : dueAmount;
            }

            if (isPos)
            {
                PaymentViewModel.PosMaxCheckPayment = settings.PosMaxCheckPayment;

                if (PaymentViewModel.PaymentDue < 0 && PaymentViewModel.InvoiceAmount < 0)
                {
                    PaymentViewModel.DisableAmountValidation = true;
                    PaymentViewModel.CheckAmount = PaymentViewModel.PaymentDue;
                }

                // In POS, check overpayment is allowed only for users holding the
                // PosAllowOverpaymentCheck role; this replaces the value BeforePaymentPartShow
                // set.
                PaymentViewModel.DisallowCheckOverpayment = !_securityManager.CurrentUser.Roles.Contains(UserRoles.PosAllowOverpaymentCheck);

                var dlg = new DialogControl<object>(typeof(PosCheckPaymentDialog));
                var result = await dlg.ShowDialog(PaymentViewModel, Dictionary.t_Check);
                PaymentViewModel.DisableAmountValidation = false;

                if (result != null && result.Equals(true))
                {
                    return true;
                }

                if (result == null)
                {
                    return null;
                }
            }

            return false;
        }

        #endregion

        #region ShowGiftCardPayment

        /// <summary>
        /// When offline, it shows an error and returns false before touching the gift card fields.
        /// Otherwise it returns true whatever the dialog returns.
        /// </summary>
        public async Task<bool> ShowGiftCardPayment(long? orderWarehouseId)
        {
            await BeforePaymentPartShow();

            if (_offlineManager.IsOffline)
            {
                _sendNotificationManager.Error(Dictionary.m_OfflineAccessDenied);
                return false;
            }

            var settings = await _companySettingsProvider.Get();
            // This overwrites the card overpayment flag from BeforePaymentPartShow using only the
            // company setting, dropping the anonymous and negative-amount checks.
            PaymentViewModel.DisallowCreditCardOverpayment = !settings.AllowCreditCardOverpayment;
            if (orderWarehouseId != null)
            {
                PaymentViewModel.Warehouse = await _warehouseService.Get(orderWarehouseId.Value);
            }

            // Earlier gift card input is cleared and the scan field is focused, so each opening
            // starts empty.
            PaymentViewModel.GiftCardNumber = null;
            PaymentViewModel.GiftCardId = null;
            PaymentViewModel.GiftCardAmount = null;
            PaymentViewModel.ScanCardFocused = true;
            PaymentViewModel.SendEmail = false;
            PaymentViewModel.PosMaxGiftCardPayment = settings.PosMaxGiftCardPayment;

            var dlg = new DialogControl<object>(typeof(PosGiftCardPaymentDialog));
            await dlg.ShowDialog(PaymentViewModel, Dictionary.t_GiftCard);
            // Cleared after the dialog closes even though this method does not set it.
            PaymentViewModel.DisableAmountValidation = false;

            return true;
        }

        #endregion

        #region Voucher

        /// <summary>
        /// Same flow as ShowGiftCardPayment but for vouchers, and it also clears the voucher
        /// expiration date; it returns true whenever it is online.
        /// </summary>
        public async Task<bool> ShowVoucherPayment(long? orderWarehouseId)
        {
            await BeforePaymentPartShow();

            if (_offlineManager.IsOffline)
            {
                _sendNotificationManager.Error(Dictionary.m_OfflineAccessDenied);
                return false;
            }

            var settings = await _companySettingsProvider.Get();
            PaymentViewModel.DisallowCreditCardOverpayment = !settings.AllowCreditCardOverpayment;
            if (orderWarehouseId != null)
            {
                PaymentViewModel.Warehouse = await _warehouseService.Get(orderWarehouseId.Value);
            }

            PaymentViewModel.VoucherNumber = null;
            PaymentViewModel.VoucherId = null;
            PaymentViewModel.VoucherAmount = null;
            PaymentViewModel.ScanCardFocused = true;
            PaymentViewModel.SendEmail = false;
            PaymentViewModel.VoucherExpirationDate = null;
            PaymentViewModel.PosMaxVoucherPayment = settings.PosMaxVoucherPayment;

            var dlg = new DialogControl<object>(typeof(PosVoucherPaymentDialog));
            await dlg.ShowDialog(PaymentViewModel, Dictionary.t_Voucher);
            PaymentViewModel.DisableAmountValidation = false;

            return true;
        }

        #endregion

        #region ShowCashPayment

        /// <summary>
        /// Returns true only when the POS dialog returns true; a null result gives false here,
        /// unlike the card and check paths.
        /// </summary>
        public async Task<bool> ShowCashPayment(bool isPos)
        {
            await BeforePaymentPartShow();

            var settings = await _companySettingsProvider.Get();
            PaymentViewModel.SendEmail = settings.SendEmailWithPaymentReceiptAutomatically;

            if (UserType == UserType.Customer)
            {
                PaymentViewModel.LoggedCashRegister = await _cashRegisterService.LoadLoggedUserCashRegister();
                PaymentViewModel.SelectedCustomerDepositCashBankChartOfAccount = await _paymentService.GetDefaultPaymentChartOfAccount(PaymentType.Cash);
                PaymentViewModel.SelectedCustomerDepositCashVendor = null;
            }

            if (!isPos)
            {
                ShowPaymentPanel = true;
                ShowCreditCard = false;
                ShowCheks = false;
                ShowCash = true;

                // The non-POS prefill follows the same order as the card part: missing amount,
                // then OverrideDueAmount, then the clamped due with the course-list write-off.
                if (PaymentViewModel.PaymentsMissings > 0)
                {
                    PaymentViewModel.CashAmount = PaymentViewModel.PaymentsMissings;
                }
                else if (OverrideDueAmount != null)
                {
                    PaymentViewModel.CashAmount = OverrideDueAmount;
                }
                else
                {
                    var dueAmount = (PaymentViewModel.DepositDue <= 0 ? null : PaymentViewModel.DepositDue) ?? PaymentViewModel.PaymentDue;

                    if (PaymentViewModel.PaymentType == BusinessObjectType.CourseList && PaymentViewModel.WriteOffPayment)
                    {
                        dueAmount = dueAmount - PaymentViewModel.WriteOffAmount;
                    }

                    PaymentViewModel.CashAmount = dueAmount < 0 ? 0 : dueAmount;
                }
            }
            if (isPos)
            {
                PaymentViewModel.PosMaxCashPayment = settings.PosMaxCashPayment;

                if (PaymentViewModel.PaymentDue < 0 && PaymentViewModel.InvoiceAmount < 0)
                {
                    PaymentViewModel.DisableAmountValidation = true;
                    PaymentViewModel.CashAmount = PaymentViewModel.PaymentDue;
                }
                else
                {
                    // In POS the cash field starts empty unless due and invoice are both negative,
                    // and only the non-POS branch uses a prefill.
                    PaymentViewModel.CashAmount = null;
                }

                var dlg = new DialogControl<object>(typeof(PosCashPaymentDialog));
                var result = await dlg.ShowDialog(PaymentViewModel, Dictionary.t_Cash);
                PaymentViewModel.DisableAmountValidation = false;

                if (result != null && result.Equals(true))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region ShowOnAccountPayment

        /// <summary>
        /// Always opens the POS on-account dialog: there is no isPos flag and OverrideDueAmount is
        /// not used. Returns true only on a true dialog result.
        /// </summary>
        public async Task<bool> ShowOnAccountPayment()
        {
            await BeforePaymentPartShow();

            if (PaymentViewModel.PaymentsMissings > 0)
            {
                PaymentViewModel.AccountAmount = PaymentViewModel.PaymentsMissings;
            }
            else
            {
                // Without a missing amount, the prefill is PaymentDue clamped at 0. Example:
                // PaymentDue -15 gives 0, unless the invoice is also negative, in which case the
                // next step sets -15.
                PaymentViewModel.AccountAmount = PaymentViewModel.PaymentDue < 0 ? 0 : PaymentViewModel.PaymentDue;
            }

            if (PaymentViewModel.PaymentDue < 0 && PaymentViewModel.InvoiceAmount < 0)
            {
                PaymentViewModel.DisableAmountValidation = true;
                PaymentViewModel.AccountAmount = PaymentViewModel.PaymentDue;
            }

            var dlg = new DialogControl<object>(typeof(PosOnAccountPaymentDialog));
            var result = await dlg.ShowDialog(PaymentViewModel, Dictionary.t_OnAccount);
            PaymentViewModel.DisableAmountValidation = false;

            if (result != null && result.Equals(true))
            {
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Does not call BeforePaymentPartShow, so OwnerBalance and most overpayment flags keep
        /// their earlier values; only card overpayment is set here, from the setting. Returns true
        /// only when the POS dialog returns true.
        /// </summary>
        public async Task<bool> ShowCreditPayment(bool isPos)
        {
            var settings = await _companySettingsProvider.Get();
            PaymentViewModel.DisallowCreditCardOverpayment = !settings.AllowCreditCardOverpayment;
            PaymentViewModel.SendEmail = false;

            if (!isPos)
            {
                ShowPaymentPanel = true;
                ShowCreditCard = false;
                ShowCheks = false;
                ShowCash = false;
                ShowCredit = true;
            }
            else
            {
                // In POS, saved amounts are restored first. Auto-apply then targets the missing
                // credits, else OverrideDueAmount, else the due used by the other parts.
                PaymentViewModel.CreditPaymentsViewModel.ApplySavedAmounts();

                if (PaymentViewModel.CreditsMissing > 0)
                {
                    PaymentViewModel.CreditPaymentsViewModel.TryAutoApply(PaymentViewModel.CreditsMissing);
                }
                else if (OverrideDueAmount != null)
                {
                    PaymentViewModel.CreditPaymentsViewModel.TryAutoApply(OverrideDueAmount.Value);
                }
                else
                {
                    var dueAmount = (PaymentViewModel.DepositDue <= 0 ? null : PaymentViewModel.DepositDue) ?? PaymentViewModel.PaymentDue;
                    PaymentViewModel.CreditPaymentsViewModel.TryAutoApply(dueAmount);
                }

                PaymentViewModel.CreditPaymentsViewModel.RaiseCanExecuteChanged();
            }

            // Bulk parents supply the unapplied amount themselves. Otherwise it is
            // OverrideDueAmount, or the due plus FullCreditTotal. Example: DepositDue 0,
            // PaymentDue 100 and FullCreditTotal 40 give 140.
            if (ParentViewModel is IBulkPaymentBasedViewModel bulkPaymentBasedViewModel)
            {
                UnAppliedCreditAmount = bulkPaymentBasedViewModel.GetUnAppliedCreditAmount();
            }
            else
            {
                if (OverrideDueAmount != null)
                {
                    UnAppliedCreditAmount = OverrideDueAmount.Value;
                    PaymentViewModel.CreditPaymentsViewModel.TryAutoApply(UnAppliedCreditAmount.Value);
                }
                else
                {
                    var due = PaymentViewModel.DepositDue > 0 ? PaymentViewModel.DepositDue : PaymentViewModel.PaymentDue;

                    UnAppliedCreditAmount = due + PaymentViewModel.FullCreditTotal;
                }
            }

            // Auto-apply runs here in both modes, with the missing credits when positive and
            // otherwise with DepositDue when above zero or PaymentDue.
            if (PaymentViewModel.CreditsMissing > 0)
            {
                PaymentViewModel.CreditPaymentsViewModel.TryAutoApply(PaymentViewModel.CreditsMissing);
            }
            else
            {
                var due = PaymentViewModel.DepositDue > 0 ? PaymentViewModel.DepositDue.Value : PaymentViewModel.PaymentDue;
                PaymentViewModel.CreditPaymentsViewModel.TryAutoApply(due);
            }

            if (isPos)
            {
                var dlg = new DialogControl<object>(typeof(PosCreditPaymentDialog));
                var result = (await dlg.ShowDialog(PaymentViewModel, Dictionary.t_Credit));

                if (result?.Equals(true) ?? false)
                {
                    return true;
                }
                else
                {
                    // When the POS dialog is not confirmed, the saved amounts are restored.
                    PaymentViewModel.CreditPaymentsViewModel.ApplySavedAmounts();
                }
            }

            // Write-offs on the parent's items are recalculated on every path that does not return
            // true, including every non-POS call.
            ParentViewModel.RecalculateWriteOffForItems();

            return false;
        }

        #region OwnerBalance

        /// <summary>
        /// Each call raises the event with new args. OwnerBalance takes the reported balance only
        /// when it is positive. Example: a reported 0 or -5 gives null, and 12 gives 12.
        /// </summary>
        private async Task BeforePaymentPartShow()
        {
            var eventArgs = new BeforePaymentPartShowEventArgs();
            OnBeforePaymentPartShow?.Raise(this, eventArgs);
            OwnerBalance = eventArgs.OwnerBalance > 0 ? eventArgs.OwnerBalance : null;

            var settings = await _companySettingsProvider.Get();
            // The part's sign follows AmountDue: a negative amount due marks the part as negative.
            PaymentViewModel.PaymentPartShouldBeNegative = PaymentViewModel.AmountDue < 0;

            // For the POS pay-on-account dialog and customer payment panel parents, the
            // overpayment flags keep whatever values they had.
            if (ParentViewModel is PointOfSalePayOnAccountDialogViewModel || ParentViewModel is CustomerPaymentPanel)
            {
                return;
            }

            // Card overpayment is blocked when the setting disallows it, the customer is
            // anonymous, or the amount is negative. Cash, check and account follow only
            // NegativeAmount; gift card and voucher follow only anonymity.
            PaymentViewModel.DisallowCreditCardOverpayment = !settings.AllowCreditCardOverpayment || eventArgs.IsAnonymousCustomer || eventArgs.NegativeAmount;

            PaymentViewModel.DisallowCashOverpayment = eventArgs.NegativeAmount;
            PaymentViewModel.DisallowCheckOverpayment = eventArgs.NegativeAmount;
            PaymentViewModel.DisallowAccountOverpayment = eventArgs.NegativeAmount;
            PaymentViewModel.DisallowGiftCardOverpayment = eventArgs.IsAnonymousCustomer;
            PaymentViewModel.DisallowVoucherOverpayment = eventArgs.IsAnonymousCustomer;
        }

        /// <summary>
        /// Adds OwnerBalance to the one part shown, checking cash, then check, then card; when none
        /// is shown nothing changes, and a null OwnerBalance makes that amount null.
        /// </summary>
        private void AddOwnerBalance()
        {
            if (ShowCash) PaymentViewModel.CashAmount = PaymentViewModel.CashAmount + OwnerBalance;
            else if (ShowCheks) PaymentViewModel.CheckAmount = PaymentViewModel.CheckAmount + OwnerBalance;
            else if (ShowCreditCard) PaymentViewModel.CreditCardAmount = PaymentViewModel.CreditCardAmount + OwnerBalance;
        }

        #endregion

        #region overpayment

        private decimal? _overPaymentDialogValue;
        private readonly CashRegisterService _cashRegisterService;
        private readonly PaymentService _paymentService;
        private bool _isPos;
        private bool _isWalkIn;

        /// <summary>
        /// Derived classes show the overpayment dialog; by default change may be given and paying
        /// invoices is off.
        /// </summary>
        public abstract Task<bool> ShowOverpaymentDialogAsync(decimal overpayment = 0, bool canGiveChange = true, bool notProcessed = false, bool canPayInvoices = false);

        protected abstract void ApplyOverpayment();

        protected abstract void OpenPaymentPosDialog();

        protected abstract void CancelOverpayment();

        /// <summary>
        /// Takes the same three flags as ShowOverpaymentDialogAsync, for derived classes to decide
        /// which overpayment actions apply.
        /// </summary>
        protected abstract void CheckOverPaymentActions(bool canGiveChange, bool notProcessed, bool canPayInvoices);

        #endregion
    }
}
