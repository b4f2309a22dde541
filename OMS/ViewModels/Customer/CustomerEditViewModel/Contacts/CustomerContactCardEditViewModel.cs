/*
 * Edits one customer contact card in a dialog window: name, title, phone, mobile, fax, email,
 * order flags and the contact groups the card belongs to. InitializeInternal reads its input from
 * ViewParams, where a create model supplies customer id, name and groups, and an update model
 * replaces the whole Model; groups are loaded from the customer service only when the input left
 * them null. AddNewGroup opens a group dialog, and each group it creates is selected and kept in
 * _newGroups. Save either writes the card through the service and returns its id, or closes with
 * the edited card plus the new groups for the caller to store. The uniqueness commands ask the
 * customer manager about phone, mobile and email and store the answers in flags.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Models.Contact;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Models.Shared.Base;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.Managers;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.Utils.Helpers.Messenger;
using System;
using ControlParamNames = OMS.Utils.ViewParamsDefaultKeys;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.Contacts
{
    public class CustomerContactCardEditViewModel : EditViewModel<CustomerContactCardModel>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Groups created by AddNewGroup while this dialog is open; nothing clears it, and both
        /// non-immediate Save paths return it as NewGroups so the caller can create them.
        /// </summary>
        readonly IList<CustomerContactGroupModel> _newGroups = new List<CustomerContactGroupModel>();
        /// <summary>
        /// Cached create input. The getter refreshes it only while ViewParams still holds that type
        /// under InputParameter, so it keeps its value after AddNewGroup overwrites that key.
        /// </summary>
        private CustomerCreateContactCardModel _customerCreateContactCardModel;
        private readonly CustomerService _customerService;
        private readonly CustomerManager _customerManager;
        private ObservableCollection<CustomerContactGroupModel> _groups;
        private ObservableCollection<CustomerContactGroupModel> _selectedGroups;
        private long? _customerId;
        /// <summary>
        /// These flags start true and change only through their setters or the check commands
        /// below.
        /// </summary>
        private bool _isPhoneNumberUnique = true;
        private bool _isMobileNumberUnique = true;
        private bool _isEmailUnique = true;

        public CustomerContactCardEditViewModel(IValidationManager validationManager, NavigationExplorer navigationExplorer, ViewParams viewParams, NavigationManager navigationManager
            , CustomerService customerService, Messenger messenger, CompanySettingsProvider companySettingsProvider, CustomerManager customerManager) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerService = customerService;
            _companySettingsProvider = companySettingsProvider;
            _customerManager = customerManager;
            _navigationExplorer = navigationExplorer;
        }

        /// <summary>
        /// Closes with a null close parameter, so the caller gets no result.
        /// </summary>
        public DelegateCommand CloseCommand => GetCommand<DelegateCommand, BaseChildControl>(() => CloseCommand, Close);
        public DelegateCommand AddNewGroupCommand => GetCommand<DelegateCommand, string>(() => AddNewGroupCommand, AddNewGroup);
        public DelegateCommand OpenCustomerListByPhoneCommand => GetCommand<DelegateCommand, string>(() => OpenCustomerListByPhoneCommand, _customerManager.OpenCustomerListByPhone);
        public DelegateCommand OpenCustomerListByEmailCommand => GetCommand<DelegateCommand, string>(() => OpenCustomerListByEmailCommand, _customerManager.OpenCustomerListByEmail);
        public SimpleAsyncDelegateCommand CheckIfPhoneNumberIsUniqueCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CheckIfPhoneNumberIsUniqueCommand, CheckIfPhoneNumberIsUnique);
        public SimpleAsyncDelegateCommand CheckIfMobileNumberIsUniqueCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CheckIfMobileNumberIsUniqueCommand, CheckIfMobileNumberIsUnique);
        public SimpleAsyncDelegateCommand CheckIfEmailIsUniqueCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CheckIfEmailIsUniqueCommand, CheckIfEmailIsUnique);


        /// <summary>
        /// Plain field setters, so assigning these raises no property change notification here.
        /// </summary>
        public bool IsPhoneNumberUnique { get => _isPhoneNumberUnique; set => _isPhoneNumberUnique = value; }
        public bool IsMobileNumberUnique { get => _isMobileNumberUnique; set => _isMobileNumberUnique = value; }
        public bool IsEmailUnique { get => _isEmailUnique; set => _isEmailUnique = value; }
        public long? CustomerId { get => _customerId; set => _customerId = value; }

        public ObservableCollection<CustomerContactGroupModel> Groups { get => _groups; set => _groups = value; }
        public ObservableCollection<CustomerContactGroupModel> SelectedGroups { get => _selectedGroups; set => SetProperty(ref _selectedGroups, value); }

        [RequiredRule(Order = 0)]
        [StringLengthRule(100, Order = 0)]
        public string ContactName { get => Model.ContactName; set => SetProperty(() => ContactName, () => Model.ContactName, Model, value); }

        [StringLengthRule(100, Order = 0)]
        public string Title { get => Model.Title; set => SetProperty(() => Title, () => Model.Title, Model, value); }

        [StringLengthRule(20, Order = 0)]
        public string Phone { get => Model.Phone; set => SetProperty(() => Phone, () => Model.Phone, Model, value); }

        [StringLengthRule(20, Order = 0)]
        public string Mobile { get => Model.Mobile; set => SetProperty(() => Mobile, () => Model.Mobile, Model, value); }

        [StringLengthRule(20, Order = 0)]
        public string Fax { get => Model.Fax; set => SetProperty(() => Fax, () => Model.Fax, Model, value); }

        /// <summary>
        /// Email is checked for format first (Order 1), then for a length of at most 50 characters
        /// (Order 2).
        /// </summary>
        [EmailRule(Order = 1)]
        [StringLengthRule(50, Order = 2)]
        public string Email { get => Model.Email; set => SetProperty(() => Email, () => Model.Email, Model, value); }

        /// <summary>
        /// These order flags write straight to Model without SetProperty; Statements, PaymentLinks
        /// and Payment are read-only in this view model.
        /// </summary>
        public bool SaleOrder { get => Model.SaleOrder; set => Model.SaleOrder = value; }
        public bool ShipOrder { get => Model.ShipOrder; set => Model.ShipOrder = value; }
        public bool Invoice { get => Model.Invoice; set => Model.Invoice = value; }
        public bool Statements => Model.Statements;
        public bool PaymentLinks => Model.PaymentLinks;

        public bool Payment => Model.Payment;
        public bool ShareBetweenCustomers { get => Model.ShareBetweenCustomers; set => Model.ShareBetweenCustomers = value; }

        /// <summary>
        /// The create and update inputs share the InputParameter key, so HasValue with the type
        /// tells which one was passed.
        /// </summary>
        public CustomerCreateContactCardModel CustomerCreateContactCardModel
        {
            get
            {
                if (ViewParams.HasValue<CustomerCreateContactCardModel>(ControlParamNames.InputParameter))
                {
                    _customerCreateContactCardModel = ViewParams.Get<CustomerCreateContactCardModel>(ControlParamNames.InputParameter);
                }

                return _customerCreateContactCardModel;
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            IList<CustomerContactGroupModel> customerContactGroups = null;

            // The create input is applied first. An update input, checked next, replaces Model as
            // a whole, so any CustomerId set here on the old model does not carry over.
            if (CustomerCreateContactCardModel != null)
            {
                Model.CustomerId = CustomerCreateContactCardModel.CustomerId;
                CustomerId = CustomerCreateContactCardModel.CustomerId;
                ContactName = CustomerCreateContactCardModel.Name;
                customerContactGroups = CustomerCreateContactCardModel.Groups;
            }


            if (ViewParams.HasValue<UpdateContactCardModel>(ControlParamNames.InputParameter))
            {
                var input = ViewParams.Get<UpdateContactCardModel>(ControlParamNames.InputParameter);
                Model = input.ContactCard;
                customerContactGroups = input.Groups;
                CustomerId = input.CustomerId;
            }
            else
            {
                // Only when no update model was passed is this a new card, and it defaults to sale
                // order, ship order and invoice all on.
                SaleOrder = true;
                ShipOrder = true;
                Invoice = true;
            }

            if (customerContactGroups == null)
            {
                // Model.CustomerId must be set by now, or .Value throws InvalidOperationException.
                customerContactGroups = await _customerService.LoadContactGroups(Model.CustomerId.Value);
            }

            var contactGroups = new ObservableCollection<CustomerContactGroupModel>();
            var selectedGroups = new ObservableCollection<CustomerContactGroupModel>();

            foreach (var group in customerContactGroups)
            {
                contactGroups.Add(group);

                // A group counts as selected when the card's GroupInfos holds an entry with the
                // same IdForSave; a null GroupInfos selects nothing.
                if (Model.GroupInfos?.FirstOrDefault(x => x.IdForSave == group.IdForSave) != null)
                {
                    selectedGroups.Add(group);
                }
            }

            Groups = new ObservableCollection<CustomerContactGroupModel>(contactGroups);
            SelectedGroups = new ObservableCollection<CustomerContactGroupModel>(selectedGroups);

            // Only a card without an Id takes the company's default sharing setting, replacing any
            // value set before.
            if (!Model.Id.HasValue)
            {
                ShareBetweenCustomers = (await _companySettingsProvider.Get()).ShareBetweenCustomersByDefaultForNewContact;
            }

            return true;
        }

        protected override async Task<bool> Save(BaseChildControl windowBaseChildControl)
        {
            // Create path: one group info with Id, IdForSave and Name is appended for each
            // selected group.
            if (CustomerCreateContactCardModel != null)
            {
                if (Model.GroupInfos == null)
                {
                    Model.GroupInfos = new List<CustomerContactCardGroupInfoModel>();
                }

                if (SelectedGroups == null)
                {
                    SelectedGroups = new ObservableCollection<CustomerContactGroupModel>();
                }

                foreach (var selectedGroup in SelectedGroups)
                {
                    Model.GroupInfos.Add(new CustomerContactCardGroupInfoModel
                    {
                        Id = selectedGroup.Id,
                        IdForSave = selectedGroup.IdForSave,
                        Name = selectedGroup.Name
                    });
                }

                // With SaveImmediately the card is saved here and the window result is the id
                // returned by the service; otherwise the caller gets the card and the new groups.
                if (CustomerCreateContactCardModel.SaveImmediately)
                {
                    var customerContactCardId=await _customerService.SaveContactCard(Model);

                    _navigationExplorer.CloseWindow(windowBaseChildControl, new CloseParameter { IsCancel = false, Result = customerContactCardId });
                    return true;
                }

                _navigationExplorer.CloseWindow(windowBaseChildControl
                    , new CloseParameter
                    {
                        IsCancel = false,
                        Result = new CustomerContactCardEditResult { ContactCard = Model, NewGroups = _newGroups }
                    });
            }
            else
            {
                // Edit path: GroupInfos is brought in line with SelectedGroups by IdForSave.
                // Example: infos {A, B} with selection {B, C} removes A, keeps B and adds C.
                if (Model.GroupInfos == null)
                {
                    Model.GroupInfos = new List<CustomerContactCardGroupInfoModel>();
                }

                // The loop iterates over a snapshot so that entries can be removed from GroupInfos
                // inside it.
                var existGroupInfos = Model.GroupInfos.ToList();

                foreach (var existGroup in existGroupInfos)
                {
                    if (SelectedGroups.FirstOrDefault(x => x.IdForSave == existGroup.IdForSave) == null)
                    {
                        Model.GroupInfos.Remove(existGroup);
                    }
                }

                foreach (var selectedGroup in SelectedGroups)
                {
                    if (Model.GroupInfos.FirstOrDefault(x => x.IdForSave == selectedGroup.IdForSave) == null)
                    {
                        // The added info carries only IdForSave and Name, since a group created in
                        // this dialog has no Id yet.
                        Model.GroupInfos.Add(new CustomerContactCardGroupInfoModel
                        {
                            IdForSave = selectedGroup.IdForSave,
                            Name = selectedGroup.Name
                        });
                    }
                }

                _navigationExplorer.CloseWindow(windowBaseChildControl
                    , new CloseParameter
                    {
                        IsCancel = false,
                        Result = new CustomerContactCardEditResult { ContactCard = Model, NewGroups = _newGroups }
                    });
            }

            return true;
        }

        private void Close(BaseChildControl windowBaseChildControl)
        {
            _navigationExplorer.CloseWindow(windowBaseChildControl, null);
        }

        private void AddNewGroup(string name)
        {
            // Passes the dialog its start name and the names already in Groups as reserved names.
            // This overwrites InputParameter, which is why CustomerCreateContactCardModel keeps
            // its cached value.
            ViewParams[ControlParamNames.InputParameter] = new AddContactGroupInitModel
            {
                Name = name,
                ReservedNames = Groups.Select(x => x.Name).ToList()
            };

            var result = _navigationExplorer.CustomerContactGroupEditDialog();

            // The dialog result is a nullable bool; only an explicit true with a non-null
            // NameModel output adds a group.
            if (result.Result != null)
            {
                if (result.Result.Value == true)
                {
                    var group = result.GetOutputResult<NameModel>();

                    if (group == null)
                    {
                        return;
                    }

                    // A new group gets only a fresh Guid as IdForSave, which is the key that
                    // InitializeInternal and Save match groups on.
                    var groupModel = new CustomerContactGroupModel
                    {
                        IdForSave = Guid.NewGuid(),
                        Name = group.Name
                    };

                    // The group is added to both lists, so it is already selected when the dialog
                    // returns.
                    SelectedGroups.Add(groupModel);
                    Groups.Add(groupModel);

                    _newGroups.Add(groupModel);
                }
            }
        }

        private async Task CheckIfPhoneNumberIsUnique()
        {
            // Phone and mobile use the same phone check with a null second argument, while the
            // email check passes CustomerId.
            var isPhoneNumberUnique = await _customerManager.CheckPhoneNumberUnique(Phone, null);
            IsPhoneNumberUnique = isPhoneNumberUnique;
        }

        private async Task CheckIfMobileNumberIsUnique()
        {
            var isMobileNumberUnique = await _customerManager.CheckPhoneNumberUnique(Mobile, null);
            IsMobileNumberUnique = isMobileNumberUnique;
        }

        private async Task CheckIfEmailIsUnique()
        {
            var isEmailNumberUnique = await _customerManager.CheckEmailUnique(Email, CustomerId);
            IsEmailUnique = isEmailNumberUnique;
        }
    }
}
