/*
 * Runs the administrator-override dialog for held orders, sale orders and payment orders.
 * InitializeInternal reads the order type, required roles, hold reasons and payment inputs from
 * ViewParams. It also pre-fills the signed-in employee and chooses a default override type.
 * OverrideCommand checks the typed or pre-filled credentials through AuthService, then requires
 * every role in Capabilities and, for sale orders and held orders, one role per hold reason. On
 * success it writes the admin id (and, for held orders, the login and password) into Model and
 * closes the window with Model as output. Both delegates of OverrideCommand share the
 * "OverrideCommand" key in CommandExecutionManager: the execute path marks it running on entry and
 * finished on every exit, and the can-execute path refuses while it is running.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.User;
using OMS.Models.Shared;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Customer.CustomerAccountVerification
{
    /// <summary>
    /// Dialog in which an administrator logs in to let a held order or sale order go ahead despite
    /// the customer's hold reasons. On success it closes with the model as output and Result true;
    /// every failure path shows an error and leaves the window open.
    /// </summary>
    public class AdminVerificationViewModel : EditViewModel<HoldedOrderAdminOverrideInfoDto>
    {
        /// <summary>
        /// Checks the entered credentials; the returned Id and Roles feed every permission test in
        /// OverrideCommand.
        /// </summary>
        private readonly AuthService                                   _authService;
        /// <summary>
        /// Shows the login-failed and not-enough-permissions errors; after each one the dialog
        /// stays open so the user can try again.
        /// </summary>
        private readonly MessageDialog                                 _messageDialog;
        /// <summary>
        /// Read once in InitializeInternal to decide whether the current employee is pre-filled as
        /// LoggedUser and which override type is the default.
        /// </summary>
        private readonly SecurityManager                               _securityManager;
        /// <summary>
        /// Shared by the execute and can-execute delegates of OverrideCommand through the
        /// "OverrideCommand" key; while that key is running the button is disabled, which blocks a
        /// second click during the awaited login.
        /// </summary>
        private readonly CommandExecutionManager                       _commandExecutionManager;

        /// <summary>
        /// Backing field for Email; written through SetProperty so the validation rules on Email
        /// run when it changes.
        /// </summary>
        private string                                                 _email;
        /// <summary>
        /// Backing field for Password; for held orders this value is also copied into
        /// Model.AdminPassword on success.
        /// </summary>
        private string                                                 _password;
        /// <summary>
        /// Nullable because "InputParameter" may be absent; a null order type matches none of the
        /// SaleOrder, HoldedOrder or payment branches, so only the login and Capabilities checks
        /// apply.
        /// </summary>
        private BusinessObjectType?                                    _orderType;
        /// <summary>
        /// Filled only from a payment InputModel in InitializeInternal; otherwise it keeps the
        /// enum's default value.
        /// </summary>
        private PaymentType                                            _paymentType;
        /// <summary>
        /// Stays zero unless a payment-type InputModel supplies a total.
        /// </summary>
        private decimal                                                _maxAmount                 = decimal.Zero;
        /// <summary>
        /// Backing field for LoggedUser; the property assigns it directly, so setting it raises no
        /// change notification.
        /// </summary>
        private CurrentUserModel                                       _loggedUser;

        /// <summary>
        /// Capabilities starts empty, so until InitializeInternal reads "Permissions" any
        /// authenticated user passes the capability check.
        /// </summary>
        public AdminVerificationViewModel(AuthService authService, IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
                                          Messenger messenger, MessageDialog messageDialog, SecurityManager securityManager, CommandExecutionManager commandExecutionManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            // Dependencies are only stored here; none of them is used until InitializeInternal or
            // a command runs.
            _authService = authService;
            _messageDialog = messageDialog;
            _securityManager = securityManager;
            _commandExecutionManager = commandExecutionManager;

            // Starting with an empty array rather than null lets Capabilities.All in
            // OverrideCommand run even when the caller never supplies "Permissions".
            Capabilities = Array.Empty<UserRoles>();
        }

        /// <summary>
        /// Awaits the given call and returns its result unchanged. If the call throws, it marks
        /// "OverrideCommand" finished and then rethrows. Without this, a failing CheckLogin would
        /// leave the key running and the button disabled for the rest of the dialog's life.
        /// </summary>
        private async Task<T> FinishOverrideOnFailure<T>(Func<Task<T>> call)
        {
            try
            {
                // The delegate is invoked inside the try, so the catch sees an exception thrown
                // synchronously by the delegate as well as one from its awaited task.
                return await call();
            }
            catch
            {
                // Uses the same key string as SetCommandRunning in OverrideCommand; a different
                // string would not release the running state.
                _commandExecutionManager.SetCommandFinished("OverrideCommand");
                // A bare throw rethrows the original exception with its stack trace, so the caller
                // still sees the failure after the key has been released.
                throw;
            }
        }

        #region Commands

        /// <summary>
        /// Each exit path must call SetCommandFinished with the same key passed to
        /// SetCommandRunning, or CheckCommandCanExecute keeps the button disabled.
        /// </summary>
        public DelegateCommand                                         OverrideCommand => GetCommand<DelegateCommand, BaseChildControl>(() => OverrideCommand, async window =>
                                                                                                                                                                  {
                                                                                                                                                                      // Marked running before the first await, so the
                                                                                                                                                                      // can-execute delegate returns false throughout the
                                                                                                                                                                      // login and permission checks.
                                                                                                                                                                      _commandExecutionManager.SetCommandRunning("OverrideCommand");

                                                                                                                                                                      // When the current employee is pre-filled as
                                                                                                                                                                      // LoggedUser, only the password is asked for and the
                                                                                                                                                                      // email comes from that user.
                                                                                                                                                                      string email = LoggedUser == null ? Email : LoggedUser.Email;

                                                                                                                                                                      // The lambda delays the login call so that
                                                                                                                                                                      // FinishOverrideOnFailure can catch its failure.
                                                                                                                                                                      // When LoggedUser is set, the typed Password is
                                                                                                                                                                      // checked against that user's email rather than
                                                                                                                                                                      // against the Email box.
                                                                                                                                                                      var result = await FinishOverrideOnFailure(() => _authService.CheckLogin(email, Password));

                                                                                                                                                                      // A null result and a result without an Id are both
                                                                                                                                                                      // treated as a failed login.
                                                                                                                                                                      if (result?.Id == null)
                                                                                                                                                                      {
                                                                                                                                                                          // A null result and a result with a missing Id show
                                                                                                                                                                          // the same message.
                                                                                                                                                                          _messageDialog.Show(Resources.Dictionary.m_LoginFailed, MessageType.Error);
                                                                                                                                                                          // Each early return releases the key first, so the
                                                                                                                                                                          // button becomes usable again and the user can retry
                                                                                                                                                                          // with other credentials.
                                                                                                                                                                          _commandExecutionManager.SetCommandFinished("OverrideCommand");

                                                                                                                                                                          return;
                                                                                                                                                                      }

                                                                                                                                                                      // A login with no roles becomes an empty list, so
                                                                                                                                                                      // Contains below fails the check instead of
                                                                                                                                                                      // throwing.
                                                                                                                                                                      result.Roles ??= new List<UserRoles>();

                                                                                                                                                                      // Every role in Capabilities is required; an empty
                                                                                                                                                                      // array passes for any user.
                                                                                                                                                                      if (!Capabilities.All(x => result.Roles.Contains(x)))
                                                                                                                                                                      {
                                                                                                                                                                          // One missing capability is enough to fail here. For
                                                                                                                                                                          // example, Capabilities {A, B} with Roles {A} fails
                                                                                                                                                                          // because B is absent.
                                                                                                                                                                          _messageDialog.Show(Resources.Dictionary.m_NotEnoughPermissions, MessageType.Error);
                                                                                                                                                                          _commandExecutionManager.SetCommandFinished("OverrideCommand");

                                                                                                                                                                          return;
                                                                                                                                                                      }

                                                                                                                                                                      // Without hold reasons, only the login and
                                                                                                                                                                      // capability checks apply.
                                                                                                                                                                      CustomerHoldOnReasons ??= new List<CustomerHoldOnReason>();

                                                                                                                                                                      // Checked after the null-coalescing above, so a
                                                                                                                                                                      // caller-supplied empty list skips both order-type
                                                                                                                                                                      // blocks just like a missing one.
                                                                                                                                                                      if(CustomerHoldOnReasons.Count > 0)
                                                                                                                                                                      {
                                                                                                                                                                          // For sale orders each hold reason has its own role,
                                                                                                                                                                          // and all present reasons must be covered. For
                                                                                                                                                                          // example, CreditLimitCrossed plus PaymentsOverdue
                                                                                                                                                                          // needs both the ...3 and ...4 roles.
                                                                                                                                                                          if (OrderType == BusinessObjectType.SaleOrder)
                                                                                                                                                                          {
                                                                                                                                                                              // CreditLimitReached needs the ...2 sale-order role.
                                                                                                                                                                              // The reasons are tested in a fixed order, and the
                                                                                                                                                                              // first missing role stops the command.
                                                                                                                                                                              if(CustomerHoldOnReasons.Contains(CustomerHoldOnReason.CreditLimitReached) && !result.Roles.Contains(UserRoles.HoldedSaleOrderAdminOverrideCreditLimit2))
                                                                                                                                                                              {
                                                                                                                                                                                  _messageDialog.Show(Resources.Dictionary.m_NotEnoughPermissions, MessageType.Error);
                                                                                                                                                                                  _commandExecutionManager.SetCommandFinished("OverrideCommand");

                                                                                                                                                                                  return;
                                                                                                                                                                              }

                                                                                                                                                                              // CreditLimitCrossed needs the ...3 sale-order role.
                                                                                                                                                                              if (CustomerHoldOnReasons.Contains(CustomerHoldOnReason.CreditLimitCrossed) && !result.Roles.Contains(UserRoles.HoldedSaleOrderAdminOverrideCreditLimit3))
                                                                                                                                                                              {
                                                                                                                                                                                  _messageDialog.Show(Resources.Dictionary.m_NotEnoughPermissions, MessageType.Error);
                                                                                                                                                                                  _commandExecutionManager.SetCommandFinished("OverrideCommand");

                                                                                                                                                                                  return;
                                                                                                                                                                              }

                                                                                                                                                                              // PaymentsOverdue needs the ...4 sale-order role.
                                                                                                                                                                              if (CustomerHoldOnReasons.Contains(CustomerHoldOnReason.PaymentsOverdue) && !result.Roles.Contains(UserRoles.HoldedSaleOrderAdminOverrideCreditLimit4))
                                                                                                                                                                              {
                                                                                                                                                                                  _messageDialog.Show(Resources.Dictionary.m_NotEnoughPermissions, MessageType.Error);
                                                                                                                                                                                  _commandExecutionManager.SetCommandFinished("OverrideCommand");

                                                                                                                                                                                  return;
                                                                                                                                                                              }
                                                                                                                                                                          }

                                                                                                                                                                          // For held orders the role depends on the override
                                                                                                                                                                          // type: Cashier uses the 2/3/4 roles and Payment the
                                                                                                                                                                          // 5/6/7 roles. With any other type these checks
                                                                                                                                                                          // never fail.
                                                                                                                                                                          if (OrderType == BusinessObjectType.HoldedOrder)
                                                                                                                                                                          {
                                                                                                                                                                              // Example: a Cashier-type override with
                                                                                                                                                                              // CreditLimitReached fails unless Roles has
                                                                                                                                                                              // HoldedOrderAdminOverrideCreditLimit2, and a
                                                                                                                                                                              // Payment-type override fails unless Roles has
                                                                                                                                                                              // HoldedOrderAdminOverrideCreditLimit5.
                                                                                                                                                                              if (CustomerHoldOnReasons.Contains(CustomerHoldOnReason.CreditLimitReached))
                                                                                                                                                                              {
                                                                                                                                                                                  // && binds tighter than ||, so each line is its own
                                                                                                                                                                                  // type-and-role test.
                                                                                                                                                                                  if(HoldedOrderAdminOverrideType == HoldedOrderAdminOverrideType.Cashier && !result.Roles.Contains(UserRoles.HoldedOrderAdminOverrideCreditLimit2) ||
                                                                                                                                                                                     HoldedOrderAdminOverrideType == HoldedOrderAdminOverrideType.Payment && !result.Roles.Contains(UserRoles.HoldedOrderAdminOverrideCreditLimit5))
                                                                                                                                                                                  {
                                                                                                                                                                                      _messageDialog.Show(Resources.Dictionary.m_NotEnoughPermissions, MessageType.Error);
                                                                                                                                                                                      _commandExecutionManager.SetCommandFinished("OverrideCommand");

                                                                                                                                                                                      return;
                                                                                                                                                                                  }
                                                                                                                                                                              }

                                                                                                                                                                              // CreditLimitCrossed: Cashier needs the ...3 role
                                                                                                                                                                              // and Payment needs the ...6 role.
                                                                                                                                                                              if (CustomerHoldOnReasons.Contains(CustomerHoldOnReason.CreditLimitCrossed))
                                                                                                                                                                              {
                                                                                                                                                                                  if(HoldedOrderAdminOverrideType == HoldedOrderAdminOverrideType.Cashier && !result.Roles.Contains(UserRoles.HoldedOrderAdminOverrideCreditLimit3) ||
                                                                                                                                                                                     HoldedOrderAdminOverrideType == HoldedOrderAdminOverrideType.Payment && !result.Roles.Contains(UserRoles.HoldedOrderAdminOverrideCreditLimit6))
                                                                                                                                                                                  {
                                                                                                                                                                                      _messageDialog.Show(Resources.Dictionary.m_NotEnoughPermissions, MessageType.Error);
                                                                                                                                                                                      _commandExecutionManager.SetCommandFinished("OverrideCommand");

                                                                                                                                                                                      return;
                                                                                                                                                                                  }
                                                                                                                                                                              }

                                                                                                                                                                              // PaymentsOverdue: Cashier needs the ...4 role and
                                                                                                                                                                              // Payment needs the ...7 role.
                                                                                                                                                                              if (CustomerHoldOnReasons.Contains(CustomerHoldOnReason.PaymentsOverdue))
                                                                                                                                                                              {
                                                                                                                                                                                  if(HoldedOrderAdminOverrideType == HoldedOrderAdminOverrideType.Cashier && !result.Roles.Contains(UserRoles.HoldedOrderAdminOverrideCreditLimit4) ||
                                                                                                                                                                                     HoldedOrderAdminOverrideType == HoldedOrderAdminOverrideType.Payment && !result.Roles.Contains(UserRoles.HoldedOrderAdminOverrideCreditLimit7))
                                                                                                                                                                                  {
                                                                                                                                                                                      _messageDialog.Show(Resources.Dictionary.m_NotEnoughPermissions, MessageType.Error);
                                                                                                                                                                                      _commandExecutionManager.SetCommandFinished("OverrideCommand");

                                                                                                                                                                                      return;
                                                                                                                                                                                  }
                                                                                                                                                                              }
                                                                                                                                                                          }
                                                                                                                                                                      }

                                                                                                                                                                      // The id comes from the login just checked, which
                                                                                                                                                                      // may differ from the current session user.
                                                                                                                                                                      Model.AdminUserId = result.Id;

                                                                                                                                                                      // Only held orders carry the admin credentials in
                                                                                                                                                                      // the output model.
                                                                                                                                                                      if (OrderType == BusinessObjectType.HoldedOrder)
                                                                                                                                                                      {
                                                                                                                                                                          // This is the pre-filled user's email when
                                                                                                                                                                          // LoggedUser is set, and otherwise the typed Email.
                                                                                                                                                                          Model.AdminLogin    = email;
                                                                                                                                                                          // The password exactly as typed in the dialog.
                                                                                                                                                                          Model.AdminPassword = Password;
                                                                                                                                                                      }

                                                                                                                                                                      // Only this success path builds a DialogResult, and
                                                                                                                                                                      // it always sets Result to true.
                                                                                                                                                                      var dialogResult = new DialogResult { OutputResult = Model, Result = true };

                                                                                                                                                                      // The window passed as the command parameter is
                                                                                                                                                                      // closed with the dialog result, so the caller reads
                                                                                                                                                                      // Model from OutputResult.
                                                                                                                                                                      NavigationManager.CloseWindow(window, new CloseParameter { Result = dialogResult });

                                                                                                                                                                      // Ends the running state that was set at the start,
                                                                                                                                                                      // now that the window has been closed.
                                                                                                                                                                      _commandExecutionManager.SetCommandFinished("OverrideCommand");
                                                                                                                                                                  },
                                                                                                                                                                  window =>
                                                                                                                                                                  {
                                                                                                                                                                      // The first test is always true because the argument
                                                                                                                                                                      // is a non-empty literal, so only
                                                                                                                                                                      // CheckCommandCanExecute decides here.
                                                                                                                                                                      if (!string.IsNullOrEmpty("OverrideCommand") && !_commandExecutionManager.CheckCommandCanExecute("OverrideCommand"))
                                                                                                                                                                      {
                                                                                                                                                                          // While the key is marked running, the command stays
                                                                                                                                                                          // disabled.
                                                                                                                                                                          return false;
                                                                                                                                                                      }

                                                                                                                                                                      // Unhandled errors disable the command whatever the
                                                                                                                                                                      // validation state is.
                                                                                                                                                                      if (HasUnhandledErrors)
                                                                                                                                                                      {
                                                                                                                                                                          return false;
                                                                                                                                                                      }

                                                                                                                                                                      // A held order needs an override type chosen before
                                                                                                                                                                      // the command is enabled.
                                                                                                                                                                      if(OrderType == BusinessObjectType.HoldedOrder && HoldedOrderAdminOverrideType == HoldedOrderAdminOverrideType.None)
                                                                                                                                                                      {
                                                                                                                                                                          // For example, a held order where the signed-in
                                                                                                                                                                          // employee has neither override role, and the caller
                                                                                                                                                                          // set no type, stays disabled here.
                                                                                                                                                                          return false;
                                                                                                                                                                      }

                                                                                                                                                                      // The last gate is the validation state from the
                                                                                                                                                                      // attribute rules. For example, a 5-character
                                                                                                                                                                      // password keeps HasErrors true and the command
                                                                                                                                                                      // disabled.
                                                                                                                                                                      return !HasErrors;
                                                                                                                                                                  });

        /// <summary>
        /// Clearing LoggedUser turns the email requirement back on, because NotNeedCredentials
        /// becomes false.
        /// </summary>
        public DelegateCommand                                         RemoveUserCommand => GetCommand<DelegateCommand>(() => RemoveUserCommand, () => { LoggedUser = null; },
                                                                                                                        null);

        #endregion

        /// <summary>
        /// Plain property with no notification; InitializeInternal sets it and then calls
        /// RaiseCanExecuteChanged.
        /// </summary>
        public BusinessObjectType?                                     OrderType                 { get => _orderType; set => _orderType = value; }
        /// <summary>
        /// Exposed for binding; set from the caller's AdminOverridePaymentModel.
        /// </summary>
        public PaymentType                                             PaymentType                { get => _paymentType; set => _paymentType = value; }
        /// <summary>
        /// Exposed for binding; it becomes the payment model's Total when one is supplied.
        /// </summary>
        public decimal                                                 MaxAmount                  { get => _maxAmount; set => _maxAmount = value; }
        /// <summary>
        /// Each entry must appear in the roles of the admin who logs in, or OverrideCommand stops
        /// with not-enough-permissions.
        /// </summary>
        public UserRoles[]                                             Capabilities               { get; set; }
        /// <summary>
        /// OverrideCommand treats null as empty and assigns an empty list back to this property.
        /// </summary>
        public IList<CustomerHoldOnReason>                             CustomerHoldOnReasons      { get; set; }
        /// <summary>
        /// Supplied by the caller through ViewParams, under a key equal to this property's name.
        /// </summary>
        public CustomerHoldOnInfoModel                                 HoldOnInfoModel            { get; set; }
        /// <summary>
        /// Reads Model.Reason at access time; no notification is raised when that value changes.
        /// </summary>
        public string                                                  Reason                     => Model.Reason;
        /// <summary>
        /// Reads and writes Model.Type directly, so the chosen type goes out with the dialog
        /// result.
        /// </summary>
        public HoldedOrderAdminOverrideType                            HoldedOrderAdminOverrideType   { get => Model.Type; set => Model.Type = value; }
        /// <summary>
        /// Disables the Email RequiredRule when a user is already signed in.
        /// </summary>
        public bool                                                    NotNeedCredentials         => LoggedUser != null;
        /// <summary>
        /// When RemoveUserCommand sets this to null, OverrideCommand switches to the typed Email.
        /// </summary>
        public CurrentUserModel                                        LoggedUser                 { get => _loggedUser; set => _loggedUser = value; }

        /// <summary>
        /// Email is required only when no LoggedUser is set.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NotNeedCredentials))]
        public string                                                  Email                      { get => _email; set => SetProperty(() => Email, ref _email, value); }

        /// <summary>
        /// Password is always required, 6 to 32 characters, even when LoggedUser is set.
        /// </summary>
        [RequiredRule(Order = 0)]
        [StringLengthRule(6, 32, Order = 1)]
        public string                                                  Password                   { get => _password; set => SetProperty(() => Password, ref _password, value); }
        /// <summary>
        /// Starts from the ForExportAdminVerification flag, and a payment InputModel can replace
        /// it.
        /// </summary>
        public bool                                                    HiddenReason               { get; set; }
        /// <summary>
        /// Set only from a payment InputModel; otherwise it stays false.
        /// </summary>
        public bool                                                    HiddenMessage              { get; set; }

        /// <summary>
        /// Reads the dialog's inputs from ViewParams and works out the default override type. A key
        /// that is absent leaves the earlier default in place.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            // The base result is kept and returned unchanged at the end; nothing below changes it.
            bool result = await base.InitializeInternal();

            // "InputParameter" carries the order type. Later branches compare it with SaleOrder,
            // HoldedOrder and the payment types.
            OrderType = ViewParams.Get<BusinessObjectType?>("InputParameter");

            // The HasValue guard keeps the empty-array default when the caller passes no
            // "Permissions".
            if(ViewParams.HasValue<UserRoles[]>("Permissions"))
            {
                Capabilities = ViewParams.Get<UserRoles[]>("Permissions");
            }

            if(ViewParams.HasValue<IList<CustomerHoldOnReason>>(nameof(CustomerHoldOnReasons)))
            {
                // The key is the property name "CustomerHoldOnReasons", so callers must pass the
                // reasons under exactly that string.
                CustomerHoldOnReasons = ViewParams.Get<IList<CustomerHoldOnReason>>(nameof(CustomerHoldOnReasons));
            }

            if(ViewParams.HasValue<CustomerHoldOnInfoModel>(nameof(HoldOnInfoModel)))
            {
                // The key is the property name "HoldOnInfoModel".
                HoldOnInfoModel = ViewParams.Get<CustomerHoldOnInfoModel>(nameof(HoldOnInfoModel));
            }

            // Read directly, unlike the keys above, which are each guarded by HasValue.
            bool forExportAdminVerification = ViewParams.Get<bool>("ForExportAdminVerification");
            
            // Export verification hides the reason. A payment InputModel further down can
            // overwrite this.
            HiddenReason = forExportAdminVerification;

            // The current user is read once here; sign-in changes after initialization do not
            // update LoggedUser.
            var currentUser = _securityManager.CurrentUser;

            // Only employees are pre-filled, and never for export verification, which always asks
            // for both email and password.
            if(currentUser is { UserType: UserType.Employee } && forExportAdminVerification == false)
            {
                // Pre-filling makes NotNeedCredentials true, which switches off the Email
                // requirement and makes OverrideCommand use this user's email.
                LoggedUser = currentUser;
            }

            if(OrderType == BusinessObjectType.SaleOrder)
            {
                // Fixing the type to SaleOrder gets the sale-order dialog past the held-order None
                // gate in the can-execute delegate.
                HoldedOrderAdminOverrideType = HoldedOrderAdminOverrideType.SaleOrder;
            }

            // The type is picked from the signed-in user's roles. HoldedOrderAdminOverride takes
            // precedence over Cashier. With neither role the type stays as it was, and the command
            // stays disabled if that is None.
            if(OrderType == BusinessObjectType.HoldedOrder && LoggedUser != null)
            {
                // The type chosen here stays in place even if RemoveUserCommand later clears
                // LoggedUser and a different admin logs in.
                if(LoggedUser.Roles.Contains(UserRoles.HoldedOrderAdminOverride))
                {
                    // With the Payment type, OverrideCommand checks the ...5, ...6 and ...7
                    // held-order roles for the reasons present.
                    HoldedOrderAdminOverrideType = HoldedOrderAdminOverrideType.Payment;
                }
                else if(LoggedUser.Roles.Contains(UserRoles.HoldedOrderAdminOverrideCashier))
                {
                    // With the Cashier type, OverrideCommand checks the ...2, ...3 and ...4
                    // held-order roles.
                    HoldedOrderAdminOverrideType = HoldedOrderAdminOverrideType.Cashier;
                }
            }

            // For payment and return-payment orders, the payment type, total and visibility flags
            // come from the caller's AdminOverridePaymentModel.
            if(OrderType is BusinessObjectType.OrderPayment or BusinessObjectType.OrderReturnPayment)
            {
                // Without "InputModel", the payment type, the zero MaxAmount and the export-based
                // HiddenReason all stay as they were.
                if(ViewParams.HasValue<AdminOverridePaymentModel>("InputModel"))
                {
                    // Reads the payment model once; its four fields below overwrite the view
                    // model's own values.
                    AdminOverridePaymentModel model    = ViewParams.Get<AdminOverridePaymentModel>("InputModel");
                    // The payment model's type becomes PaymentType.
                    PaymentType                    = model.Type;
                    // The model's Total becomes MaxAmount; for example, a total of 250.00 replaces
                    // the zero default.
                    MaxAmount                      = model.Total;
                    // Overwrites the value taken from ForExportAdminVerification earlier in this
                    // method.
                    HiddenReason                   = model.HiddenReason;
                    // This is the only place in the file where HiddenMessage is set.
                    HiddenMessage                  = model.HiddenMessage;
                }
            }

            // Inputs set here do not raise notifications themselves, so command availability is
            // re-evaluated once at the end.
            RaiseCanExecuteChanged();

            // Returns the base initialization result unchanged.
            return result;
        }
    }
}
