/*
 * Represents one field step of the quick-add customer wizard, with its kind taken from the model's
 * Type. For address steps, SetModel creates a nested address view that shares the step's Value,
 * and a failing address fails the step's validation. Other steps edit Value, a display name or
 * contact fields. Their uniqueness is checked against the server, through commands or, for the
 * name, on every change. The resulting flags feed the validation attributes, and after name checks
 * the owning quick-add view is told to refresh its commands.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

using OMS.ViewModels.Customer.Managers;
using OMS.Attributes;
using OMS.Domain.Models.Customer.QuickSave;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.Customer.QuickAdd
{
    public class QuickAddCustomerStepViewModel : EditViewModel<QuickAddCustomerStepModel>
    {
        private readonly CustomerService _customerService;
        private readonly CustomerManager _customerManager;
        /// <summary>
        /// Starts false, unlike the contact flags, until ValidateCustomerNameUnique sets it.
        /// </summary>
        private bool _isCustomerNameUnique;
        private WeakReferenceEx<QuickAddCustomerViewModel> _parentViewModel;
        /// <summary>
        /// Contact flags start true, so no duplicate is reported before a check has run.
        /// </summary>
        private bool _isMainPhoneNumberUnique = true;
        private bool _isMobilePhoneNumberUnique = true;
        private bool _isHomePhoneNumberUnique = true;
        private bool _isEmailUnique = true;

        public QuickAddCustomerStepViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
                                             Messenger messenger, CustomerService customerService, CustomerManager customerManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerService = customerService;
            _customerManager = customerManager;
        }

        public SimpleAsyncDelegateCommand CheckIfValueIsUniqueCommand
        {
            get { return GetAsyncCommand(() => CheckIfValueIsUniqueCommand, CheckIfValueIsUnique); }
        }

        public SimpleAsyncDelegateCommand CheckIfMainPhoneNumberIsUniqueCommand
        {
            get { return GetAsyncCommand(() => CheckIfMainPhoneNumberIsUniqueCommand, CheckIfMainPhoneNumberIsUnique); }
        }

        public SimpleAsyncDelegateCommand CheckIfMobilePhoneNumberIsUniqueCommand
        {
            get { return GetAsyncCommand(() => CheckIfMobilePhoneNumberIsUniqueCommand, CheckIfMobilePhoneNumberIsUnique); }
        }

        public SimpleAsyncDelegateCommand CheckIfEmailIsUniqueCommand
        {
            get { return GetAsyncCommand(() => CheckIfEmailIsUniqueCommand, CheckIfEmailIsUnique); }
        }

        /// <summary>
        /// The owning wizard, or null if unset. ValidateCustomerNameUnique reads its
        /// SelectedParentCustomer without a null check on the wizard itself.
        /// </summary>
        public QuickAddCustomerViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<QuickAddCustomerViewModel>(value); }

        public QuickAddCustomerStepAddressViewModel AddressViewModel { get; set; }

        /// <summary>
        /// True for every type except the five phone-like ones listed.
        /// </summary>
        public bool IsNotPhone
        {
            get
            {
                return Type != AddCustomerFieldType.Phone &&
                       Type != AddCustomerFieldType.Fax &&
                       Type != AddCustomerFieldType.Mobile &&
                       Type != AddCustomerFieldType.Phone2 &&
                       Type != AddCustomerFieldType.Phone3;
            }
        }

        public bool IsBillingAddress
        {
            get
            {
                return Type == AddCustomerFieldType.BillingAddress;
            }
        }

        public bool IsShippingAddress
        {
            get
            {
                return Type == AddCustomerFieldType.ShippingAddress;
            }
        }

        public bool IsCustomerName
        {
            get
            {
                return Type == AddCustomerFieldType.CustomerName;
            }
        }

        /// <summary>
        /// Turns the RequiredRule on DisplayName on only for the customer-name step.
        /// </summary>
        public bool IsCustomerNameRequired
        {
            get
            {
                return IsCustomerName;
            }
        }

        public AddCustomerFieldType Type { get => Model.Type; }

        public bool IsCustomerNameUnique
        {
            get
            {
                return _isCustomerNameUnique;
            }
            set => SetProperty(() => IsCustomerNameUnique, ref _isCustomerNameUnique, value);
        }

        [RequiredRule(Order = 0)]
        public object Value
        {
            get
            {
                return Model.Value;
            }
            set => SetProperty(() => Value, () => Model.Value, Model, value);
        }

        /// <summary>
        /// The server rule reads IsCustomerNameUnique, so it reflects the latest completed check.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsCustomerNameRequired))]
        [ServerUniqueRule(Order = 2, IsUniqueProperty = nameof(IsCustomerNameUnique), ErrorMessage = "Name is not unique.")]
        public string DisplayName
        {
            get => Model.DisplayName;
            // Each change starts a name check without awaiting it, and the flag holds the result
            // of whichever check finished last.
            set
            {
                SetProperty(() => DisplayName, () => Model.DisplayName, Model, value);
                ValidateCustomerNameUniqueAndNotify().Forget();
            }
        }

        public string MainPhone { get => Model.MainPhone; set => SetProperty(() => MainPhone, () => Model.MainPhone, Model, value); }

        public string MobilePhone { get => Model.MobilePhone; set => SetProperty(() => MobilePhone, () => Model.MobilePhone, Model, value); }

        public string MainEmail { get => Model.MainEmail; set => SetProperty(() => MainEmail, () => Model.MainEmail, Model, value); }

        public bool IsMainPhoneNumberUnique
        {
            get
            {
                return _isMainPhoneNumberUnique;
            }
            set => SetProperty(() => IsMainPhoneNumberUnique, ref _isMainPhoneNumberUnique, value);
        }

        public bool IsMobilePhoneNumberUnique
        {
            get
            {
                return _isMobilePhoneNumberUnique;
            }
            set => SetProperty(() => IsMobilePhoneNumberUnique, ref _isMobilePhoneNumberUnique, value);
        }

        public bool IsEmailUnique
        {
            get
            {
                return _isEmailUnique;
            }
            set => SetProperty(() => IsEmailUnique, ref _isEmailUnique, value);
        }

        /// <summary>
        /// Only the customer-name step asks the server; any other step counts as unique. An empty
        /// name counts as unique, re-validates Value, and returns before DisplayName is validated
        /// or the parent is notified. Otherwise the name is checked as a new non-internal customer
        /// under the selected parent customer, if there is one.
        /// </summary>
        public async Task ValidateCustomerNameUnique()
        {
            if (Type == AddCustomerFieldType.CustomerName)
            {
                if (string.IsNullOrEmpty(DisplayName))
                {
                    IsCustomerNameUnique = true;
                    Validate(() => Value);
                    return;
                }
                else
                {
                    bool isUnique = await _customerService.CustomerNameUnique(id: null, displayName: DisplayName, parentId: ParentViewModel.SelectedParentCustomer?.Id, isInternalCustomer: false);
                    IsCustomerNameUnique = isUnique;
                }
            }
            else
            {
                IsCustomerNameUnique = true;
            }

            Validate(() => DisplayName);
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Model is assigned first because Type reads it. For address steps, one new
        /// CustomerAddressDto becomes both Value and the nested view's model, so address edits show
        /// up in Value. ParentViewModel is set before Initialize because initialization reads the
        /// parent chain for the Google search setting.
        /// </summary>
        public void SetModel(QuickAddCustomerStepModel model)
        {
            Model = model;

            if (model.Type == AddCustomerFieldType.ShippingAddress || model.Type == AddCustomerFieldType.BillingAddress)
            {
                var address = new CustomerAddressDto();
                Value = address;
                AddressViewModel = DependencyLocatorBase.DependencyContainer.Resolve<QuickAddCustomerStepAddressViewModel>();
                AddressViewModel.ParentViewModel = this;
                AddressViewModel.Model = address;
                AddressViewModel.Initialize();
            }
        }

        public async Task Open()
        {
        }

        /// <summary>
        /// A failing nested address returns Fail without running this step's own rules.
        /// </summary>
        public override ValidationResult Validate()
        {
            if (AddressViewModel != null && AddressViewModel.Validate() != ValidationResult.Successful)
            {
                return ValidationResult.Fail;
            }

            return base.Validate();
        }

        /// <summary>
        /// Checks the generic Value by type. Phone, Fax, Phone2 and Mobile store their result in
        /// IsMainPhoneNumberUnique, and MainEmail stores it in IsEmailUnique. A null Value or any
        /// other type leaves every flag untouched.
        /// </summary>
        public async Task CheckIfValueIsUnique()
        {
            if (Value == null)
            {
                return;
            }

            if (Type == AddCustomerFieldType.Phone || Type == AddCustomerFieldType.Fax || Type == AddCustomerFieldType.Phone2 || Type == AddCustomerFieldType.Mobile)
            {
                IsMainPhoneNumberUnique = await _customerManager.CheckPhoneNumberUnique(Value.ToString());
            }

            if (Type == AddCustomerFieldType.MainEmail)
            {
                IsEmailUnique = await _customerManager.CheckEmailUnique(Value.ToString());
            }
        }

        /// <summary>
        /// Checks the dedicated MainPhone field and stores the result in the main phone flag.
        /// </summary>
        private async Task CheckIfMainPhoneNumberIsUnique()
        {
            IsMainPhoneNumberUnique = await _customerManager.CheckPhoneNumberUnique(MainPhone);
        }

        /// <summary>
        /// Checks MobilePhone and sets only the mobile flag.
        /// </summary>
        private async Task CheckIfMobilePhoneNumberIsUnique()
        {
            IsMobilePhoneNumberUnique = await _customerManager.CheckPhoneNumberUnique(MobilePhone);
        }

        /// <summary>
        /// Checks MainEmail and sets the same flag that the MainEmail step type uses in
        /// CheckIfValueIsUnique.
        /// </summary>
        private async Task CheckIfEmailIsUnique()
        {
            IsEmailUnique = await _customerManager.CheckEmailUnique(MainEmail);
        }

        /// <summary>
        /// Refreshes the parent again after the check, which covers the empty-name path that
        /// returns before its own notify.
        /// </summary>
        private async Task ValidateCustomerNameUniqueAndNotify()
        {
            await ValidateCustomerNameUnique();
            ParentViewModel?.RaiseCanExecuteChanged();
        }
    }
}
