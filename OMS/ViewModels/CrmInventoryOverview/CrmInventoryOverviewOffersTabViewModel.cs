/*
 * Drives the offers tab of the inventory overview: it lists inventory offers, loads the lookup
 * lists the filter panel picks from, and keeps a customers sub-view model in step with the
 * selected offer. Initialization loads brands, categories, departments and sales reps, sets the
 * "all cut-off dates" flag and only then subscribes to selection changes, which `DestroyInternal`
 * undoes. Before each search `ApplySearchParams` copies the chosen filter values into `Filter`,
 * and each result DTO is wrapped in a freshly resolved item view model. The first selection change
 * initializes the customers view model and later ones refresh it.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter.Crm;
using OMS.Remote;
using OMS.Remote.Services.Crm;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Crm.Inventory;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.CrmInventoryOverview
{
    public class CrmInventoryOverviewOffersTabViewModel : ListViewModel<CRMInventoryOfferListItemDto, CRMInventoryOfferFilter, CRMInventoryOverviewOfferListItemViewModel>
    {
        /// <summary>
        /// Backs `ParentViewModel`; the getter returns null while no parent has been assigned.
        /// </summary>
        private WeakReferenceEx<CrmInventoryOverviewViewModel> _parentViewModel;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        private readonly SalesRepresentativeService _salesRepresentativeService;

        #region Lists and fields

        /// <summary>
        /// `Brands`, `Categories`, `Departments` and `SalesReps` hold every option loaded in
        /// `InitializeInternal`; the `Selected*` collections hold the user's picks and stay null
        /// until bound or reset by `ClearFilter`.
        /// </summary>
        private ObservableCollection<BrandDto> _brands;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<NameDto> _departments;
        private ObservableCollection<NameDto> _salesReps;
        private ObservableCollection<NameDto> _selectedDepartments;
        private ObservableCollection<NameDto> _selectedSalesReps;
        private ObservableCollection<BrandDto> _selectedBrands;
        private ObservableCollection<NameDescriptionDto> _selectedCategories;
        private string _description;
        private bool _onlyInStock;
        private bool _includingIncomingPo;
        /// <summary>
        /// The cut-off-date flags have no public setters, so they change only through these fields,
        /// and each change needs an explicit `RaisePropertyChanged` to reach the view.
        /// </summary>
        private bool _showCutOfDateSelectedAll;
        private bool _showCutOfDateToday;
        private bool _showCutOfDateTomorrow;
        private bool _showCutOfDateWeek;
        private bool _showCutOfDateMonth;
        private bool _showCutOfDateRange;
        private DateRange _cutOfDateRange;

        /// <summary>
        /// The customers view model is injected and handed this tab as its parent, so it can reach
        /// back to this tab's state.
        /// </summary>
        public CrmInventoryOverviewOffersTabViewModel(NavigationManager navigationManager, 
            Messenger messenger,
            ViewParams viewParams,
            BrandService brandService,
            CategoryService categoryService,
            DepartmentService departmentService,
            SalesRepresentativeService salesRepresentativeService,
            CRMInventoryService crmInventoryService,
            CrmInventoryOverviewOffersCustomersViewModel customersViewModel) 
            : base(viewParams, crmInventoryService, navigationManager, messenger)
        {
            _brandService = brandService;
            _categoryService = categoryService;
            _departmentService = departmentService;
            _salesRepresentativeService = salesRepresentativeService;
            CustomersViewModel = customersViewModel;
            CustomersViewModel.ParentViewModel = this;
        }

        #endregion
        public CrmInventoryOverviewViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CrmInventoryOverviewViewModel>(value);
        }

        public CrmInventoryOverviewOffersCustomersViewModel CustomersViewModel { get; set; }
        public ObservableCollection<BrandDto> Brands { get => _brands; set => SetProperty(() => Brands, ref _brands, value); }
        public ObservableCollection<NameDescriptionDto> Categories { get => _categories; set => SetProperty(() => Categories, ref _categories, value); }
        public ObservableCollection<NameDto> Departments { get => _departments; set => SetProperty(() => Departments, ref _departments, value); }
        public ObservableCollection<NameDto> SalesReps { get => _salesReps; set => SetProperty(() => SalesReps, ref _salesReps, value); }
        public ObservableCollection<BrandDto> SelectedBrands { get => _selectedBrands; set => SetProperty(() => SelectedBrands, ref _selectedBrands, value); }
        public ObservableCollection<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set => SetProperty(() => SelectedCategories, ref _selectedCategories, value); }
        public ObservableCollection<NameDto> SelectedDepartments { get => _selectedDepartments; set => SetProperty(() => SelectedDepartments, ref _selectedDepartments, value); }
        public string Description { get => _description; set => SetProperty(() => Description, ref _description, value); }
        public ObservableCollection<NameDto> SelectedSalesReps { get => _selectedSalesReps; set => SetProperty(() => SelectedSalesReps, ref _selectedSalesReps, value); }
        public bool OnlyInStock { get => _onlyInStock; set => SetProperty(() => OnlyInStock, ref _onlyInStock, value); }
        public bool IncludingIncomingPo { get => _includingIncomingPo; set => SetProperty(() => IncludingIncomingPo, ref _includingIncomingPo, value); }
        public bool ShowCutOfDateSelectedAll { get => _showCutOfDateSelectedAll; }
        public bool ShowCutOfDateToday { get => _showCutOfDateToday; }
        public bool ShowCutOfDateTomorrow { get => _showCutOfDateTomorrow; }
        public bool ShowCutOfDateWeek { get => _showCutOfDateWeek; }
        public bool ShowCutOfDateMonth { get => _showCutOfDateMonth; }
        public bool ShowCutOfDateRange { get => _showCutOfDateRange; }
        /// <summary>
        /// True only for a non-null, non-empty range: with a null range `!null` is null and `null
        /// == true` is false; with `IsEmpty` false it gives `!false == true`.
        /// </summary>
        public bool CanShowCutOfDateRange => !CutOfDateRange?.IsEmpty == true;
        public DateRange CutOfDateRange { get => _cutOfDateRange; }

        /// <summary>
        /// Lazy iterator, so the item view models are built only as the results are enumerated, and
        /// each DTO gets its own resolved instance.
        /// </summary>
        protected override IEnumerable<CRMInventoryOverviewOfferListItemViewModel> MapSearchResultToItems(IEnumerable<CRMInventoryOfferListItemDto> items)
        {
            foreach (var x in items)
            {
                var viewModel = DependencyLocatorBase.Resolve<CRMInventoryOverviewOfferListItemViewModel>();
                viewModel.Model = x;
                // Customers are joined one per line with duplicate names removed, e.g. "A", "B",
                // "A" gives "A\nB"; with null or no customers `CustomerDisplayNames` keeps its
                // default.
                if (x.Customers?.Count> 0)
                {
                    viewModel.CustomerDisplayNames = String.Join("\n", x.Customers.Select(c=> c.ExtendedName).Distinct());
                }
                yield return viewModel;
            }
        }

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await base.RefreshDataInternal(externalRefresh);
            // Cleared after the reload so that no row from the previous result set stays selected.
            SelectedModel = null;
        }

        /// <summary>
        /// Each id list keeps only entries that have an Id, e.g. brands with Ids 3, null and 7 give
        /// [3, 7]. A null selection sends a null list, while an empty selection sends an empty one.
        /// </summary>
        protected override void ApplySearchParams()
        {
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.ItemDescription = Description;
            Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.SalesRepresentativeIds = SelectedSalesReps?.Where(x=>x.Id.HasValue).Select(x=>x.Id.Value).ToList();
            Filter.OnlyInStock = OnlyInStock;
            Filter.IncludeIncomingPO = IncludingIncomingPo;
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The four lookups are awaited one after another; if any of them throws, the handler
            // below is never subscribed.
            await base.InitializeInternal();
            var brands = await _brandService.GetAll();
            Brands = new ObservableCollection<BrandDto>(brands);
            var categories = await _categoryService.GetAll(false, false);
            Categories = new ObservableCollection<NameDescriptionDto>(categories);
            // `Take = int.MaxValue` asks for every department in a single page rather than the
            // search's default page size.
            var departments = await _departmentService.Search(new SearchFilterModel { Take = int.MaxValue });
            Departments = new ObservableCollection<NameDto>(departments);
            var reps = await _salesRepresentativeService.GetAll();
            SalesReps = new ObservableCollection<NameDto>(reps);
            // Set through the field without notification, so the view picks up the default from
            // its first binding read.
            _showCutOfDateSelectedAll = true;
            // Subscribed last, so no selection change triggers the customers view model before the
            // lookups exist.
            SelectedModelChanged += SelectedModel_Changed;
            return true;
        }

        /// <summary>
        /// Removes the handler added in `InitializeInternal` before base teardown runs.
        /// </summary>
        protected override void DestroyInternal()
        {
            SelectedModelChanged -= SelectedModel_Changed;
            base.DestroyInternal();
        }
        private void SelectedModel_Changed(object sender, EventArgs e)
        {
            // An uninitialized customers view model is initialized instead of refreshed; the
            // return keeps the same change from also starting a refresh. Both tasks are
            // fire-and-forget through `Forget`, so this handler neither waits for them nor sees
            // their results.
            if(!CustomersViewModel.IsInitialized)
            {
                CustomersViewModel.Initialize().Forget();
                return;
            }
            CustomersViewModel.RefreshData().Forget();
        }

        private async Task RecheckCutOfDateFilter(bool skipCalcSelectAll = false)
        {
            if(!skipCalcSelectAll)
            {
                _showCutOfDateSelectedAll = !ShowCutOfDateToday && !ShowCutOfDateTomorrow && !ShowCutOfDateWeek && !ShowCutOfDateMonth && (CutOfDateRange == null || CutOfDateRange.IsEmpty || !ShowCutOfDateRange);
                RaisePropertyChanged(() => ShowCutOfDateSelectedAll, force: true);
            }
            if(ShowCutOfDateSelectedAll)
            {
                _showCutOfDateToday = false;
                _showCutOfDateTomorrow = false;
                _showCutOfDateWeek = false;
                _showCutOfDateMonth = false;
                _showCutOfDateRange = false;
                RaisePropertyChanged(()=> ShowCutOfDateToday, force:true);
                RaisePropertyChanged(()=> ShowCutOfDateTomorrow, force:true);
                RaisePropertyChanged(()=> ShowCutOfDateWeek, force:true);
                RaisePropertyChanged(()=> ShowCutOfDateMonth, force:true);
                RaisePropertyChanged(()=> ShowCutOfDateRange, force:true);
            }
            await Search(true);
        }
        /// <summary>
        /// Writes the backing fields directly so no per-property notification fires mid-reset; one
        /// `RaisePropertiesChanged` call follows and then a reload.
        /// </summary>
        protected override async Task ClearFilter()
        {
            _onlyInStock = false;
            _includingIncomingPo = false;
            _description = null;
            // The selections become new empty collections rather than null, so the next search
            // sends empty id lists.
            _selectedBrands = new ObservableCollection<BrandDto>();
            _selectedCategories = new ObservableCollection<NameDescriptionDto>();
            _selectedDepartments = new ObservableCollection<NameDto>();
            _showCutOfDateToday = false;
            _showCutOfDateTomorrow = false;
            _showCutOfDateWeek = false;
            _showCutOfDateMonth = false;
            _showCutOfDateSelectedAll = true;
            // With the range set to null, `CanShowCutOfDateRange` turns false.
            _cutOfDateRange = null;
            _showCutOfDateRange = false;
            _selectedSalesReps = new ObservableCollection<NameDto>();
            RaisePropertiesChanged();
            await RefreshData();
        }
    }
}
