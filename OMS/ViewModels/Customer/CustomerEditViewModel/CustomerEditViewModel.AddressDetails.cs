/*
 * Loads the customer's name fields, billing, third-party and shipping address items and
 * contact-info rows from Model into this partial view model, and provides the address and lookup
 * commands that act on them. LoadAddressDetails takes one of two paths: a saved customer, or a
 * child whose parent information is associated, is filled from Model, while any other customer
 * gets blank items from LoadEmptyAddressDetails. ShippingAddresses, SelectedAddress,
 * CustomerInfoList, _originalShipToZoneById and DeletedAddressIds are rebuilt or reset on each
 * load. The type and sales-rep searches page their results through filter.Skip, and new sales reps
 * arrive through a messenger callback registered only around the edit dialog.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Domain.Base;
using OMS.Helpers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.Attributes;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Utils;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.ViewModels.Customer.CustomerEditViewModel.Integrations;
using OMS.ViewModels.Customer.Interfaces;

namespace OMS.ViewModels.Customer.CustomerEditViewModel;

public partial class CustomerEditViewModel : EditViewModel<CustomerFullInfo>, IContainsAddressesViewModel, ISyncEntityViewModel,
    ICustomerPhoneNumberValidationViewModel, IContactCardEditViewModel
{
    /// <summary>
    /// These getters keep no copy of their own and read Model each time they are called.
    /// </summary>
    public bool AlwaysTreatedAsChannelOrder => Model.AlwaysTreatedAsChannelOrder;
    public bool ExcludeFromCostHistory => Model.ExcludeFromCostHistory;
    public bool ExcludeFromARAging => Model.ExcludeFromARAging;
    public bool RequireCustomerPo => Model.RequireCustomerPo;
    public bool RequireCustomerPoForOpenOrders => Model.RequireCustomerPoForOpenOrders;
    public bool DisplayListingDescriptionOnBol => Model.DisplayListingDescriptionOnBol;
    public bool ExcludeFromReportsAndDashboard => Model.ExcludeFromReportsAndDashboard;
    /// <summary>
    /// The setter writes straight to Model without SetProperty.
    /// </summary>
    public bool ViewParentInTheBillToBlock { get => Model.ViewParentInTheBillToBlock; set => Model.ViewParentInTheBillToBlock = value; }
    public bool DoNotSyncInvoicesToQb => Model.DoNotSyncInvoicesToQb;
    public CompanySize? CompanySize => Model.CompanySize;
    public CustomerSsccSettingViewModel SsccSetting { get; set; }

    #region Initialization

    /// <summary>
    /// The handler is registered before the dialog is shown and unregistered as soon as the call
    /// returns, so an AddedSaleRepresentative message is handled here only during that call.
    /// </summary>
    private void AddSalesRepresentative()
    {
        Messenger.Register(EventMessageTypes.AddedSaleRepresentative, (Action<SalesRepresentativeDto>)AddedSaleRepresentative, this);
        _navigationExplorer.ShowSalesRepresentativeEditDialog();
        Messenger.Unregister(EventMessageTypes.AddedSaleRepresentative, this);
    }

    /// <summary>
    /// Replaces CustomerGroups with a new collection copied from Model.CustomerGroups rather than
    /// updating the existing one.
    /// </summary>
    private void LoadAddtionalInfo() => CustomerGroups = new ObservableRangeCollection<NameModel>(Model.CustomerGroups);

    /// <summary>
    /// A "none" entry is placed first so the user can choose no channel, and a null result from the
    /// service is treated as an empty list.
    /// </summary>
    private async Task LoadEcommerceChannels()
    {
        List<NameDto> channels = new() { new NameDto { Name = Resources.Dictionary.l_none } };
        channels.AddRange(await _eCommerceChannelService.LoadShortChannels() ?? Enumerable.Empty<NameDto>());
        EcommerceChannels = new ObservableRangeCollection<NameDto>(channels);
        // The item list has just been replaced, so SelectedEcommerceChannel is raised to make its
        // binding resolve against the new items.
        RaisePropertyChanged(() => SelectedEcommerceChannel);
    }

    /// <summary>
    /// A single new DTO is built with the rep's initials as Name and added to both
    /// SalesRepresentatives and AltSalesReps, so both lists share that instance before it is
    /// selected.
    /// </summary>
    private void AddedSaleRepresentative(SalesRepresentativeDto salesRepresentativeModel)
    {
        SalesRepresentativeDto salesRepresentativeDtoItem = new() { Id = salesRepresentativeModel.Id, Name = salesRepresentativeModel.SalesRepInitial };
        SalesRepresentatives.Add(salesRepresentativeDtoItem);

        AltSalesReps.Add(salesRepresentativeDtoItem);

        SelectedSalesRepresentative = salesRepresentativeDtoItem;
    }

    /// <summary>
    /// Supports paged search: a Skip of 0 starts a new search and replaces the collection, and any
    /// other Skip appends the next page. For example, Skip 0 with 20 hits gives a new collection of
    /// 20, and a later Skip 20 with no hits appends nothing. The result reports whether the page
    /// had any items.
    /// </summary>
    private async Task<bool> SearchCustomerTypesByName(SearchFilterModel filter)
    {
        IList<CustomerTypeDto> customerTypeItems = await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));
        if (filter.Skip == 0)
        {
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypeItems);
            return customerTypeItems.Any();
        }

        CustomerTypes.AddRange(customerTypeItems);
        return customerTypeItems.Any();
    }

    /// <summary>
    /// Follows the same paging pattern as SearchCustomerTypesByName, with false passed as the
    /// second argument to the sales-rep search.
    /// </summary>
    private async Task<bool> SearchRepByName(SearchFilterModel filter)
    {
        IList<SalesRepresentativeDto> items = await _salesRepresentativeService.Search(filter.GetNameFilter(), false);
        if (filter.Skip == 0)
        {
            SalesRepresentatives = new ObservableRangeCollection<SalesRepresentativeDto>(items);
            return items.Any();
        }

        SalesRepresentatives.AddRange(items);
        return items.Any();
    }

    /// <summary>
    /// Hands the main and alternate sales-rep selections to SalesRepValidationHelper and returns
    /// its answer unchanged.
    /// </summary>
    private bool IsAltSalesRepValid()
    {
        return SalesRepValidationHelper.IsSalesRepValid(SelectedSalesRepresentative, SelectedAltSalesReps);
    }

    #endregion Initialization

    #region Commands

    /// <summary>
    /// Each command is obtained through GetCommand, keyed by its own property expression.
    /// </summary>
    public DelegateCommand UpdateSelectedAddressCommand => GetCommand(() => UpdateSelectedAddressCommand, UpdateSelectedAddress);

    public DelegateCommand CopyBillingAddressCommand => GetCommand(() => CopyBillingAddressCommand, CopyBillingAddress);

    public DelegateCommand DeleteShippingAddressCommand => GetCommand(() => DeleteShippingAddressCommand, DeleteShippingAddress);

    public DelegateCommand AddShippingAddressCommand => GetCommand(() => AddShippingAddressCommand, AddShippingAddress);

    /// <summary>
    /// Save always passes false to SaveShippingAddress, and both Save and Discard are gated by
    /// their Can* predicates.
    /// </summary>
    public DelegateCommand SaveShippingAddressCommand => GetCommand(() => SaveShippingAddressCommand, () => SaveShippingAddress(false), CanSaveShippingAddress);

    public DelegateCommand DiscardShippingAddressCommand => GetCommand(() => DiscardShippingAddressCommand, DiscardShippingAddress, CanDiscardShippingAddress);

    public DelegateCommand LostFocusCustomerCommand => GetCommand(() => LostFocusCustomerCommand, LostFocusCustomer);

    public AsyncDelegateCommand<CustomerInformationViewModel> LostFocusCustomerInfoValueCommand
    => GetAsyncCommand(() => LostFocusCustomerInfoValueCommand, LostFocusCustomerInfoValue);

    /// <summary>
    /// These two commands pass straight to _customerManager methods and do nothing in this view
    /// model.
    /// </summary>
    public DelegateCommand OpenCustomerTransactionsByPhoneCommand => GetCommand(() => OpenCustomerTransactionsByPhoneCommand, _customerManager.OpenCustomerListByPhone);
    public DelegateCommand OpenCustomerTransactionsByEmailCommand => GetCommand(() => OpenCustomerTransactionsByEmailCommand, _customerManager.OpenCustomerListByEmail);

    #endregion Commands

    #region Properties

    /// <summary>
    /// Set to a new empty list at the end of every LoadAddressDetails call.
    /// </summary>
    public List<long> DeletedAddressIds { get; set; }

    #region General Tab

    /// <summary>
    /// The rules run by Order: required first, then the server uniqueness check that reads
    /// IsCustomerNameUnique, then the 41-character limit.
    /// </summary>
    [ServerUniqueRule(IsUniqueProperty = nameof(IsCustomerNameUnique), RuleGroup = "General Tab", Order = 1, ErrorMessage = "Name is not unique.")]
    [StringLengthRule(41, RuleGroup = "General Tab", Order = 2)]
    [RequiredRule(RuleGroup = "General Tab", Order = 0)]
    public string CustomerName
    {
        get => _customerName;
        set
        {
            // ValidateCustomerNameUnique runs after the new value is stored, on every assignment,
            // including the ones made during loading.
            SetProperty(() => CustomerName, ref _customerName, value);
            ValidateCustomerNameUnique();
        }
    }

    [StringLengthRule(25, RuleGroup = "General Tab")]
    public string FirstName { get => _firstName; set => SetProperty(() => FirstName, ref _firstName, value); }

    public bool RequiredCustomerPhone { get; set; }

    public bool IsPhoneNumberValid { get; set; }

    public bool IsShippingAddressValid { get; set; }

    [StringLengthRule(5, RuleGroup = "General Tab")]
    public string MiddleName { get => _middleName; set => SetProperty(() => MiddleName, ref _middleName, value); }

    [StringLengthRule(25, RuleGroup = "General Tab")]
    public string LastName { get => _lastName; set => SetProperty(() => LastName, ref _lastName, value); }

    [StringLengthRule(255, RuleGroup = "General Tab")]
    public string JobTitle { get => _jobTitle; set => SetProperty(() => JobTitle, ref _jobTitle, value); }

    /// <summary>
    /// Unlike the other rules in this region, the required rule here has no RuleGroup.
    /// </summary>
    [RequiredRule(Order = 0)]
    [StringLengthRule(41, RuleGroup = "General Tab", Order = 1)]
    public string CompanyName { get => _companyName; set => SetProperty(() => CompanyName, ref _companyName, value); }

    /// <summary>
    /// This setter raises no change notification; LoadAddressDetails resets it to true before it
    /// assigns CustomerName.
    /// </summary>
    public bool IsCustomerNameUnique { get => _isCustomerNameUnique; set => _isCustomerNameUnique = value; }

    public bool UseAddressLine1AsAddressName { get; set; }

    public bool HideCustomerNameOnShipTo { get; set; }

    /// <summary>
    /// This property and the two address properties after it assign their fields without
    /// notification, so the RaisePropertiesChanged calls at the end of loading are what update
    /// their bindings.
    /// </summary>
    public ObservableCollection<CustomerInformationViewModel> CustomerInfoList { get => _customerInfoList; set => _customerInfoList = value; }

    public AddressItemViewModel BillingAddress { get => _billingAddress; set => _billingAddress = value; }

    public AddressItemViewModel ThirdPartyShippingAddress { get => _thirdPartyShippingAddress; set => _thirdPartyShippingAddress = value; }

    public AddressItemViewModel SelectedAddress { get => _selectedAddress; set => SetProperty(() => SelectedAddress, ref _selectedAddress, value); }

    public ObservableRangeCollection<AddressItemViewModel> ShippingAddresses { get => _shippingAddresses; set => _shippingAddresses = value; }

    #endregion General Tab

    #endregion Properties

    #region Common

    public async Task LoadAddressDetails()
    {
        IsCustomerNameUnique = true;
        // && binds tighter than ||, so this branch runs for any saved customer, or for an unsaved
        // one that has a parent and either association flag set.
        if (Model.Id != default(long?) || Model.ParentCustomer != null && (AssociateParentCustomerWithChildInformation || AssociateChildCustomerWithParentInformation))
        {
            CompanySettingsDto currentSettings = await _companySettingsProvider.Get();

            CustomerName = Model.CustomerName;
            FirstName = Model.FirstName;
            MiddleName = Model.MiddleName;
            LastName = Model.LastName;

            // CompanyName comes from the parent's display name when the company setting asks for
            // it, otherwise from Model for a saved customer; an unsaved child without that setting
            // keeps its current CompanyName.
            if (Model.ParentCustomer != null && currentSettings.CopyDisplayNameFromParentToChildCustomer)
            {
                CompanyName = Model.ParentCustomer.DisplayName;
            }
            else if (Model.Id != default(long?))
            {
                CompanyName = Model.CompanyName;
            }

            JobTitle = Model.JobTitle;

            // Each saved shipping address is wrapped in a newly resolved item. Its Initialize is
            // started with Forget and not awaited, so it may still be running when the collection
            // is assigned, unlike the billing and third-party items below.
            AddressItemViewModel[] shippingAddresses = Model.ShippingAddresses.Select(x =>
            {
                AddressItemViewModel result = DependencyContainer.Resolve<AddressItemViewModel>();
                result.ParentViewModel = this;
                result.ContactCardSelection.ParentViewModel = this;
                result.AddressType = AddressType.ShippingAddress;
                result.Map(x);
                result.EnableGoogleAddressSearch = EnableGoogleAddressSearch;
                result.AutoPrefillAddressByZipCode = AutoPrefillAddressByZipCode;
                result.Initialize().Forget();
                return result;
            }).ToArray();

            ShippingAddresses = new ObservableRangeCollection<AddressItemViewModel>(shippingAddresses);
            
            // Rebuilt on every load: it maps each saved shipping address id to its zone id, or to
            // null when the address has no zone. Addresses without an id are skipped.
            _originalShipToZoneById.Clear();

            foreach (var address in Model.ShippingAddresses)
            {
                if (address.Id is not { } addressId)
                    continue;


                _originalShipToZoneById[addressId] = address.Zone?.Id;
            }

            // Name validation runs only after the collection holds every item.
            ShippingAddresses.ForEach(x => x.ValidateUniqueName());

            BillingAddress = DependencyContainer.Resolve<AddressItemViewModel>();
            BillingAddress.ParentViewModel = this;
            BillingAddress.AddressType = AddressType.Billing;
            BillingAddress.Map(Model.BillingAddress);
            BillingAddress.EnableGoogleAddressSearch = EnableGoogleAddressSearch;
            BillingAddress.AutoPrefillAddressByZipCode = AutoPrefillAddressByZipCode;
            BillingAddress.ContactCardSelection.ParentViewModel = this;
            await BillingAddress.Initialize();

            // Runs only after the billing item has been mapped and its Initialize has finished.
            UpdateBillingAddressByCustomerName();

            ThirdPartyShippingAddress = DependencyContainer.Resolve<AddressItemViewModel>();
            ThirdPartyShippingAddress.ParentViewModel = this;
            ThirdPartyShippingAddress.AddressType = AddressType.ThirdPartyShippingAddress;
            ThirdPartyShippingAddress.Map(Model.ThirdPartyShippingAddress);
            ThirdPartyShippingAddress.EnableGoogleAddressSearch = EnableGoogleAddressSearch;
            ThirdPartyShippingAddress.AutoPrefillAddressByZipCode = AutoPrefillAddressByZipCode;
            ThirdPartyShippingAddress.ContactCardSelection.ParentViewModel = this;

            await ThirdPartyShippingAddress.Initialize();

            // For a saved customer, the address marked IsDefault is selected, or the first address
            // if none is marked. The view-model item is found by matching model Id.
            if (Model.Id != default(long?))
            {
                CustomerAddressDto selectedAddressModel =
                    Model.ShippingAddresses.FirstOrDefault(x => x.IsDefault) ??
                    Model.ShippingAddresses.FirstOrDefault();
                if (selectedAddressModel != null)
                {
                    SelectedAddress = ShippingAddresses.FirstOrDefault(x =>
                        x.Model.Id == selectedAddressModel.Id);
                }
            }

            // Guarantees at least one shipping address: with none loaded, a blank "Ship to #1"
            // item is inserted at index 0.
            if (ShippingAddresses.Count == 0)
            {
                AddressItemViewModel newAddress = DependencyContainer.Resolve<AddressItemViewModel>();
                newAddress.ParentViewModel = this;
                newAddress.ContactCardSelection.ParentViewModel = this;
                newAddress.Model = new CustomerAddressDto();
                newAddress.Name = "Ship to #1";
                newAddress.AddressType = AddressType.ShippingAddress;
                newAddress.EnableGoogleAddressSearch = EnableGoogleAddressSearch;
                newAddress.AutoPrefillAddressByZipCode = AutoPrefillAddressByZipCode;
                await newAddress.Initialize();
                ShippingAddresses.Insert(0, newAddress);
            }

            // Covers an unsaved child and any case where the Id match found nothing.
            if (SelectedAddress == null && ShippingAddresses.Any())
            {
                SelectedAddress = ShippingAddresses.First();
            }

            // Existing rows are reused by position and given new models, so CustomerInfoList must
            // hold at least Model.InfoList.Count items.
            if (CustomerInfoList != null)
            {
                for (int i = 0; i < Model.InfoList.Count; i++)
                {
                    CustomerInfoList[i].Model = Model.InfoList[i];
                    CustomerInfoList[i].RaisePropertiesChanged();
                }
            }
            else
            {
                CustomerInfoList = new ObservableCollection<CustomerInformationViewModel>();
                foreach (CustomerInformationModel infoModel in Model.InfoList)
                {
                    CustomerInformationViewModel vm = DependencyContainer.Resolve<CustomerInformationViewModel>();
                    vm.ParentViewModel = this;
                    vm.Model = infoModel;
                    await vm.Initialize();
                    CustomerInfoList.Add(vm);
                }
            }

            // When the selected shipping address has no phone, it takes the value of the first
            // Phone info row that is not empty.
            if (SelectedAddress != null && string.IsNullOrEmpty(SelectedAddress.Phone))
            {
                if (CustomerInfoList.Any(c => c.Type == CustomerInfoType.Phone && !string.IsNullOrEmpty(c.Value)))
                {
                    // Takes the first Phone entry that has a value.
                    string phone = CustomerInfoList.First(c => c.Type == CustomerInfoType.Phone && !string.IsNullOrEmpty(c.Value)).Value;
                    SelectedAddress.Phone = phone;
                }
            }
        }
        else
        {
            // Any other customer gets blank address items and eight empty info rows.
            LoadEmptyAddressDetails();
        }

        DeletedAddressIds = new List<long>();

        // Refreshes every binding, including the properties whose setters raise no notification.
        RaisePropertiesChanged();
    }

    /// <summary>
    /// Fills rows startIndex through 7, matching the eight rows LoadEmptyAddressDetails creates.
    /// Each row gets the first default type that no row uses yet, and assigning it marks that type
    /// as used, so the rows take successive unused types. For example, with all rows empty and
    /// _defaultTypes starting A, B, row 0 gets A and row 1 gets B. Once every default type is used,
    /// FirstOrDefault yields the type's default value.
    /// </summary>
    private void SetTypes(int startIndex)
    {
        for (int i = startIndex; i < 8; i++)
        {
            CustomerInfoType type = _defaultTypes.FirstOrDefault(x =>
                CustomerInfoList.FirstOrDefault(c => c.Type == x) == null);
            CustomerInfoList[i].Type = type;
        }
    }

    /// <summary>
    /// Unlike the loaded path, every Initialize here is started with Forget.
    /// </summary>
    private void LoadEmptyAddressDetails()
    {
        CustomerName = Model.CustomerName;
        FirstName = Model.FirstName;
        MiddleName = Model.MiddleName;
        LastName = Model.LastName;
        CompanyName = Model.CompanyName;
        JobTitle = Model.JobTitle;
        ShippingAddresses = new ObservableRangeCollection<AddressItemViewModel>();
        BillingAddress = DependencyContainer.Resolve<AddressItemViewModel>();
        BillingAddress.ParentViewModel = this;
        BillingAddress.AddressType = AddressType.Billing;
        BillingAddress.EnableGoogleAddressSearch = EnableGoogleAddressSearch;
        BillingAddress.AutoPrefillAddressByZipCode = AutoPrefillAddressByZipCode;

        BillingAddress.Initialize().Forget();
        ThirdPartyShippingAddress = DependencyContainer.Resolve<AddressItemViewModel>();
        ThirdPartyShippingAddress.ParentViewModel = this;
        ThirdPartyShippingAddress.AddressType = AddressType.ThirdPartyShippingAddress;
        ThirdPartyShippingAddress.EnableGoogleAddressSearch = EnableGoogleAddressSearch;
        ThirdPartyShippingAddress.AutoPrefillAddressByZipCode = AutoPrefillAddressByZipCode;
        ThirdPartyShippingAddress.Initialize().Forget();
        // The blank SelectedAddress is not added to ShippingAddresses, which stays empty.
        SelectedAddress = DependencyContainer.Resolve<AddressItemViewModel>();
        SelectedAddress.EnableGoogleAddressSearch = EnableGoogleAddressSearch;
        SelectedAddress.AutoPrefillAddressByZipCode = AutoPrefillAddressByZipCode;
        SelectedAddress.ParentViewModel = this;
        SelectedAddress.ContactCardSelection.ParentViewModel = this;
        SelectedAddress.AddressType = AddressType.ShippingAddress;
        SelectedAddress.Initialize().Forget();
        // The interpolation produces "Ship to #1".
        SelectedAddress.Name = $"Ship to #{1}";
        CustomerInfoList = new ObservableCollection<CustomerInformationViewModel>();
        // Eight rows are created with a null Type; SetTypes then assigns the types.
        for (int i = 0; i < 8; i++)
        {
            CustomerInformationModel model = new()
            {
                Type = null
            };

            CustomerInformationViewModel vm = DependencyContainer.Resolve<CustomerInformationViewModel>();
            vm.ParentViewModel = this;
            vm.Model = model;
            CustomerInfoList.Add(vm);
        }

        // Rows below Model.InfoList.Count keep a null Type, because SetTypes starts at that index.
        SetTypes(Model.InfoList.Count);

        RaisePropertiesChanged();
    }
    #endregion

    /// <summary>
    /// Keeps at most one default address. A shipping item is matched to SelectedAddress by equal
    /// Address or equal model Id; when that item is marked default, IsDefault is cleared on every
    /// other item. If the match is not default, nothing changes.
    /// </summary>
    private void UpdateSelectedAddress()
    {
        var exist = ShippingAddresses.FirstOrDefault(x => x.Address == SelectedAddress.Address || x.Model.Id == SelectedAddress.Model.Id);
        if (exist?.Model.IsDefault == true)
        {
            var unused = ShippingAddresses.Where(x => x != exist).ToList();

            foreach (AddressItemViewModel item in unused)
            {
                item.Model.IsDefault = false;
            }
        }
    }
}
