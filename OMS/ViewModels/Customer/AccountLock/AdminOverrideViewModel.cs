/*
 * Runs a dialog in which a user with the right roles signs in to override a customer hold, an
 * order lock, a required shipping payment or an unpaid deposit. InitViewParamsInternal reads the
 * caller's view parameters into fields. InitializeInternal then preselects the signed-in user and
 * the quote override scope, and builds the reason labels. OverrideCommand checks the reason,
 * verifies the credentials through AuthService and checks the returned roles. It then takes either
 * the deposit path (AuthorizeRestrictions) or the hold-only path; each fills the edited
 * HoldedOrderAdminOverrideInfoDto and closes the window with it as the dialog output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.User;
using OMS.Models.Shared;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.User;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using Dictionary = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Customer.AccountLock
{
    /// <summary>
    /// The edited Model is the value handed back to the caller when an override succeeds; leaving
    /// the window any other way returns no model from this class.
    /// </summary>
    public class AdminOverrideViewModel : EditViewModel<HoldedOrderAdminOverrideInfoDto>
    {
        private readonly AuthService _authService;
        private readonly MessageDialog _messageDialog;
        private readonly OMS.Core.Base.Security.SecurityManager _securityManager;
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly HoldOverridePermissionHelper _holdOverridePermissionHelper;

        /// <summary>
        /// When true, the reason is hidden by default and the current user is not prefilled, so
        /// credentials must always be typed.
        /// </summary>
        private bool _forExportAdminVerification;
        private string _email;
        private string _password;
        /// <summary>
        /// Null when no InputParameter is given; CanAuthorizeHold then passes -1 to the helper.
        /// </summary>
        private BusinessObjectType? _orderType;
        /// <summary>
        /// Payment type and total are only filled for Order or Deposit when an InputModel parameter
        /// is present; otherwise they keep their defaults.
        /// </summary>
        private PaymentType _paymentType;
        private decimal _maxAmount;
        private CurrentUserModel _loggedUser;
        private SaleOrderProcessingRestrictionDto _depositRestriction;
        private readonly string _adminOverrideNoPermissionMessage = Resources.Dictionary.m_adminOverrideNoPermission;
        /// <summary>
        /// Defaults to true, so a caller that omits HasHoldRestrictions is treated as having hold
        /// restrictions.
        /// </summary>
        private bool _hasHoldRestrictions = true;
        /// <summary>
        /// Both options start selected, so with a deposit restriction present the hold and the
        /// deposit both apply by default.
        /// </summary>
        private bool _overrideHoldSelected = true;
        private bool _overrideDepositSelected = true;

        /// <summary>
        /// Replaced by a new list on each build rather than changed in place, followed by a
        /// property-changed notification.
        /// </summary>
        public IList<string> OverriddenReasonLabels { get; private set; } = new List<string>();

        public AdminOverrideViewModel(AuthService authService, IValidationManager validationManager,
            ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            MessageDialog messageDialog, OMS.Core.Base.Security.SecurityManager securityManager,
            CommandExecutionManager commandExecutionManager, HoldOverridePermissionHelper holdOverridePermissionHelper) :
            base(validationManager, viewParams, navigationManager,
                messenger)
        {
            _authService = authService;
            _messageDialog = messageDialog;
            _securityManager = securityManager;
            _commandExecutionManager = commandExecutionManager;
            _holdOverridePermissionHelper = holdOverridePermissionHelper;
            // An empty array makes the Capabilities.All check in OverrideAsync pass for any roles.
            Capabilities = [];
        }

        /// <summary>
        /// CanOverride gates the command, and the view's window is passed in so the handler can
        /// close it.
        /// </summary>
        public DelegateCommand OverrideCommand =>
            GetCommand<DelegateCommand, BaseChildControl>(() => OverrideCommand, OverrideAsync, CanOverride);

        /// <summary>
        /// Clearing LoggedUser flips NeedCredentials, which turns Email validation back on and asks
        /// for a typed email.
        /// </summary>
        public DelegateCommand RemoveUserCommand =>
            GetCommand(() => RemoveUserCommand, () => { LoggedUser = null; }, null);

        public BusinessObjectType? OrderType => _orderType;

        public PaymentType PaymentType => _paymentType;

        public decimal MaxAmount => _maxAmount;

        /// <summary>
        /// Every role listed here must be held by the authorizer, or the override is refused.
        /// </summary>
        public UserRoles[] Capabilities { get; set; }

        public IList<CustomerHoldOnReason> CustomerHoldOnReasons { get; set; }

        public CustomerHoldOnInfoModel HoldOnInfoModel { get; set; }

        public bool IsOrderLockOverride { get; set; }
        public string OrderLockLabel { get; set; }
        public string OrderLockReason { get; set; }
        public bool IsShippingPaymentOverride { get; set; }

        public string ShippingPaymentMessage { get; set; }

        public decimal ShippingPaymentDepositDue { get; set; }

        public decimal ShippingPaymentShippingDue { get; set; }

        public bool AccountLockIsActive { get; set; }

        public string AccountLockInheritedFrom { get; set; }

        /// <summary>
        /// The Sales or FinanceAndSales scope is only offered for quotes whose hold is being
        /// overridden.
        /// </summary>
        public bool ShowScopeChoice => OrderType == BusinessObjectType.Quote && HoldApplies;

        public SaleOrderProcessingRestrictionDto DepositRestriction => _depositRestriction;

        public bool HasDepositOption => _depositRestriction != null;
        public bool HasHoldOption => _hasHoldRestrictions;
        public bool ShowHoldOptionChoice => HasDepositOption && HasHoldOption;
        public bool OverrideHoldSelected => _overrideHoldSelected;
        public bool OverrideDepositSelected => _overrideDepositSelected;
        /// <summary>
        /// With no deposit restriction the hold always applies. With one, it applies only if hold
        /// restrictions exist and the hold option is selected; for example, a deposit restriction
        /// with HasHoldRestrictions false leaves only the deposit.
        /// </summary>
        private bool HoldApplies => !HasDepositOption || (HasHoldOption && OverrideHoldSelected);
        private bool DepositApplies => HasDepositOption && OverrideDepositSelected;
        /// <summary>
        /// A reason is mandatory only when a deposit override is part of the request.
        /// </summary>
        public bool IsReasonRequired => DepositApplies;
        public bool ShowOptionalReasonLabel => !HiddenReason && !IsReasonRequired;
        public bool ShowRequiredReasonLabel => !HiddenReason && IsReasonRequired;
        public string Reason => Model.Reason;

        public HoldedOrderAdminOverrideType HoldedOrderAdminOverrideType
        {
            get => Model.Type;
            // Writes straight into Model so the chosen scope travels with the dialog output.
            set => SetProperty(() => HoldedOrderAdminOverrideType, () => Model.Type, Model, value);
        }

        public bool NeedCredentials => LoggedUser == null;

        public bool NotNeedCredentials => LoggedUser != null;

        public CurrentUserModel LoggedUser
        {
            get => _loggedUser;
            set
            {
                // Dependent flags are only re-raised when the user actually changed.
                if (SetProperty(() => LoggedUser, ref _loggedUser, value))
                {
                    RaisePropertyChanged(() => NeedCredentials);
                    RaisePropertyChanged(() => NotNeedCredentials);
                }
            }
        }

        /// <summary>
        /// Email is not validated when a user is already signed in, since that user's email is used
        /// instead.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NotNeedCredentials))]
        public string Email { get => _email; set => SetProperty(() => Email, ref _email, value); }

        /// <summary>
        /// The password is always required, even for a signed-in user, and must be 6 to 32
        /// characters.
        /// </summary>
        [RequiredRule(Order = 0)]
        [StringLengthRule(6, 32, Order = 1)]
        public string Password { get => _password; set => SetProperty(() => Password, ref _password, value); }

        public bool HiddenReason { get; set; }

        public bool HiddenMessage { get; set; }

        /// <summary>
        /// Copies the caller's parameters into fields; optional values are only read when present,
        /// so missing ones keep their defaults.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            _orderType = ViewParams.Get<BusinessObjectType?>("InputParameter");

            if (ViewParams.HasValue<UserRoles[]>("Permissions"))
            {
                Capabilities = ViewParams.Get<UserRoles[]>("Permissions");
            }

            if (ViewParams.HasValue<IList<CustomerHoldOnReason>>("CustomerHoldOnReasons"))
            {
                CustomerHoldOnReasons = ViewParams.Get<IList<CustomerHoldOnReason>>("CustomerHoldOnReasons");
            }

            if (ViewParams.HasValue<CustomerHoldOnInfoModel>("HoldOnInfoModel"))
            {
                HoldOnInfoModel = ViewParams.Get<CustomerHoldOnInfoModel>("HoldOnInfoModel");
            }

            IsOrderLockOverride = ViewParams.Get<bool>("OrderLockIsOverridden");
            if (ViewParams.HasValue<string>("OrderLockLabel"))
            {
                OrderLockLabel = ViewParams.Get<string>("OrderLockLabel");
            }

            if (ViewParams.HasValue<string>("OrderLockReason"))
            {
                OrderLockReason = ViewParams.Get<string>("OrderLockReason");
            }

            // Both checks are needed so a missing flag reads as false rather than being fetched.
            IsShippingPaymentOverride = ViewParams.HasValue<bool>("ShippingPaymentRequired") &&
                                        ViewParams.Get<bool>("ShippingPaymentRequired");
            if (ViewParams.HasValue<string>("ShippingPaymentMessage"))
            {
                ShippingPaymentMessage = ViewParams.Get<string>("ShippingPaymentMessage");
            }

            // A missing amount becomes zero, which BuildOverriddenReasonLabels treats as nothing
            // due.
            ShippingPaymentDepositDue = ViewParams.HasValue<decimal>("ShippingPaymentDepositDue")
                ? ViewParams.Get<decimal>("ShippingPaymentDepositDue")
                : decimal.Zero;
            ShippingPaymentShippingDue = ViewParams.HasValue<decimal>("ShippingPaymentShippingDue")
                ? ViewParams.Get<decimal>("ShippingPaymentShippingDue")
                : decimal.Zero;
            AccountLockIsActive = ViewParams.Get<bool>("AccountLockIsActive");
            if (ViewParams.HasValue<string>("AccountLockInheritedFrom"))
            {
                AccountLockInheritedFrom = ViewParams.Get<string>("AccountLockInheritedFrom");
            }

            if (ViewParams.HasValue<SaleOrderProcessingRestrictionDto>("DepositRestriction"))
            {
                _depositRestriction = ViewParams.Get<SaleOrderProcessingRestrictionDto>("DepositRestriction");
            }

            if (ViewParams.HasValue<bool>("HasHoldRestrictions"))
            {
                _hasHoldRestrictions = ViewParams.Get<bool>("HasHoldRestrictions");
            }

            _forExportAdminVerification = ViewParams.Get<bool>("ForExportAdminVerification");

            // The export flag sets the default, but an Order or Deposit InputModel below can
            // overwrite HiddenReason.
            HiddenReason = _forExportAdminVerification;
            if (OrderType == BusinessObjectType.Order || OrderType == BusinessObjectType.Deposit)
            {
                if (ViewParams.HasValue<AdminOverridePaymentModel>("InputModel"))
                {
                    AdminOverridePaymentModel inputModel = ViewParams.Get<AdminOverridePaymentModel>("InputModel");

                    _paymentType = inputModel.Type;
                    _maxAmount = inputModel.Total;
                    HiddenReason = inputModel.HiddenReason;
                    HiddenMessage = inputModel.HiddenMessage;
                }
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // ConfigureAwait(true) resumes on the captured context, since the following steps
            // raise property and command notifications for the view.
            var result = await base.InitializeInternal().ConfigureAwait(true);

            // Only a current user of type User is prefilled, and never during export verification.
            if (_securityManager.CurrentUser is { UserType: UserType.User } && !_forExportAdminVerification)
            {
                LoggedUser = _securityManager.CurrentUser;
            }

            // Mixed orders are always authorized with the Quote scope.
            if (OrderType == BusinessObjectType.MixedOrderDto) HoldedOrderAdminOverrideType = HoldedOrderAdminOverrideType.Quote;
            // For quotes, OverrideHoldOrder wins over OverrideHoldQuote, giving FinanceAndSales
            // before Sales; with neither role, the model's type is left as it is.
            if (OrderType == BusinessObjectType.Quote && LoggedUser != null)
            {
                if (LoggedUser.Roles.Contains(UserRoles.OverrideHoldOrder))
                    HoldedOrderAdminOverrideType = HoldedOrderAdminOverrideType.FinanceAndSales;
                else if (LoggedUser.Roles.Contains(UserRoles.OverrideHoldQuote))
                    HoldedOrderAdminOverrideType = HoldedOrderAdminOverrideType.Sales;
            }

            BuildOverriddenReasonLabels();

            // LoggedUser and the override type may have changed above, so command availability is
            // re-evaluated.
            RaiseCanExecuteChanged();

            return result;
        }

        /// <summary>
        /// Builds, in a fixed order, the human-readable list of restrictions being overridden:
        /// account lock, past due, credit limit, order lock, shipping payment, then unpaid deposit.
        /// </summary>
        private void BuildOverriddenReasonLabels()
        {
            var reasonLabels = new List<string>();
            // A missing reason list is treated as empty so the Contains checks below are safe.
            var customerHoldReasons = CustomerHoldOnReasons ?? new List<CustomerHoldOnReason>();

            // The account lock label is added when either the flag or the reason says so, and
            // names the source when it is inherited.
            if (AccountLockIsActive || customerHoldReasons.Contains(CustomerHoldOnReason.AccountLock))
            {
                reasonLabels.Add(!string.IsNullOrWhiteSpace(AccountLockInheritedFrom)
                    ? string.Format(Resources.Dictionary.l_prefixInheritedFromFormat,
                        Resources.Dictionary.l_accountLock,
                        AccountLockInheritedFrom)
                    : Resources.Dictionary.l_accountLock);
            }

            if (customerHoldReasons.Contains(CustomerHoldOnReason.HoldByInvoiceDue))
            {
                reasonLabels.Add(Resources.Dictionary.l_pastDue);
            }

            if (customerHoldReasons.Contains(CustomerHoldOnReason.CreditLimitReached))
            {
                reasonLabels.Add(Resources.Dictionary.l_creditHoldOverCreditLimit);
            }

            // The order lock label appears only when one was supplied; the reason is appended
            // through the format when present.
            if (IsOrderLockOverride && !string.IsNullOrWhiteSpace(OrderLockLabel))
            {
                reasonLabels.Add(!string.IsNullOrWhiteSpace(OrderLockReason)
                    ? string.Format(Resources.Dictionary.l_orderLockReasonFormat, OrderLockLabel, OrderLockReason)
                    : OrderLockLabel);
            }

            if (IsShippingPaymentOverride)
            {
                // Amounts take priority over the message: deposit 50 and shipping 0 gives only the
                // deposit-due line, while both zero falls back to the message or the default text.
                if (ShippingPaymentDepositDue > decimal.Zero || ShippingPaymentShippingDue > decimal.Zero)
                {
                    if (ShippingPaymentDepositDue > decimal.Zero)
                    {
                        reasonLabels.Add(string.Format(Resources.Dictionary.l_depositDueFormat,
                            string.Format(RoundConstants.TotalWithCurrencySymbolStringFormat, ShippingPaymentDepositDue)));
                    }

                    if (ShippingPaymentShippingDue > decimal.Zero)
                    {
                        reasonLabels.Add(string.Format(Resources.Dictionary.l_shippingPaymentDueFormat,
                            string.Format(RoundConstants.TotalWithCurrencySymbolStringFormat,
                                ShippingPaymentShippingDue)));
                    }
                }
                else
                {
                    reasonLabels.Add(string.IsNullOrWhiteSpace(ShippingPaymentMessage)
                        ? Resources.Dictionary.l_requiredPaymentBeforeShipping
                        : ShippingPaymentMessage);
                }

                // The required-permission line is appended whenever a shipping payment override
                // applies, whichever branch ran above.
                reasonLabels.Add(string.Format(Resources.Dictionary.l_requiredPermissionFormat,
                    Resources.Dictionary.l_overrideRequiredPaymentBeforeShippingPermission));
            }

            if (HasDepositOption)
            {
                // Safe to dereference because HasDepositOption guarantees a non-null restriction.
                reasonLabels.Add(string.Format(Resources.Dictionary.l_depositUnpaidFormat,
                    string.Format(RoundConstants.TotalWithCurrencySymbolStringFormat, DepositRestriction.RemainingAmount)));
            }

            OverriddenReasonLabels = reasonLabels;
            RaisePropertyChanged(() => OverriddenReasonLabels);
        }

        /// <summary>
        /// Runs as async void because it is a command handler. The finally block releases the
        /// running flag on every early return, so CanOverride lets the command run again.
        /// </summary>
        private async void OverrideAsync(BaseChildControl window)
        {
            _commandExecutionManager.SetCommandRunning("OverrideCommand");

            try
            {
                // The reason is checked before contacting the server, so a missing reason never
                // costs a login attempt.
                if (IsReasonRequired && string.IsNullOrWhiteSpace(Reason))
                {
                    _messageDialog.Show(Resources.Dictionary.v_depositOverrideReasonRequired, MessageType.Error);
                    return;
                }

                // A signed-in user's own email is used; otherwise the typed Email is used.
                var email = LoggedUser == null ? Email : LoggedUser.Email;

                var result = await _authService.CheckLogin(email, Password);

                // A null result or a result without Id counts as a failed login.
                if (result is not { Id: not null })
                {
                    _messageDialog.Show(Resources.Dictionary.m_LoginFailed, MessageType.Error);
                    return;
                }

                // Null roles become empty so the checks below can call Contains; any non-empty
                // Capabilities then fails.
                result.Roles ??= [];

                // For example, Capabilities [A, B] with roles [A] fails and shows the
                // no-permission message.
                if (!Capabilities.All(result.Roles.Contains))
                {
                    _messageDialog.Show(_adminOverrideNoPermissionMessage, MessageType.Error);
                    return;
                }

                // The deposit path decides the hold part on its own and closes the window itself,
                // so the hold-only checks below are skipped.
                if (HasDepositOption)
                {
                    AuthorizeRestrictions(window, result, email);
                    return;
                }

                // On failure, NoPermissionMessage picks the shipping-specific text when that
                // permission is what is missing.
                if (!CanAuthorizeHold(result.Roles))
                {
                    _messageDialog.Show(NoPermissionMessage(result.Roles), MessageType.Error);
                    return;
                }

                Model.AdminUserId = result.Id;
                SetOverrideCredentials(email);

                var dialogResult = new DialogResult()
                {
                    OutputResult = Model,
                    Result = true
                };

                // The edited Model is returned as the dialog's output with a positive result.
                NavigationManager.CloseWindow(window, new CloseParameter() { Result = dialogResult });
            }
            finally
            {
                _commandExecutionManager.SetCommandFinished("OverrideCommand");
            }
        }

        /// <summary>
        /// Allows partial authorization. For example, if both the hold and the deposit apply and
        /// the authorizer has only OverrideDepositPaymentRequired, a warning lists the credit hold
        /// restriction and the model is saved with OverrideHold false and OverrideDeposit true.
        /// </summary>
        private void AuthorizeRestrictions(BaseChildControl window, CurrentUserDto authorizer, string email)
        {
            var overrideHold = HoldApplies && CanAuthorizeHold(authorizer.Roles);
            var overrideDeposit = DepositApplies && authorizer.Roles.Contains(UserRoles.OverrideDepositPaymentRequired);

            // Nothing this user may authorize means nothing is saved and the window stays open.
            if (!overrideHold && !overrideDeposit)
            {
                _messageDialog.Show(_adminOverrideNoPermissionMessage, MessageType.Error);
                return;
            }

            var missingRestrictions = new List<string>();
            if (HoldApplies && !overrideHold) missingRestrictions.Add(Resources.Dictionary.l_creditHoldRestriction);
            if (DepositApplies && !overrideDeposit) missingRestrictions.Add(Resources.Dictionary.l_depositRequired);
            if (missingRestrictions.Count > 0)
            {
                _messageDialog.Show(string.Format(Resources.Dictionary.m_overridePartialPermission, authorizer.FullName,
                        string.Join(", ", missingRestrictions)),
                    MessageType.Warning);
            }

            Model.AdminUserId = authorizer.Id;
            Model.OverrideHold = overrideHold;
            Model.OverrideDeposit = overrideDeposit;
            // The deposit amount is recorded only when the deposit is actually overridden.
            Model.DepositAmount = overrideDeposit ? DepositRestriction.RemainingAmount : null;
            SetOverrideCredentials(email);

            NavigationManager.CloseWindow(window, new CloseParameter
            {
                Result = new DialogResult
                {
                    OutputResult = Model,
                    Result = true
                }
            });
        }

        /// <summary>
        /// The shipping-specific text is returned only when a shipping payment override applies and
        /// the role OverrideRequiredPaymentBeforeShipping is missing.
        /// </summary>
        private string NoPermissionMessage(IList<UserRoles> roles)
        {
            return !IsShippingPaymentOverride ||
                   roles.Contains(UserRoles.OverrideRequiredPaymentBeforeShipping)
                ? _adminOverrideNoPermissionMessage
                : Resources.Dictionary.m_noPermissionToOverrideShippingPaymentBeforeShipping;
        }

        private bool CanAuthorizeHold(IList<UserRoles> roles)
        {
            // Delegates the hold decision to the helper, using the current scope and the order
            // lock and shipping flags; a null OrderType is passed as -1 because the parameter is
            // not nullable.
            return _holdOverridePermissionHelper.CanAuthorizeHold(
                roles,
                CustomerHoldOnReasons,
                OrderType ?? (BusinessObjectType)(-1),
                HoldedOrderAdminOverrideType,
                IsOrderLockOverride,
                IsShippingPaymentOverride);
        }

        private void SetOverrideCredentials(string email)
        {
            // The authorizer's login and password are copied into the model only for Quote and
            // MixedOrderDto.
            if (OrderType != BusinessObjectType.Quote &&
                OrderType != BusinessObjectType.MixedOrderDto)
                return;

            Model.AdminLogin = email;
            Model.AdminPassword = Password;
        }

        private void RaiseRestrictionChoiceChanged()
        {
            RaisePropertyChanged(() => ShowScopeChoice);
            RaisePropertyChanged(() => IsReasonRequired);
            RaisePropertyChanged(() => ShowOptionalReasonLabel);
            RaisePropertyChanged(() => ShowRequiredReasonLabel);
            this.RaiseCanExecuteChanged();
        }

        private bool CanOverride(BaseChildControl window)
        {
            // Blocks the command while an earlier OverrideCommand run is still marked as running.
            if (!string.IsNullOrEmpty(nameof(OverrideCommand)) && !_commandExecutionManager.CheckCommandCanExecute(nameof(OverrideCommand)))
            {
                return false;
            }

            if (HasUnhandledErrors)
            {
                return false;
            }
            // A quote whose hold applies cannot be submitted until a scope other than None is
            // chosen.
            if (OrderType == BusinessObjectType.Quote && HoldApplies &&
                HoldedOrderAdminOverrideType is HoldedOrderAdminOverrideType.None)
                return false;

            // With a deposit restriction present, at least one of the hold or the deposit must be
            // selected.
            if (HasDepositOption && !HoldApplies && !DepositApplies)
            {
                return false;
            }

            // Finally depends on the validation rules, such as Email and Password, passing.
            return !HasErrors;
        }
    }
}
