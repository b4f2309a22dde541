/*
 * Backs the carrier edit form: it loads a CarrierDto by the Id passed in view params, exposes its
 * fields for binding, and checks the name against the server on load and on each edit. Three paged
 * search commands fill the vendor, selling-item and freight-account lists; a search with Skip 0
 * replaces a list and any later page is appended to it. Saving sends the model to the carrier
 * service, swaps in the returned copy and posts AddedCarrier, to which CarrierListViewModel
 * answers with a reload.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Validation;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Remote.Services;
using Filter = OMS.Models.Shared.Base.Filter;

namespace OMS.ViewModels.Dictionary.Carrier
{
    /// <summary>
    /// Edit screen for one carrier; the properties mirror Model and the three search
    /// commands feed its vendor, selling-item and freight-account pickers.
    /// </summary>
    public class CarrierEditViewModel : EditViewModel<CarrierDto>
    {
        private readonly CarrierService _carrierService;
        private readonly VendorService _vendorService;
        private readonly ItemService _itemService;
        private readonly ChartOfAccountService _chartOfAccountService;
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// Set by ValidateNameUnique and named by the ServerUniqueRule on Name through
        /// IsUniqueProperty; as a bool it starts false until the first check finishes.
        /// </summary>
        private bool _isNameUnique;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private ObservableRangeCollection<SellingItemModel> _items;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _freightChartOfAccounts;

        public CarrierEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger, CarrierService carrierService, VendorService vendorService, ItemService itemService, ChartOfAccountService chartOfAccountService, CompanySettingsProvider companySettingsProvider) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _carrierService = carrierService;
            _vendorService = vendorService;
            _itemService = itemService;
            _chartOfAccountService = chartOfAccountService;
            _companySettingsProvider = companySettingsProvider;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
        {
            get => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
        {
            get => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByName);
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchAccountsByNameCommand
        {
            get => GetAsyncCommand(() => SearchAccountsByNameCommand, SearchAccountByName);
        }

        public bool IsNameUnique { get => _isNameUnique; set { _isNameUnique = value; RaisePropertyChanged(); } }

        /// <summary>
        /// The Order values rank the checks: required (0), server uniqueness (1), at most 50
        /// characters (2). For an empty name ValidateNameUnique sets IsNameUnique to true, so the
        /// uniqueness rule does not add a second error beside the required one.
        /// </summary>
        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, ErrorMessage = "Name is not unique.", IsUniqueProperty = nameof(IsNameUnique))]
        [StringLengthRule(50, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                // The new value is stored first because ValidateNameUnique reads it back through
                // the getter when it queries the server.
                ValidateNameUnique();
            }
        }
        /// <summary>
        /// These read-only properties pass Model's values through; no setter for them exists in
        /// this class.
        /// </summary>
        public decimal? MarkupPercent => Model.MarkupPercent;
        public string TrackingLink => Model.TrackingLink;
        public bool Default => Model.Default;
        public bool IsInactive => Model.IsInactive;

        public CarrierType CarrierType => Model.Type;

        public string CarrierGroupName => Model.CarrierGroupName;

        /// <summary>Drives the read-only group label's visibility in the view.</summary>
        public bool HasCarrierGroup => !string.IsNullOrEmpty(Model.CarrierGroupName);

        public VendorListDto Vendor => Model.Vendor;
        public SellingItemModel SelectedItem => Model.Item;
        public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set { _vendors = value; RaisePropertyChanged(); } }
        public ObservableRangeCollection<SellingItemModel> Items { get => _items; set { _items = value; RaisePropertyChanged(); } }
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> FreightChartOfAccounts { get => _freightChartOfAccounts; set { _freightChartOfAccounts = value; RaisePropertyChanged(); } }
        public ChartOfAccountShortInfoDto SelectedFreightChartOfAccount => Model.FreightChartOfAccount;

        /// <summary>
        /// Passed to VendorBaseFilter.FromNameFilter on every vendor search; nothing in this class
        /// assigns it, and a null value is handed on as is.
        /// </summary>
        public long? FreightCompanyVendorTypeId { get; set; }
        
        protected override void InitViewParamsInternal()
        {
            // A missing Id leaves Id null, which InitializeInternal takes as a new carrier and
            // NameUnique receives as null.
            Id = ViewParams.Get<long?>(nameof(Id));
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Only an existing carrier is fetched; with no Id, Model is left as it is.
            if (Id.HasValue)
                Model = await _carrierService.Get(Id.Value);

            await base.InitializeInternal();
            // Runs after base initialization so the form opens with the stored name already
            // checked instead of waiting for the first edit.
            ValidateNameUnique();

            return true;
        }
        
        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The returned DTO replaces Model, so what the server stored is what the form shows
            // and what the message carries.
            CarrierDto result = await _carrierService.Save(Model);
            
            Model = result;
            // The carrier list reloads when it receives this message.
            Messenger.Send(EventMessageTypes.AddedCarrier, Model);

            return true;
        }

        private async void ValidateNameUnique()
        {
            // Empty or null names skip the server call and count as unique, leaving the error to
            // RequiredRule.
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
            }
            else
            {
                // The carrier's own Id goes along with the name; for a new carrier it is null.
                IsNameUnique = await _carrierService.NameUnique(Id, Name);
            }

            // Validation is rerun after IsNameUnique changes so the uniqueness rule sees the fresh
            // answer, and RaiseCanExecuteChanged lets commands requery whether they can run.
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }
        
        /// <summary> Search for items by name. </summary>
        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            IList<SellingItemModel> vendors = await _itemService.Search(
                new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
                {
                    // filtered by UoM type
                    UomType = UnitOfMeasureBusinessObjectType.SellingItem
                }
            );

            // Paging: Skip 0 starts a fresh list, e.g. Skip 0 Take 20 replaces Items with the
            // first 20 hits and Skip 20 Take 20 appends the next ones; an appended page relies on
            // an earlier Skip 0 call having created Items.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(vendors);
            }
            else
            {
                Items.AddRange(vendors);
            }

            // True when this page had at least one hit; an empty page returns false.
            return vendors.Any();
        }

        /// <summary> Search for vendors by name. </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // ActiveState.All lets inactive vendors appear in the picker as well as active ones.
            IList<VendorListDto> vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.All, null, FreightCompanyVendorTypeId));

            // Same paging rule as SearchItemsByName: Skip 0 replaces Vendors, any other Skip
            // appends to it.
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
        
        /// <summary> Search for accounts by name. </summary>
        private async Task<bool> SearchAccountByName(SearchFilterModel filter)
        {
            // The filter carries only the search text and the paging values from the picker.
            IList<ChartOfAccountShortInfoDto> accounts = await _chartOfAccountService.SearchByNameWithTypes(new ChartOfAccountFilter()
            {
                Name = filter.Search,
                Take = filter.Take,
                Skip = filter.Skip
            });

            if (filter.Skip == 0)
            {
                FreightChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
            }
            else
            {
                FreightChartOfAccounts.AddRange(accounts);
            }

            // Reports whether this page returned any accounts.
            return accounts.Any();
        }
    }
}
