/*
 * Edits a single user account in a window: it loads an existing user by id or starts a new one,
 * exposes the model's fields for binding and validation, and saves, deletes or changes the
 * password through UserService before closing the window. InitializeInternal relies on Id having
 * been read from ViewParams by InitViewParamsInternal; a missing Id means a new user. Changing
 * Email starts a server check whose answer is stored in IsEmailUnique, which the ServerUniqueRule
 * on Email reads. Google and Microsoft 365 sign-in write the SMTP mode, username and a JSON token
 * into the model, and the signature image is kept in step through UploadImageViewModel.
 * DestroyInternal removes the subscriptions made during initialization.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Attributes;
using OMS.Core.Base.Security;
using OMS.Core.Managers.Theme;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Security;
using OMS.Models.Shared.Security;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Providers.Smtp;
using OMS.Shared.Common.Providers.Smtp.Authorization.Google;
using OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.User.Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.User
{
    /// <summary>
    /// Most properties read or write straight through to Model, so edits land in the model that
    /// Save sends; ConfirmPassword and the lookup lists are the main state held only here.
    /// </summary>
    public class UserEditViewModel : EditViewModel<UserModel>
    {
        private readonly SecurityManager _securityManager;
        private readonly UserService _userService;
        private readonly WarehouseService _warehouseService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;       
        private readonly IGoogleAuthorizationProvider _googleAuthorizationProvider;
        private readonly IMicrosoft365AuthorizationProvider _microsoft365AuthorizationProvider;
        private readonly ReportsPrintService _reportPrintService;
        private readonly ThemeManager _themeManager;
        private readonly CustomerService _customerService;
        private readonly RoleGroupsService _roleGroupsService;        
        private string _confirmPassword;
        /// <summary>
        /// Read by the ServerUniqueRule on Email; it is set by ValidateEmailUniqueAsync and starts
        /// as true in InitializeInternal.
        /// </summary>
        private bool _isEmailUnique;      
        private ObservableRangeCollection<NameDto> _warehouses;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private UserTabMenu _selectedTabMenu;       
        private bool _printBarcode;
        private bool _isShortEdit;
        private IList<RoleGroupDto> _roleGroups;
        /// <summary>
        /// Holds the roles offered in the UI; the SelectedCompanyRoles setter folds over this list,
        /// so it must be filled before that setter runs.
        /// </summary>
        private IList<UserCompanyRole> _companyRoles;

        /// <summary>
        /// Stores every service for later use; the validation manager, view parameters, navigation
        /// manager and messenger go to the base class, which the validation, close and broadcast
        /// steps below use.
        /// </summary>
        public UserEditViewModel(IValidationManager validationManager, ViewParams viewParams, UserService userService, WarehouseService warehouseService, NavigationExplorer navigationExplorer,
            SecurityManager securityManager, Messenger messenger, NavigationManager navigationManager, IGoogleAuthorizationProvider googleAuthorizationProvider, IMicrosoft365AuthorizationProvider microsoft365AuthorizationProvider,
            MessageDialog messageDialog, ThemeManager themeManager, ReportsPrintService reportPrintService, CustomerService customerService, RoleGroupsService roleGroupsService,
            UploadImageViewModel uploadImageViewModel) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _userService = userService;
            _warehouseService = warehouseService;
            _navigationExplorer = navigationExplorer;
            _securityManager = securityManager;
            _googleAuthorizationProvider = googleAuthorizationProvider;
            _microsoft365AuthorizationProvider = microsoft365AuthorizationProvider;
            _messageDialog = messageDialog;
            _themeManager = themeManager;
            _reportPrintService = reportPrintService;
            _customerService = customerService;
            _roleGroupsService = roleGroupsService;

            UploadImageViewModel = uploadImageViewModel;
        }

        #region Commands

        /// <summary>
        /// The command can run only while IsValidPasswordInfo passes, which means Password and
        /// ConfirmPassword both validate.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> UpdatePasswordCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => UpdatePasswordCommand, UpdatePasswordAsync, IsValidPasswordInfo);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehousesAsync);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByNameAsync);
            }
        }

        public AsyncDelegateCommand<BaseChildControl> DeleteCommand
        {
            get
            {
                // CanDelete gates this command, so it is disabled until the model has a stored Id.
                return GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => DeleteCommand, DeleteAsync, CanDelete);
            }
        }

        public DelegateCommand AddNewWarehouseCommand
        {
            get
            {
                // The command parameter is the search text that the new warehouse dialog starts
                // with.
                return GetCommand<DelegateCommand, string>(() => AddNewWarehouseCommand, AddNewWarehouse);
            }
        }

        public SimpleAsyncDelegateCommand GoogleAuthorizeCommand
        {
            get
            {
                return GetAsyncCommand<DelegateCommand>(() => GoogleAuthorizeCommand, GoogleAuthorizeAsync);
            }
        }

        public DelegateCommand DeleteGoogleAuthorizeCommand
        {
            get
            {
                return GetCommand(() => DeleteGoogleAuthorizeCommand, DeleteGoogleAuthorize);
            }
        }

        public SimpleAsyncDelegateCommand MicrosoftAuthorizeCommand
        {
            get
            {
                return GetAsyncCommand<DelegateCommand>(() => MicrosoftAuthorizeCommand, MicrosoftAuthorizeAsync);
            }
        }

        public DelegateCommand DeleteMicrosoftAuthorizeCommand
        {
            get
            {
                return GetCommand(() => DeleteMicrosoftAuthorizeCommand, DeleteMicrosoftAuthorize);
            }
        }
        #endregion



        #region Properties

        /// <summary>
        /// A new user lays out over 2 rows and an existing one over 3.
        /// </summary>
        public int RowSpanCount
        {
            get
            {
                if (IsNew)
                {
                    return 2;
                }

                return 3;
            }
        }

        public bool IsGuestUserAccount
        {
            get
            {
                // True when the edited user is not the signed-in user; when both ids are null the
                // values are equal and this is false.
                return _securityManager.CurrentUser?.Id != Model?.Id;
            }
        }

        public bool CanDeactiavateAccount
        {
            get
            {
                return _securityManager.CurrentUser?.Id != Model?.Id;
            }
        }

        /// <summary>
        /// Based on the Id taken from the view parameters, not on Model.Id, so a model saved during
        /// this session still counts as new until the view is opened again.
        /// </summary>
        public bool IsNew 
        {
            get { return !Id.HasValue; }
        }
        
        public bool CanUpdatePasswordVisability
        {
            get
            {
                // Only the signed-in user sees the password update option for their own record.
                return _securityManager.CurrentUser?.Id == Model?.Id;
            }
        }

        public bool ShowUpdatePasswordButton
        {
            // Hidden for new users because their password is entered through Password and
            // ConfirmPassword and saved with the rest of the model.
            get { return !IsNew && CanUpdatePasswordVisability; }
        }

        public bool IsEmailUnique
        {
            get { return _isEmailUnique; }
            set { _isEmailUnique = value; }
        }

        [RequiredRule(Order = 0)]
        [StringLengthRule(100, null, Order = 1)]
        public string Name
        {
            get { return Model.Name; }
            set { SetProperty(() => Name, () => Model.Name, Model, value); }
        }

        [RequiredRule(Order = 0)]
        [EmailRule(Order = 1)]
        [ServerUniqueRule(Order = 2, IsUniqueProperty = nameof(IsEmailUnique), ErrorMessage = "Email is not unique.")]
        [StringLengthRule(255, null, Order = 3)]
        public string Email
        {
            get { return Model.Email; }
            // SetProperty runs first so that the fire-and-forget uniqueness check reads the new
            // Email; the check is not awaited, so the setter returns before the server answers.
            set
            {
                SetProperty(() => Email, () => Model.Email, Model, value);
                ValidateEmailUniqueAsync().Forget();
            }
        }

        [RequiredRule(Order = 0)]
        [StringLengthRule(6, 32, Order = 1)]
        public string Password
        {
            get { return Model.Password; }
            set { SetProperty(() => Password, () => Model.Password, Model, value); }
        }

        public string Phone
        {
            get { return Model.Phone; }
        }

        public UserTabMenu SelectedTabMenu
        {
            get { return _selectedTabMenu; }
        }

        [RequiredRule(Order = 0)]
        [CompareRule(OppositeProperty = nameof(Password), Order = 1)]
        public string ConfirmPassword
        {
            get
            { return _confirmPassword; }
            // Kept only in this view model and compared with Password by CompareRule; it is never
            // copied to Model.
            set { SetProperty(() => ConfirmPassword, ref _confirmPassword, value); }
        }

        /// <summary>
        /// The Required rule on Type is switched off while IsShortEdit is true, and
        /// ValidateUserType adds the rule for new users.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsShortEdit))]
        [ActionRule(Order = 1, Action = nameof(ValidateUserType), ErrorMessageCode = "v_allowedUserType")]
        public UserType? Type
        {
            get { return Model.Type; }
            set { SetProperty(() => Type, () => Model.Type, Model, value); }
        }

        public bool IsShortEdit => _isShortEdit;

        /// <summary>
        /// Все доступные роли компании
        /// </summary>
        public IList<UserCompanyRole> CompanyRoles
        {
            get { return _companyRoles; }
            set { _companyRoles = value; }
        }

        /// <summary>
        /// Список выбранных ролей компании, которые отметил пользователь
        /// </summary>
        public IList<UserCompanyRole> SelectedCompanyRoles
        {
            // Rebuilds the list from the flags in a fixed order: SalesRepresentative,
            // PurchasingAgent, then Manager. For the setter, if the flags hold Manager and the new
            // selection is just SalesRepresentative, the fold sets SalesRepresentative and clears
            // PurchasingAgent and Manager, leaving only SalesRepresentative; a null selection
            // clears all three offered roles.
            get
            {
                var companyRoles = new List<UserCompanyRole>();

                if (Model.CompanyRole.HasFlag(UserCompanyRole.SalesRepresentative))
                {
                    companyRoles.Add(UserCompanyRole.SalesRepresentative);
                }

                if (Model.CompanyRole.HasFlag(UserCompanyRole.PurchasingAgent))
                {
                    companyRoles.Add(UserCompanyRole.PurchasingAgent);
                }

                if (Model.CompanyRole.HasFlag(UserCompanyRole.Manager))
                {
                    companyRoles.Add(UserCompanyRole.Manager);
                }

                return companyRoles;
            }
            // The picked offered roles are folded into the flags; other role bits stay as they are.
            set { SetProperty(() => SelectedCompanyRoles, () => Model.CompanyRole, Model, CompanyRoles.Aggregate(Model.CompanyRole, (roles, role) => value?.Contains(role) == true ? roles | role : roles & ~role)); }
        }

        public bool Active
        {
            get { return Model.Active; }
        }

        public bool IsSuperAdmin
        {
            get { return Model.IsSuperAdmin; }
        }

        public NameDto Warehouse
        {
            get { return Model.Warehouse; }
            // Assigned directly and raises change only for Warehouse, so no validation runs on
            // this value.
            set { Model.Warehouse = value; RaisePropertyChanged(() => Warehouse); }
        }

        public CustomerShortDto Customer
        {
            get { return Model.Customer; }
        }

        public bool PrintBarcode
        {
            get { return _printBarcode; }
        }

        public ObservableRangeCollection<NameDto> Warehouses
        {
            get { return _warehouses; }
            set { SetProperty(() => Warehouses, ref _warehouses, value); }
        }

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get { return _customers; }
            set { SetProperty(() => Customers, ref _customers, value); }
        }

        /// <summary>
        /// Все доступные группы ролей
        /// </summary>
        public IList<RoleGroupDto> RoleGroups
        {
            get { return _roleGroups; }
            set { _roleGroups = value; }
        }

        /// <summary>
        /// Список выбранных групп ролей, которые выбрал пользователь
        /// </summary>
        public IList<RoleGroupDto> SelectedRoleGroups
        {
            get { return Model.RoleGroups; }
            set { SetProperty(() => SelectedRoleGroups, () => Model.RoleGroups, Model, value); }
        }

        public int? AutoLogoutInterval
        {
            get { return Model.AutoLogoutInterval; }
        }

        public ThemeColorMode ThemeColorMode
        {
            get { return Model.ThemeColorMode; }
        }

        public bool SupportTwoFactorAuth
        {
            get { return Model.SupportTwoFactorAuth; }
        }

        public TwoFactorSecurityMethod DefaultTwoFactorSecurityMethod
        {
            get { return Model.DefaultTwoFactorSecurityMethod; }
        }

        /// <summary>
        /// Required only when the user overrides the company SMTP settings; NoNeedSmtpSettings
        /// turns the Required rule off otherwise, while the length rule still applies.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NoNeedSmtpSettings))]
        [StringLengthRule(255, null, Order = 1)]
        public string OutboundEmail
        {
            get { return Model.OutboundEmail; }
            set { SetProperty(() => OutboundEmail, () => Model.OutboundEmail, Model, value); }
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NoNeedSmtpSettings))]
        [StringLengthRule(255, null, Order = 1)]
        public string SmtpServer
        {
            get { return Model.SmtpServer; }
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NoNeedSmtpSettings))]
        public int? SmtpPort
        {
            get { return Model.SmtpPort; }
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NoNeedSmtpSettings))]
        [StringLengthRule(255, null, Order = 1)]
        public string SmtpUsername
        {
            get { return Model.SmtpUsername; }
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NoNeedSmtpSettings))]
        [StringLengthRule(255, null, Order = 1)]
        public string ImapServer
        {
            get { return Model.ImapServer; }
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NoNeedSmtpSettings))]
        public int? ImapPort
        {
            get { return Model.ImapPort; }
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NoNeedSmtpSettings))]
        [StringLengthRule(255, null, Order = 1)]
        public string SmtpPassword
        {
            get { return Model.SmtpPassword; }
        }

        public bool SmtpUseSsl
        {
            get { return Model.SmtpUseSsl; }
        }
        public UploadImageViewModel UploadImageViewModel { get; private set; }

        public string SignatureText
        {
            get { return Model.SignatureText; }
        }

        public long? SignatureImageId
        {
            get { return Model.SignatureImageId; }
        }

        public SmtpAuthorizationMode SmtpAuthorizationMode
        {
            get { return Model.SmtpAuthorizationMode; }
        }

        public bool OverrideServerCompanySettings
        {
            get { return Model.OverrideServerCompanySettings; }
        }

        /// <summary>
        /// The SMTP and IMAP Required rules read this flag, so turning
        /// OverrideServerCompanySettings off stops those fields from being required.
        /// </summary>
        public bool NoNeedSmtpSettings
        {
            get { return !OverrideServerCompanySettings; }
        }

        #endregion

        #region Methods

        protected override void InitViewParamsInternal()
        {
            // An absent or null Id leaves the view in new-user mode, which IsNew, CanSave and
            // ValidateUserType all depend on.
            Id = ViewParams.Get<long?>(nameof(Id));
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Set before any check runs so that the unique rule does not fail before the server
            // has answered.
            IsEmailUnique = true;

            // Paired with the Remove call in DestroyInternal, which needs the same handler method
            // to unsubscribe.
            _securityManager.LoggedInfoChanged.Add(LoggedInfoChanged);

            Wait(true);

            if (Id.HasValue)
            {
                var user = await _userService.Get(Id!.Value);
                Model = user;

                // Awaited here, unlike in the Email setter, so the loaded address is known to be
                // unique or not before Validate runs below.
                await ValidateEmailUniqueAsync();
            }
            else
            {
                // A new user's name starts as the search text passed by the caller, and the
                // account starts active.
                Name = ViewParams.Get<string>(ViewParamsDefaultKeys.AddNewSearch);
                Model.Active = true;
            }

            // Skip 0 with Take int.MaxValue asks for every role group in a single request.
            var roleGroups = await _roleGroupsService.Search(new RoleGroupFilter { Skip = 0, Take = int.MaxValue });
            RoleGroups = roleGroups.ToList();

            // These three values are the only roles the SelectedCompanyRoles getter reports and
            // the setter changes.
            CompanyRoles = new List<UserCompanyRole> { UserCompanyRole.SalesRepresentative, UserCompanyRole.PurchasingAgent, UserCompanyRole.Manager };

            // Validation and the property change notices run after Model is replaced, so the
            // bindings and errors reflect the loaded or new user.
            Validate();
            RaisePropertiesChanged();

            // The uploader is pointed at this user's storage slot and current signature image; the
            // ImageIdChanged handler is attached before Initialize so later image changes are
            // written back to Model.SignatureImageId.
            UploadImageViewModel.SourceId = Model.Id;
            UploadImageViewModel.SourceType = StorageSourceType.Users;
            UploadImageViewModel.ImageId = SignatureImageId;
            UploadImageViewModel.ShowDeleteButton = false;
            UploadImageViewModel.ImageIdChanged += ImageIdChanged;
            UploadImageViewModel.ShowDeleteButton = true;
            await UploadImageViewModel.Initialize();

            Wait(false);

            return true;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The object returned by the service, not Model, is what gets broadcast and returned
            // as the window result.
            var result = await _userService.Save(Model);

            // Passing false means the signed-in user's info is also refreshed from Model before
            // the window closes.
            CloseWindowInternal(window, result, false);

            return true;
        }

        protected override void DestroyInternal()
        {
            // The handler is removed before the base teardown, and the uploader is detached,
            // destroyed and cleared so a second call skips that block.
            _securityManager.LoggedInfoChanged.Remove(LoggedInfoChanged);

            base.DestroyInternal();

            if (UploadImageViewModel != null)
            {
                UploadImageViewModel.ImageIdChanged -= ImageIdChanged;
                UploadImageViewModel.Destroy();
                UploadImageViewModel = null;
            }
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // New users go through the base check; existing users only need the general fields, so
            // a blank Password or ConfirmPassword does not block saving.
            if (IsNew)
            {
                return base.CanSave(window);
            }
            else
            {
                return IsValidGeneralInfo();
            }
        }

        private bool IsValidPasswordInfo(BaseChildControl window)
        {
            // Errors the validation manager has not tied to a property make the check fail at
            // once.
            if (HasUnhandledErrors)
            {
                return false;
            }

            var type = GetType();

            // The non-short-circuit & makes both Validate calls run even when the first one fails.
            return ValidationManager.Validate(type.GetProperty(nameof(Password)), this) == ValidationResult.Successful
                & ValidationManager.Validate(type.GetProperty(nameof(ConfirmPassword)), this) == ValidationResult.Successful;
        }

        private bool IsValidGeneralInfo()
        {
            if (HasUnhandledErrors)
            {
                return false;
            }

            var type = GetType();

            // Password and ConfirmPassword are left out of this list, and every Validate call runs
            // because & does not short-circuit.
            return ValidationManager.Validate(type.GetProperty(nameof(Name)), this) == ValidationResult.Successful
                & ValidationManager.Validate(type.GetProperty(nameof(Email)), this) == ValidationResult.Successful
                & ValidationManager.Validate(type.GetProperty(nameof(Type)), this) == ValidationResult.Successful
                & ValidationManager.Validate(type.GetProperty(nameof(OutboundEmail)), this) == ValidationResult.Successful
                & ValidationManager.Validate(type.GetProperty(nameof(SmtpServer)), this) == ValidationResult.Successful
                & ValidationManager.Validate(type.GetProperty(nameof(SmtpPort)), this) == ValidationResult.Successful
                & ValidationManager.Validate(type.GetProperty(nameof(SmtpUsername)), this) == ValidationResult.Successful
                & ValidationManager.Validate(type.GetProperty(nameof(SmtpPassword)), this) == ValidationResult.Successful
                & ValidationManager.Validate(type.GetProperty(nameof(ImapServer)), this) == ValidationResult.Successful
                & ValidationManager.Validate(type.GetProperty(nameof(ImapPort)), this) == ValidationResult.Successful;
        }

        private async Task ValidateEmailUniqueAsync()
        {
            // An empty address counts as unique, which skips the server call; empty input is left
            // to the Required rule.
            if (string.IsNullOrEmpty(Email))
            {
                IsEmailUnique = true;
            }
            else
            {
                // The current Id goes with the address, and for a new user it is null.
                IsEmailUnique = await _userService.EmailUnique(Id, Email);
            }

            // The Email rules run again with the new result, and the command states are refreshed
            // so the save button follows the outcome.
            Validate(() => Email);
            RaiseCanExecuteChanged();
        }

        private void LoggedInfoChanged(object sender, EventArgs e)
        {
        }

        private async Task<bool> DeleteAsync(BaseChildControl window)
        {
            // Nothing changes unless the user answers Yes; the method returns true on every path.
            var result = _messageDialog.Show(OMS.Resources.Dictionary.m_areYouSureYouWantToDeleteUser, MessageType.Question, MessageBoxButton.YesNo);

            if (result == MessageBoxResult.Yes)
            {
                // Model.Id is asserted non-null here, which CanDelete guarantees while the command
                // is enabled.
                if (await _userService.TryDeleteUser(Model.Id!.Value))
                {
                    // On success the deleted model is broadcast and returned as the window result,
                    // and the signed-in info is refreshed from it.
                    CloseWindowInternal(window, Model, false);
                }
                else
                {
                    _messageDialog.Show(OMS.Resources.Dictionary.m_cannotDeleteUser, MessageType.Error);
                }
            }

            return true;
        }

        private bool CanDelete(BaseChildControl window)
        {
            return Model.Id.HasValue;
        }

        private async Task<bool> UpdatePasswordAsync(BaseChildControl window)
        {
            // The dialog shows a single password field, and GetValueFunc hands its value back to
            // the dialog.
            var password = new EditListItemViewModel<string>();
            password.Name = OMS.Resources.Dictionary.m_newPassword;
            password.Type = EditListType.Password;
            password.GetValueFunc = () => password.Value;

            var request = new EditListRequestModel
            {
                Items = new List<EditListItemViewModel>() { password }
            };

            // When the dialog is cancelled the model is left unchanged and the method returns
            // true.
            if (_messageDialog.ShowEditList(request) == true)
            {
                var userModel = Model;
                // The new password is written into the model before the request is made.
                userModel.Password = password.Value;

                try
                {
                    var changePasswordResult = await _userService.UpdatePassword(userModel);
                }
                catch (Exception ex)
                {
                    // The message of any exception from the service is shown as information, and
                    // the window stays open with a false result.
                    _messageDialog.Show(ex.Message, MessageType.Info);
                    return false;
                }

                // Passing true skips the refresh of the signed-in user's info that a normal save
                // performs.
                CloseWindowInternal(window, userModel, true);
            }

            return true;
        }

        private void CloseWindowInternal(BaseChildControl window, UserModel result, bool isUpdatePassword)
        {
            CloseParameter closeParameter = new()
            {
                IsCancel = false,
                Result = result
            };

            // Other views are told about the change before the window closes, carrying the same
            // object that becomes the window result.
            Messenger.Send(EventMessageTypes.UserChanged, result);

            if (!isUpdatePassword)
            {
                // Runs for saves and deletes but not for password updates, and it uses Model
                // rather than result.
                _securityManager.UpdateLoggedInfo(Model);
            }

            NavigationManager.CloseWindow(window, closeParameter);
        }

        private bool ValidateUserType()
        {
            // A new user cannot be given the SuperAdmin or Administrator type; a null type passes
            // this check and existing users pass whatever their type.
            if (IsNew)
            {
                return !(Type == UserType.SuperAdmin || Type == UserType.Administrator);
            }

            return true;
        }

        /// <summary>
        /// A filter with Skip 0 starts a new result list, and a larger Skip appends the next page.
        /// The return value tells whether this page had any items.
        /// </summary>
        private async Task<bool> SearchWarehousesAsync(SearchFilterModel filter)
        {
            var warehouse = await _warehouseService.SearchByName(filter.GetNameFilter());

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<NameDto>(warehouse);
            }
            else
            {
                Warehouses.AddRange(warehouse);
            }

            return warehouse.Any();
        }
        /// <summary>
        /// Uses the same paging as the warehouse search: Skip 0 replaces Customers, any other Skip
        /// appends, and the result is whether the page was non-empty.
        /// </summary>
        private async Task<bool> SearchCustomersByNameAsync(SearchFilterModel filter)
        {
            var customer = await _customerService.SearchCustomersByName(filter);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(customer);
            }
            else
            {
                Customers.AddRange(customer);
            }

            return customer.Any();
        }

        private void AddNewWarehouse(string name)
        {
            // The shared ViewParams are rewritten so the warehouse editor opens in new mode with
            // the typed name filled in.
            ViewParams[ViewParamsDefaultKeys.Id] = null;
            ViewParams[ViewParamsDefaultKeys.AddNewSearch] = name;
            var dialogResult = _navigationExplorer.ShowWarehouseEdit();

            // The new warehouse is selected only when the dialog returns true with a NameDto
            // output; a false or missing result leaves Warehouse unchanged.
            if (dialogResult.Result.HasValue)
            {
                if (dialogResult.Result.Value && dialogResult.HasOutputResult<NameDto>())
                {
                    Warehouse = dialogResult.GetOutputResult<NameDto>();
                }
            }
        }

        private async Task GoogleAuthorizeAsync()
        {
            // Exceptions from Authorize are not caught in this method, and the model is changed
            // only after it returns.
            var result = await _googleAuthorizationProvider.Authorize();
            Model.SmtpAuthorizationMode = SmtpAuthorizationMode.Google;
            Model.SmtpUsername = result.EmailAddress;
            // The whole authorization result is serialized to JSON and stored as the SMTP token,
            // and the username comes from its email address.
            Model.SmtpAuthorizationToken = Newtonsoft.Json.JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// Clearing sets the mode to None and drops the token after a confirmation prompt.
        /// SmtpUsername is kept.
        /// </summary>
        private void DeleteGoogleAuthorize()
        {
            var result = _messageDialog.Show(OMS.Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo);

            if (result == MessageBoxResult.Yes)
            {
                Model.SmtpAuthorizationMode = SmtpAuthorizationMode.None;
                Model.SmtpAuthorizationToken = null;
            }
        }

        private async Task MicrosoftAuthorizeAsync()
        {
            // Any exception during sign-in is caught and ignored, so the earlier SMTP mode,
            // username and token stay in place.
            try
            {
                var result = await _microsoft365AuthorizationProvider.Authorize();
                Model.SmtpAuthorizationMode = SmtpAuthorizationMode.Microsoft365;
                // The SMTP username comes from the result's Username, and the whole result is
                // stored as a JSON token.
                Model.SmtpUsername = result.Username;
                Model.SmtpAuthorizationToken = Newtonsoft.Json.JsonConvert.SerializeObject(result);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same as DeleteGoogleAuthorize: after confirmation the mode becomes None and the token
        /// is removed.
        /// </summary>
        private void DeleteMicrosoftAuthorize()
        {
            var result = _messageDialog.Show(OMS.Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo);

            if (result == MessageBoxResult.Yes)
            {
                Model.SmtpAuthorizationMode = SmtpAuthorizationMode.None;
                Model.SmtpAuthorizationToken = null;
            }
        }

        /// <summary>
        /// Keeps the model's signature image id in step with the uploader, so Save sends the image
        /// that is currently shown.
        /// </summary>
        private void ImageIdChanged(object sender, long? imageId)
        {
            Model.SignatureImageId = imageId;
        }
        #endregion
    }
}
