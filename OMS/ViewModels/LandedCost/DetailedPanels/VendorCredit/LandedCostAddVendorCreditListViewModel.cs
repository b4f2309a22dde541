/*
 * Lists vendor credits that can be picked for a landed cost. Search filters are copied into a
 * LandedCostVendorCreditFilter each time a search runs, and results are paged 100 at a time.
 * Initialization loads company settings first, since they decide whether brand and category lists
 * are fetched, then loads every label. Each returned DTO becomes a row resolved from the
 * dependency container and linked back to this list. After a fresh, non-appended load, SelectAll
 * is recomputed and the parent is told to re-check its commands. A document-delete message reruns
 * the search, and the vendor and warehouse lookups page their choices by Skip.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Label;
using OMS.Models.Shared.VendorCredit.LandedCost;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.VendorCredit;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;

namespace OMS.ViewModels.LandedCost.DetailedPanels.VendorCredit
{
    public class LandedCostAddVendorCreditListViewModel : ListViewModel<LandedCostVendorCreditOrderListItemDto, LandedCostVendorCreditFilter, LandedCostAddVendorCreditListItemViewModel>
    {
        private string _number;
        private Shared.Common.DateRange.DateRange _returnDateRange;
        private VendorListDto _selectedVendor;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _selectedWarehouse;
        private string _referenceNumber;
        private ObservableCollection<BrandDto> _brands;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<BrandDto> _selectedBrands;
        private ObservableCollection<NameDescriptionDto> _selectedCategories;
        private ObservableRangeCollection<NameDto> _labels;
        private List<NameDto> _selectedLabels;
        private readonly VendorService _vendorService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly LabelService _labelService;
        private readonly UserSettings _userSettings;
        private readonly WarehouseService _warehouseService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// Weak, so the list does not keep its hosting panel alive; the getter returns null once
        /// the parent is gone.
        /// </summary>
        private WeakReferenceEx<BaseViewModel> _parentViewModel;
        /// <summary>
        /// Written only by ClearFilter and ActionAfterLoad; SelectAll exposes it read-only.
        /// </summary>
        private bool _selectAll;

        /// <summary>
        /// Only LandedCostService is handed to the base list; the other services fill filter
        /// choices or open documents from here.
        /// </summary>
        public LandedCostAddVendorCreditListViewModel(
            LandedCostService landedCostService,
            NavigationManager navigationManager,
            VendorService vendorService, Messenger messenger, ViewParams viewParams,
            BrandService brandService, CategoryService categoryService,
            CompanySettingsProvider companySettingsProvider, ITransactionNavigationHelper transactionNavigationHelper, LabelService labelService,
            UserSettings userSettings, WarehouseService warehouseService) : base(viewParams, landedCostService, navigationManager, messenger)
        {
            _vendorService = vendorService;
            _brandService = brandService;
            _categoryService = categoryService;
            _companySettingsProvider = companySettingsProvider;
            _transactionNavigationHelper = transactionNavigationHelper;
            _userSettings = userSettings;
            _warehouseService = warehouseService;
            _labelService = labelService;
        }

        #region COMMANDS

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);

        public DelegateCommand OpenVendorCreditCommand => GetCommand<DelegateCommand, long?>(() => OpenVendorCreditCommand, OpenVendorCredit);

        #endregion

        #region NOTIFY PROPERTIES

        public BaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
        }

        public bool SelectAll => _selectAll;

        public string Number
        {
            get => _number;
            set { _number = value; RaisePropertyChanged(() => Number); }
        }

        public Shared.Common.DateRange.DateRange ReturnDateRange
        {
            get => _returnDateRange;
            set { _returnDateRange = value; RaisePropertyChanged(() => ReturnDateRange); }
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set { _vendors = value; RaisePropertyChanged(() => Vendors); }
        }

        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); }
        }

        public ObservableCollection<BrandDto> Brands
        {
            get => _brands;
            set { _brands = value; RaisePropertyChanged(() => Brands); }
        }
        
        public ObservableCollection<NameDescriptionDto> Categories
        {
            get => _categories;
            set { _categories = value; RaisePropertyChanged(() => Categories); }
        }

        public ObservableCollection<BrandDto> SelectedBrands
        {
            get => _selectedBrands;
            set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); }
        }

        public ObservableCollection<NameDescriptionDto> SelectedCategories
        {
            get => _selectedCategories;
            set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); }
        }

        public ObservableRangeCollection<NameDto> Labels
        {
            get => _labels;
            set { _labels = value; RaisePropertyChanged(() => Labels); }
        }

        public List<NameDto> SelectedLabels
        {
            get => _selectedLabels;
            set { _selectedLabels = value; RaisePropertyChanged(() => SelectedLabels); }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }

        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); }
        }

        /// <summary>
        /// Stored on UserSettings instead of a field, so the value is read back from the user's
        /// settings each time.
        /// </summary>
        public bool ViewAll
        {
            get => _userSettings.ViewAll;
            set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value, false, false);
        }
        
        public string ReferenceNumber
        {
            get => _referenceNumber;
            set { _referenceNumber = value; RaisePropertyChanged(() => ReferenceNumber); }
        }
        
        #endregion
        
        #region PROPERTIES
        
        /// <summary>
        /// Set from company settings in InitializeInternal, which raises the change for these plain
        /// auto-properties by hand.
        /// </summary>
        public bool UseBrands { get; set; }
        
        public bool UseCategories { get; set; }
        
        public override string NoItemsMessage => Resources.Dictionary.l_ordersNotFound;
        
        /// <summary>
        /// Page size: each search requests at most 100 credits.
        /// </summary>
        protected override long Take => 100;
        
        #endregion

        #region METHODS

        protected override IEnumerable<LandedCostAddVendorCreditListItemViewModel> MapSearchResultToItems(IEnumerable<LandedCostVendorCreditOrderListItemDto> items)
        {
            // The Select is lazy, so rows are resolved when the base class enumerates the result,
            // not at this call.
            return items.Select(x =>
            {
                LandedCostAddVendorCreditListItemViewModel item = DependencyLocatorBase.DependencyContainer.Resolve<LandedCostAddVendorCreditListItemViewModel>();
                item.ParentViewModel = this;
                item.Model = x;
                // Not awaited: the row is returned and shown while its own initialization may
                // still be running.
                item.Initialize().Forget();
                return item;
            });
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Base initialization runs first; the company settings load follows it.
            await base.InitializeInternal();
            var settings = await _companySettingsProvider.Get();
            UseBrands = settings.VendorUseBrands;
            RaisePropertyChanged(() => UseBrands);
            UseCategories = settings.VendorUseCategories;
            RaisePropertyChanged(() => UseCategories);
            // When the setting is off, Brands is never assigned and stays null; the same holds for
            // Categories below.
            if (UseBrands)
            {
                var brands = await _brandService.GetAll();
                Brands = new ObservableCollection<BrandDto>(brands);
            }

            if (UseCategories)
            {
                var categories = await _categoryService.GetAll(false, false);
                Categories = new ObservableCollection<NameDescriptionDto>(categories);
            }
            // Skip 0 with Take int.MaxValue requests all labels in one call, and labels load
            // whatever the settings say.
            var labels = await _labelService.Search(new LabelFilter() { Skip = 0, Take = int.MaxValue });
            Labels = new ObservableRangeCollection<NameDto>(labels);
            return true;
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.Number = Number;
            // Unset choices become null filter values; for example, no vendor picked gives a null
            // VendorId.
            Filter.VendorId = SelectedVendor?.Id;
            Filter.ViewAll = ViewAll;
            Filter.WarehouseId = SelectedWarehouse?.Id;
            Filter.ReferenceNumber = ReferenceNumber;
            Filter.ReturnDateFrom = ReturnDateRange?.StartDate;
            Filter.ReturnDateTo = ReturnDateRange?.EndDate;
            // Entries without an Id are dropped, so brands with Ids 3, null and 7 give [3, 7]. A
            // null SelectedBrands gives a null list, whereas after ClearFilter it gives an empty
            // one.
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.LabelIds = SelectedLabels?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        }

        protected override async Task ClearFilter()
        {
            Number = null;
            ReferenceNumber = null;
            SelectedVendor = null;
            SelectedWarehouse = null;
            ReturnDateRange = null;
            // Selections reset to empty collections rather than null, so the next search sends
            // empty Id lists.
            SelectedBrands = new ObservableCollection<BrandDto>();
            SelectedCategories = new ObservableCollection<NameDescriptionDto>();
            SelectedLabels = new List<NameDto>();
            // SelectAll has no setter, so it is cleared through the field and announced by name.
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
            // The reset filter is searched at once, so the list reloads with the cleared values.
            await Search(true);
        }

        protected override Task<bool> InitColumnPicker()
        {
            // No column picker is set up; this reports success at once.
            return Task.FromResult(true);
        }

        protected override void AttachEvents()
        {
            base.AttachEvents();
            // The delete message carries an id, but DeleteCredit ignores it and reruns the whole
            // search.
            Messenger.Register<long?>(EventMessageTypes.COMMISSION_REPORTABLE_TRANSACTION_DOCUMENT_DELETE, DeleteCredit, this);
        }

        protected override async Task ActionAfterLoad(bool concat)
        {
            await base.ActionAfterLoad(concat);
            // Only a replaced page recomputes SelectAll; an appended page leaves it as it was.
            if (!concat)
            {
                // The Count check matters because All is true on an empty list. For example, 0
                // rows give false, 3 rows all ticked give true, and 3 rows with one unticked give
                // false.
                _selectAll = Items.All(x => x.Selected) && Items.Count > 0;
                RaisePropertyChanged(() => SelectAll);
            }
            // Runs after appended loads too, so the parent's commands follow the current rows.
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        private void DeleteCredit(long? id)
        {
            // Fire-and-forget; the handler returns before the new results arrive.
            Search().Forget();
        }
        
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));
            // Skip 0 starts a new lookup and replaces the vendor list; any later page is appended
            // to it.
            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }
            // Reports whether this page returned any vendors.
            return vendors.Any();
        }
        
        private void OpenVendorCredit(long? vendorCreditId)
        {
            // There is nothing to open without an id.
            if (vendorCreditId is null) return;
            _transactionNavigationHelper.OpenTransaction(Shared.Common.Enums.BusinessObjectType.VendorCredit, vendorCreditId);
        }
        
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // Materialized once, so AddRange and Any below read the same results without
            // enumerating the search result again.
            var warehouses = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                Warehouses.AddRange(warehouses);
            }
            // Reports whether this page returned any warehouses.
            return warehouses.Any();
        }

        #endregion
    }
}
