/*
 * Runs the modal dialog that lets a user override an active shipping lock on a ship order, by
 * either saving or shipping. The customer id, ship order id and name come from the view
 * parameters, and initialization then loads the lock for that customer and ship order. Both
 * override commands go through ConfirmAsync, which takes the authorizing user from LoggedUser or
 * else signs in with the typed email and password. On success the window closes with a
 * ShippingLockOverrideResult, while Cancel closes it with a null result.
 */
using OMS.Domain.Models.User;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.AccountLock.Enums;
using OMS.ViewModels.Customer.AccountLock.Models;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using System;
using System.Threading.Tasks;

namespace OMS.ViewModels.Customer.AccountLock
{
    /// <summary>
    /// Modal ViewModel for the Override and Save / Override and Ship actions
    /// when an account lock is active. Collects credentials and closes with a
    /// ShippingLockOverrideResult (Result is carried back as object?).
    /// </summary>
    public class ShippingLockOverrideViewModel : EditViewModel<ShippingLockOverrideResult>
    {
        private readonly AuthService _authService;
        private readonly AccountLockService _accountLockService;
        private readonly OMS.Core.Base.Security.SecurityManager _securityManager;
        private readonly MessageDialog _messageDialog;

        /// <summary>
        /// Filled from the view parameters in InitViewParamsInternal and used by InitializeInternal
        /// to look up the lock.
        /// </summary>
        private long _customerId;
        private long _shipOrderId;
        private string? _customerName;
        /// <summary>
        /// Stays null until InitializeInternal has loaded it, and remains null if the service
        /// returns no lock.
        /// </summary>
        private ShipOrderShippingLockDto? _lock;

        /// <summary>
        /// When set, this user authorizes the override and the typed credentials are ignored.
        /// </summary>
        private CurrentUserModel? _loggedUser;
        private string? _email;
        private string? _password;

        public ShippingLockOverrideViewModel(
            IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            AuthService authService,
            AccountLockService accountLockService,
            OMS.Core.Base.Security.SecurityManager securityManager,
            MessageDialog messageDialog)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _authService = authService;
            _accountLockService = accountLockService;
            _securityManager = securityManager;
            _messageDialog = messageDialog;
        }

        /// <summary>
        /// Both override commands share CanOverride, so they are enabled only while validation
        /// reports no errors. They differ only in the decision passed to ConfirmAsync.
        /// </summary>
        public MireDex.Client.Commands.AsyncDelegateCommand<BaseChildControl> OverrideAndSaveCommand
            => GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(
                () => OverrideAndSaveCommand, window => ConfirmAsync(window, ShippingOverrideDecision.Save), CanOverride);

        public MireDex.Client.Commands.AsyncDelegateCommand<BaseChildControl> OverrideAndShipCommand
            => GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(
                () => OverrideAndShipCommand, window => ConfirmAsync(window, ShippingOverrideDecision.Ship), CanOverride);

        /// <summary>
        /// Closes with a null result, so the caller gets no ShippingLockOverrideResult at all
        /// rather than one with Confirmed set to false.
        /// </summary>
        public MireDex.Client.Commands.DelegateCommand CancelCommand
            => GetCommand<MireDex.Client.Commands.DelegateCommand, BaseChildControl>(
                () => CancelCommand, window => Close(window, null));

        /// <summary>
        /// Clearing LoggedUser makes NeedCredentials true and HasAuthorizingUser false, so the
        /// required rules on Email and Password apply again.
        /// </summary>
        public MireDex.Client.Commands.DelegateCommand RemoveUserCommand
            => GetCommand<MireDex.Client.Commands.DelegateCommand>(
                () => RemoveUserCommand, () => LoggedUser = null);

        public string? CustomerName => _customerName;

        public ShipOrderShippingLockDto? Lock => _lock;

        /// <summary>
        /// Prefers the name from the view parameters. If that name is null, empty or whitespace, it
        /// falls back to the lock's origin customer name, and it is null when no lock was loaded
        /// either.
        /// </summary>
        public string? LockedAccountName =>
            !string.IsNullOrWhiteSpace(CustomerName) ? CustomerName : Lock?.OriginCustomerName;

        public CurrentUserModel? LoggedUser { get => _loggedUser; set => SetProperty(() => LoggedUser, ref _loggedUser, value); }

        public bool NeedCredentials => LoggedUser == null;

        public bool HasAuthorizingUser => LoggedUser != null;

        /// <summary>
        /// Required only while no authorizing user is set, because HasAuthorizingUser disables the
        /// rule.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(HasAuthorizingUser))]
        public string? Email { get => _email; set => SetProperty(() => Email, ref _email, value); }

        /// <summary>
        /// Password is only required while no authorizing user is set, and the rule is disabled
        /// through HasAuthorizingUser.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(HasAuthorizingUser))]
        [StringLengthRule(6, 32, Order = 1)]
        public string? Password { get => _password; set => SetProperty(() => Password, ref _password, value); }

        /// <summary>
        /// Reads the edited model's reason, the same value ConfirmAsync copies into the result.
        /// </summary>
        public string? Reason => Model.Reason;

        protected override void InitViewParamsInternal()
        {
            // The customer id comes from the InputParameter key, and the Id key holds the ship
            // order id.
            _customerId = ViewParams.Get<long>("InputParameter");
            _shipOrderId = ViewParams.Get<long>("Id");
            _customerName = ViewParams.Get<string?>("Name");
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The base initialization runs first, and its result is returned unchanged whether or
            // not a lock is found.
            var result = await base.InitializeInternal();

            _lock = await _accountLockService.GetShippingLockForShipOrder(_customerId, _shipOrderId);

            return result;
        }

        private bool CanOverride(BaseChildControl window) => !HasErrors;

        private async Task<bool> ConfirmAsync(BaseChildControl window, ShippingOverrideDecision decision)
        {
            var authorizingUserId = LoggedUser?.Id;
            // An already set LoggedUser skips the sign-in, and its id authorizes the override
            // directly.
            if (authorizingUserId == null)
            {
                var user = await _authService.Login(Email, Password);
                // A failed sign-in returns false and leaves the window open, so the user can
                // correct the credentials and try again.
                if (user == null)
                    return false;

                authorizingUserId = user.User.Id;
            }

            // Confirmed is always true here, because cancelling never builds a result.
            Close(window, new ShippingLockOverrideResult
            {
                Confirmed = true,
                Decision = decision,
                Reason = Model.Reason,
                AuthorizingUserId = authorizingUserId
            });

            return true;
        }

        private void Close(BaseChildControl window, ShippingLockOverrideResult? result)
        {
            NavigationManager.CloseWindow(window, new CloseParameter { Result = result });
        }
    }
}
