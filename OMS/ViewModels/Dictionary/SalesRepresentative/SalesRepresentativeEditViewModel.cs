/*
 * Backs the edit form for a sales rep record. On initialization it either loads an existing record
 * by Id, along with its vendor, user, chart-of-account entry and carrier history, or starts a new
 * record whose name is passed in through the view params. Paged search commands fill the vendor,
 * user, account and carrier lists: the first page replaces a list and later pages append to it.
 * Each change to the name starts a server uniqueness check that feeds the validation rules on
 * Name. On save, selections held outside the model are copied onto it before the base save runs,
 * and SaveModelAsync stores the record and sends its added message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Shared;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Dictionary.SalesRepresentative.Models;

namespace OMS.ViewModels.Dictionary.SalesRepresentative
{
    /// <summary>
    /// Edits the SalesRepresentativeDto held in Model. Properties either read Model directly or
    /// keep a separate selection that Save writes back.
    /// </summary>
    public class SalesRepresentativeEditViewModel : EditViewModel<SalesRepresentativeDto>
    {
        #region Fields

        private readonly NavigationExplorer _navigationExplorer;
        private readonly SalesRepresentativeService _salesRepresentativeService;
        private readonly VendorService _vendorService;
        private readonly UserService _userService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ChartOfAccountProvider _chartOfAccountProvider;
        private readonly ChartOfAccountService _chartOfAccountService;
        private readonly CarrierService _carrierService;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Supplies the configurable carrier label that CarrierDisplayName reads.
        /// </summary>
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

        /// <summary>
        /// These selections are kept apart from Model and copied onto it only in Save, so changing
        /// them leaves Model untouched until then.
        /// </summary>
        private VendorListDto _selectedVendor;
        private UserModel _selectedUser;
        private ObservableRangeCollection<CustomerCompanyInfoSettingItemModel> _mainSettings;
        private CustomerCompanyInfoSettingItemModel _selectedMainSetting;
        /// <summary>
        /// Created up front because initialization and AddNewVendor add to it directly. By
        /// contrast, _users and _accounts stay null until a first-page search replaces them.
        /// </summary>
        private ObservableRangeCollection<VendorListDto> _vendors = new ObservableRangeCollection<VendorListDto>();
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _accounts;
        private ChartOfAccountShortInfoDto _account;
        /// <summary>
        /// One row per carrier in the customer item history list. A row may not hold a carrier yet.
        /// </summary>
        private ObservableRangeCollection<SalesRepCarrierHistoryRowViewModel> _carrierHistoryRows =
            new ObservableRangeCollection<SalesRepCarrierHistoryRowViewModel>();
        private ObservableRangeCollection<CarrierDto> _availableCarriers = new ObservableRangeCollection<CarrierDto>();

        /// <summary>
        /// The result of the latest server name check, read by the ServerUniqueRule on Name.
        /// </summary>
        private bool _isNameUnique;
        private ObservableRangeCollection<UserModel> _users;

        #endregion

        #region Constructors

        public SalesRepresentativeEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            SalesRepresentativeService salesRepresentativeService, 
            VendorService vendorService, 
            NavigationExplorer navigationExplorer,
            NavigationManager navigationManager, 
            Messenger messenger, 
            UserService userService, 
            CompanySettingsProvider companySettingsProvider, 
            ChartOfAccountProvider chartOfAccountProvider, 
            ChartOfAccountService chartOfAccountService, 
            CarrierService carrierService,
            MessageDialog messageDialog,
            IFormBuilderSettingsManager formBuilderSettingsManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _salesRepresentativeService = salesRepresentativeService;
            _vendorService = vendorService;
            _navigationExplorer = navigationExplorer;
            _userService = userService;
            _companySettingsProvider = companySettingsProvider;
            _chartOfAccountProvider = chartOfAccountProvider;
            _chartOfAccountService = chartOfAccountService;
            _carrierService = carrierService;
            _messageDialog = messageDialog;
            _formBuilderSettingsManager = formBuilderSettingsManager;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Appends an empty row for the user to fill in.
        /// </summary>
        public DelegateCommand AddCarrierHistoryCarrierCommand => GetCommand(() => AddCarrierHistoryCarrierCommand, AddCarrierHistoryCarrier);

        /// <summary>
        /// Receives the row to delete as its command parameter.
        /// </summary>
        public DelegateCommand RemoveCarrierHistoryCarrierCommand => GetCommand<DelegateCommand, SalesRepCarrierHistoryRowViewModel>(() => RemoveCarrierHistoryCarrierCommand, RemoveCarrierHistoryCarrier);

        /// <summary>
        /// The search commands pass a SearchFilterModel whose Skip tells the handler whether to
        /// replace its list or extend it.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCarriersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCarriersByNameCommand, SearchCarriersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUsersByNameCommand, SearchUsersByName);

        /// <summary>
        /// The add-new commands receive the typed text as the name for the new vendor or user.
        /// </summary>
        public DelegateCommand AddNewVendorCommand => GetCommand<DelegateCommand, string>(() => AddNewVendorCommand, AddNewVendor);

        public DelegateCommand AddNewUserCommand => GetCommand<DelegateCommand, string>(() => AddNewUserCommand, AddNewUser);

        public AsyncDelegateCommand<SearchFilterModel> SearchAccountByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAccountByNameCommand, SearchAccountByName);

        #endregion

        #region Properties

        /// <summary>
        /// Set before each Validate call so the uniqueness rule reads the latest server answer.
        /// </summary>
        public bool IsNameUnique
        {
            get => _isNameUnique;
            set
            {
                _isNameUnique = value;
                RaisePropertyChanged(() => IsNameUnique);
            }
        }

        /// <summary>
        /// Built by LoadCompanyDataSettings: two fixed entries first, then one entry per company
        /// info record.
        /// </summary>
        public ObservableRangeCollection<CustomerCompanyInfoSettingItemModel> MainSettings
        {
            get => _mainSettings;
            set
            {
                _mainSettings = value;
                RaisePropertyChanged(() => MainSettings);
            }
        }

        public CustomerCompanyInfoSettingItemModel SelectedMainSetting
        {
            get => _selectedMainSetting;
            set
            {
                _selectedMainSetting = value;
                RaisePropertyChanged(() => SelectedMainSetting);
            }
        }

        /// <summary>
        /// Rules run by Order. An empty name fails Required first, then the server check reads
        /// IsNameUnique, then the 50-character limit applies.
        /// </summary>
        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique),
            ErrorMessage = "Name is not unique.")]
        [StringLengthRule(50, null, Order = 2)]
        public string Name
        {
            // The name is stored in the model's SalesRepInitial field.
            get => Model.SalesRepInitial;
            set
            {
                // Every set, including the one during initialization, starts a new server check
                // after the model has been updated.
                SetProperty(() => Name, () => Model.SalesRepInitial, Model, value);
                ValidateNameUnique();
            }
        }
        public bool IsInactive => Model.IsInactive;

        public VendorListDto SelectedVendor { get => _selectedVendor; set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); } }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set
            {
                _vendors = value;
                RaisePropertyChanged(() => Vendors);
            }
        }

        public ObservableRangeCollection<UserModel> Users
        {
            get => _users;
            set
            {
                _users = value;
                RaisePropertyChanged(() => Users);
            }
        }


        public ObservableRangeCollection<ChartOfAccountShortInfoDto> Accounts
        {
            get => _accounts;
            set
            {
                _accounts = value;
                RaisePropertyChanged(() => Accounts);
            }
        }
        public ChartOfAccountShortInfoDto ChartOfAccount { get => _account; set { _account = value; RaisePropertyChanged(() => ChartOfAccount); } }

        public UserModel SelectedUser { get => _selectedUser; set { _selectedUser = value; RaisePropertyChanged(() => SelectedUser); } }

        public int? Priority => Model.Priority;

        /// <summary>
        /// A null mode on the model reads as the enum's default value. Save writes that value back,
        /// so the stored mode is never null after a save.
        /// </summary>
        public SalesRepCustomerItemHistoryMode CustomerItemHistoryMode => Model.CustomerItemHistoryMode.GetValueOrDefault();

        public string CarrierDisplayName
        {
            get
            {
                // The null-conditional chain yields null when any settings level is missing, and
                // the label then falls back to "Carrier".
                var displayName = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ShippingSchedule?.Carrier?.DisplayName;
                return !string.IsNullOrWhiteSpace(displayName) ? displayName : "Carrier";
            }
        }

        /// <summary>
        /// True only for SelectedCarriersOnly. The view can use it to show or hide the carrier
        /// rows.
        /// </summary>
        public bool IsSelectedCarriersOnly => CustomerItemHistoryMode == SalesRepCustomerItemHistoryMode.SelectedCarriersOnly;

        public ObservableRangeCollection<SalesRepCarrierHistoryRowViewModel> CarrierHistoryRows
        {
            get => _carrierHistoryRows;
            set
            {
                _carrierHistoryRows = value;
                RaisePropertyChanged(() => CarrierHistoryRows);
            }
        }

        public ObservableRangeCollection<CarrierDto> AvailableCarriers
        {
            get => _availableCarriers;
            set
            {
                _availableCarriers = value;
                RaisePropertyChanged(() => AvailableCarriers);
            }
        }

        #endregion

        #region Protected methods

        protected override void InitViewParamsInternal()
        {
            // A null Id means a new record. InitializeInternal branches on it.
            Id = ViewParams.Get<long?>(nameof(Id));
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Reset to unique so the name rule shows no stale server failure before the first
            // check finishes.
            IsNameUnique = true;

            if (Id.HasValue)
            {
                // Wait(true) and Wait(false) bracket the remote loads for an existing record.
                Wait(true);
                var model = await _salesRepresentativeService.GetAsync(Id.Value);
                // Model is replaced before the dependent loads below, because they read their ids
                // from it.
                Model = model;
                if (Model.VendorId != null)
                {
                    // The selected vendor is also added to the vendor list, so the selector has an
                    // item to show before any search runs. The field is set directly and the
                    // change is raised by hand.
                    var selectedVendor = await _vendorService.LoadById(Model.VendorId.Value);
                    _selectedVendor = selectedVendor;
                    _vendors.Add(_selectedVendor);
                    RaisePropertyChanged(() => SelectedVendor);
                }

                if (Model.UserId != null)
                {
                    var sales = await _userService.Get(Model.UserId.Value);
                    _selectedUser = sales;
                    RaisePropertyChanged(() => SelectedUser);
                }

                if (Model.ChartOfAccountId.HasValue)
                {
                    // LoadByIds takes a list, so the single id is wrapped. The first result, or
                    // null if none comes back, becomes the selection.
                    var accounts = await _chartOfAccountService.LoadByIds(new List<long> { Model.ChartOfAccountId.Value });
                    _account = accounts.FirstOrDefault();
                    RaisePropertyChanged(() => ChartOfAccount);
                }

                LoadCarrierHistoryRows();

                Wait(false);
            }
            else
            {
                // For a new record, the name comes from the view params entry keyed by
                // AddNewSearch. Assigning it through Name stores it in the model and starts a
                // uniqueness check.
                Name = ViewParams.Get<string>(nameof(OMS.Navigation.OpenSearchView.AddNewSearch));
            }

            // These two properties are computed from Model and raise no change of their own. They
            // are refreshed here because Model may have been replaced.
            RaisePropertyChanged(nameof(CustomerItemHistoryMode));
            RaisePropertyChanged(nameof(IsSelectedCarriersOnly));

            // Checks again for an existing record, whose name arrived by replacing Model rather
            // than through the Name setter.
            ValidateNameUnique();
            // Runs last because choosing the selected setting reads the company setting fields of
            // the model loaded above.
            await LoadCompanyDataSettings();
            return true;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // Each selection is copied onto the model here; a missing user, account or vendor
            // stores a null id.
            Model.UserId = SelectedUser?.Id;
            // The two fixed entries have no Id. Choosing one stores a null setting id and that
            // entry's own PDF mode. Choosing a company entry stores that company's id with
            // UseCompanyInfoInPdf.
            Model.CompanyInfoSettingId = SelectedMainSetting.Id;
            Model.UseCustomerMainSettingsInPdf = SelectedMainSetting.Id == null
                ? SelectedMainSetting.CustomerSettingsInPdf
                : CustomerSettingsInPdf.UseCompanyInfoInPdf;
            Model.ChartOfAccountId = ChartOfAccount?.Id;
            Model.VendorId = SelectedVendor?.Id;
            Model.Priority = Priority;
            Model.CustomerItemHistoryMode = CustomerItemHistoryMode;
            // Rows without a carrier, or with a carrier lacking an Id, are dropped, and duplicates
            // by Id keep their first row. For example, rows A(5), empty, B(7), A(5) are saved as
            // A, B.
            Model.CustomerItemHistoryCarriers = CarrierHistoryRows
                .Select(x => x.Carrier)
                .Where(x => x?.Id != null)
                .GroupBy(x => x.Id.Value)
                .Select(x => x.First())
                .ToList();

            // The base save runs only after every field above has been written to Model.
            return await base.Save(window);
        }

        /// <summary>
        /// Stores the sales rep, copies its new id onto the model and tells the lists and the
        /// customer editor that opened it.
        /// </summary>
        protected override async Task<bool> SaveModelAsync(BaseChildControl window)
        {
            // The id the service returns is written onto the same Model instance that the form
            // keeps editing.
            Model.Id = (await _salesRepresentativeService.Save(Model)).Id;
            // The message runs after the id assignment, so receivers get the model with its stored
            // id.
            Messenger.Send(EventMessageTypes.AddedSaleRepresentative, Model);

            return true;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Builds the PDF info choices for a sales rep and picks the one matching the current
        /// model. It always returns true.
        /// </summary>
        public async Task<bool> LoadCompanyDataSettings()
        {
            var companyInfoList = await _companySettingsProvider.LoadCompanyDocumentInfo(BusinessObjectType.SaleRep);

            // The two fixed entries come first and both have a null Id. Save uses that null Id to
            // tell them apart from company entries.
            var settingList = new List<CustomerCompanyInfoSettingItemModel>
            {
                new CustomerCompanyInfoSettingItemModel
                {
                    Id = null,
                    Name = CustomerSettingsInPdf.UseCompanyInfoInPdf.GetEnumDescription(),
                    CustomerSettingsInPdf = CustomerSettingsInPdf.UseCompanyInfoInPdf
                },
                new CustomerCompanyInfoSettingItemModel
                {
                    Id = null,
                    Name = CustomerSettingsInPdf.UseCustomerInfoInPdf.GetEnumDescription(),
                    CustomerSettingsInPdf = CustomerSettingsInPdf.UseCustomerInfoInPdf
                }
            };
            // Each company info record becomes an entry with its own Id, all marked
            // UseCompanyInfoInPdf.
            foreach (var value in companyInfoList)
            {
                settingList.Add(new CustomerCompanyInfoSettingItemModel
                {
                    Id = value.Id,
                    Name = value.CompanyName,
                    CustomerSettingsInPdf = CustomerSettingsInPdf.UseCompanyInfoInPdf
                });
            }

            MainSettings = new ObservableRangeCollection<CustomerCompanyInfoSettingItemModel>(settingList);
            
            // A stored setting id selects the company entry with that Id. If no entry has that id,
            // the selection becomes null.
            if (Model.CompanyInfoSettingId != null)
            {
                SelectedMainSetting = MainSettings.FirstOrDefault(x => x.Id == Model.CompanyInfoSettingId);
            }
            else
            {
                // Without a stored id, the first entry whose PDF mode matches is taken. The fixed
                // entries come first, so a UseCompanyInfoInPdf model selects the fixed company
                // entry rather than a specific company.
                SelectedMainSetting = MainSettings.FirstOrDefault(x => x.CustomerSettingsInPdf == Model.UseCustomerMainSettingsInPdf);
            }
            return true;
        }

        #endregion

        #region Private methods

        private void LoadCarrierHistoryRows()
        {
            // Wraps each stored carrier in its own row. A null list gives an empty collection, so
            // the view always has one to bind.
            var items = Model.CustomerItemHistoryCarriers;

            CarrierHistoryRows = items == null
                ? new ObservableRangeCollection<SalesRepCarrierHistoryRowViewModel>()
                : new ObservableRangeCollection<SalesRepCarrierHistoryRowViewModel>(
                    items.Select(x => new SalesRepCarrierHistoryRowViewModel
                    {
                        Carrier = x
                    }));
        }

        private void AddCarrierHistoryCarrier()
        {
            // Recreates the collection if it was set to null, so the Add below has a target.
            CarrierHistoryRows ??= new ObservableRangeCollection<SalesRepCarrierHistoryRowViewModel>();
            // The new row has no carrier. Save drops it if it is still empty.
            CarrierHistoryRows.Add(new SalesRepCarrierHistoryRowViewModel());
        }

        private void RemoveCarrierHistoryCarrier(SalesRepCarrierHistoryRowViewModel row)
        {
            // A null parameter leaves the rows unchanged.
            if (row == null)
            {
                return;
            }

            CarrierHistoryRows.Remove(row);
        }

        private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
        {
            // Only active carriers are searched. The name and paging come from the filter.
            var carriers = await _carrierService.Search(new CarrierFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                ActiveState = ActiveState.ActiveOnly
            });

            // A Skip of zero starts a new search and replaces the list, which raises the property
            // change. Later pages append to the existing list.
            if (filter.Skip == 0)
            {
                AvailableCarriers = new ObservableRangeCollection<CarrierDto>(carriers);
            }
            else
            {
                AvailableCarriers.AddRange(carriers);
            }

            // Returns true when this page held any carriers. The other search handlers follow the
            // same pattern.
            return carriers.Any();
        }

        private async void ValidateNameUnique()
        {
            // An empty name skips the server call and counts as unique, leaving the Required rule
            // to report it.
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
                Validate(() => Name);
                RaiseCanExecuteChanged();
                return;
            }
            // Passes the current Id, which is null for a new record, along with the name.
            IsNameUnique = await _salesRepresentativeService.NameUnique(Id, Name);
            Validate(() => Name);
            // Refreshes command availability after validation changes.
            RaiseCanExecuteChanged();
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // The vendor filter is built from the filter's name part through FromNameFilter.
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));
            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }
            return vendors.Any();
        }

        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            // Unlike the vendor and carrier searches, this forwards ordering and the Query text as
            // well.
            var users = await _userService.Search(new UserFilter
            {
                Name = filter.Search,
                Take = filter.Take,
                Skip=filter.Skip,
                OrderDirection = filter.OrderDirection,
                OrderBy = filter.OrderBy,
                Query = filter.Query,
            });
            if (filter.Skip == 0)
            {
                Users = new ObservableRangeCollection<UserModel>(users);
            }
            else
            {
                Users.AddRange(users);
            }
            return users.Any();
        }

        private async void AddNewVendor(string vendorName)
        {
            var selectedVendor = await VendorHelper.CreateNewVendor(vendorName);
            _selectedVendor = selectedVendor;
            // The vendor list is cleared so it holds only the newly created vendor, which is
            // selected without a search.
            _vendors.Clear();
            _vendors.Add(_selectedVendor);
            RaisePropertyChanged(() => SelectedVendor);
        }

        private async void AddNewUser(string vendorName)
        {
            // The new user is selected but is not added to Users.
            var newUser = await UsersHelper.CreateNewUser(vendorName);
            _selectedUser = newUser;
            RaisePropertyChanged(() => SelectedUser);
        }

        private async Task<bool> SearchAccountByName(SearchFilterModel filter)
        {
            // Searches through the chart-of-account provider with the filter passed unchanged.
            var accounts = await _chartOfAccountProvider.SearchByName(filter);
            if (filter.Skip == 0)
            {
                Accounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
            }
            else
            {
                Accounts.AddRange(accounts);
            }
            return accounts.Any();
        }
        #endregion
    }
}
