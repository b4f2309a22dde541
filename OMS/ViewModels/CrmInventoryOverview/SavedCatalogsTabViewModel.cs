/*
 * Drives the saved-catalogs tab: a list of offer catalogs with filters for name, status, brand,
 * archived state and creation date. The bound filter properties only hold UI state until
 * ApplySearchParams copies them into Filter. The items that come back are wrapped one by one in
 * SavedCatalogListItemViewModel. The total, active and archived counts are computed from the
 * loaded Items. They are re-announced whenever that collection changes. Opening a selected row
 * puts its Id into ViewParams and shows the detail window through the navigation manager.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.OfferCatalog;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter.Crm;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Crm.Inventory;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.CrmInventoryOverview
{
    public partial class SavedCatalogsTabViewModel : ListViewModel<OfferCatalogListItemDto, OfferCatalogFilter, SavedCatalogListItemViewModel>
    {
        /// <summary>
        /// Resolved from the container when the field is initialized, so the container must already
        /// be configured when this view model is constructed.
        /// </summary>
        private readonly BrandService _brandService = DependencyLocatorBase.DependencyContainer.Resolve<BrandService>();

        /// <summary>
        /// Held weakly so the tab does not keep its parent alive; ParentViewModel returns null if
        /// it was never set or has been collected.
        /// </summary>
        private WeakReferenceEx<CrmInventoryOverviewViewModel> _parentViewModel;

        private ObservableCollection<NameDto> _selectedStatusesFilter = [];

        private ObservableCollection<BrandDto> _brands = [];
        private ObservableCollection<BrandDto> _selectedBrandsFilter = [];

        private string _name;
        private bool _includeArchived;
        private DateRange _createDateRange;

        /// <summary>
        /// Builds nine columns in display order and hands them to ColumnSelector under the key
        /// "SavedCatalogsList". ColumnSelector is set in the constructor, so it is available here.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            void addColumn(string key)
            {
                var col = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                col.Map(key, true);
                columns.Add(col);
            }
            addColumn("Name");
            addColumn("Status");
            addColumn("Item Count");
            addColumn("Brand");
            addColumn("Created By");
            addColumn("Created Date");
            addColumn("Last Modified");
            addColumn("Last Refreshed");
            addColumn("Notes");

            return await ColumnSelector.Init(columns, "SavedCatalogsList", true);
        }

        public CrmInventoryOverviewViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CrmInventoryOverviewViewModel>(value);
        }


        // ---- Status filter ----
        public ObservableCollection<NameDto> Statuses { get; } =
        [
            new NameDto
            {
                // Status ids are the enum values cast to long, so the ids that ApplySearchParams
                // sends as StatusIds match OfferCatalogStatus.
                Id = (long)OfferCatalogStatus.Active,
                Name = "Active"
            },
            new NameDto
            {
                Id = (long)OfferCatalogStatus.Archived,
                Name = "Archived"
            }
        ];

        public ObservableCollection<NameDto> SelectedStatusesFilter
        {
            get => _selectedStatusesFilter;
            set
            {
                _selectedStatusesFilter = value;
                RaisePropertyChanged(() => SelectedStatusesFilter);
            }
        }


        // ---- Live counts of the loaded result set ----
        public int TotalCount => Items?.Count ?? 0;
        /// <summary>
        /// These counts re-enumerate Items on every read and cover only the rows currently loaded.
        /// For example, with three rows, two Active and one Archived, the results are 3, 2 and 1.
        /// </summary>
        public int ActiveCount => Items?.Count(x => x.Status == OfferCatalogStatus.Active) ?? 0;
        public int ArchivedCount => Items?.Count(x => x.Status == OfferCatalogStatus.Archived) ?? 0;

        /// <summary>
        /// The count properties have no setters, so their change notifications are raised here;
        /// InitializeInternal calls this from Items.CollectionChanged.
        /// </summary>
        private void RaiseCountChanges()
        {
            RaisePropertyChanged(() => TotalCount);
            RaisePropertyChanged(() => ActiveCount);
            RaisePropertyChanged(() => ArchivedCount);
        }


        // ---- Brand filter ----
        public ObservableCollection<BrandDto> Brands
        {
            get => _brands;
            set
            {
                _brands = value;
                RaisePropertyChanged(() => Brands);
            }
        }

        public ObservableCollection<BrandDto> SelectedBrandsFilter
        {
            get => _selectedBrandsFilter;
            set
            {
                _selectedBrandsFilter = value;
                RaisePropertyChanged(() => SelectedBrandsFilter);
            }
        }


        // ---- Name filter ----
        public string Name { get => _name; set { _name = value; RaisePropertyChanged(() => Name); } }


        // ---- Include archived toggle ----
        public bool IncludeArchived { get => _includeArchived; set { _includeArchived = value; RaisePropertyChanged(() => IncludeArchived); } }


        // ---- Create date range ----
        public DateRange CreateDateRange { get => _createDateRange; set { _createDateRange = value; RaisePropertyChanged(() => CreateDateRange); } }


        /// <summary>
        /// This is a lazy iterator: each DTO gets its own container-resolved item view model only
        /// as the sequence is enumerated.
        /// </summary>
        protected override IEnumerable<SavedCatalogListItemViewModel> MapSearchResultToItems(IEnumerable<OfferCatalogListItemDto> items)
        {
            foreach (var dto in items)
            {
                var model = DependencyLocatorBase.Resolve<SavedCatalogListItemViewModel>();
                model.Model = dto;
                yield return model;
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // The handler attaches to the Items instance that exists after base initialization, so
            // any add, remove or reset re-announces all three counts.
            Items.CollectionChanged += (_, _) => RaiseCountChanges();

            // Load the brand dictionary for the filter bar
            var brands = await _brandService.GetAll();
            Brands = new ObservableCollection<BrandDto>(brands);

            return true;
        }


        protected override void ApplySearchParams()
        {
            Filter.Name = Name;
            // Selected entries with a null Id are skipped. A null selection collection yields a
            // null list rather than an empty one.
            Filter.StatusIds = SelectedStatusesFilter?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();
            Filter.IncludeArchived = IncludeArchived;
            Filter.BrandIds = SelectedBrandsFilter?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();
            // When no range is chosen, both bounds become null through the null-conditional
            // access.
            Filter.CreateDateFrom = CreateDateRange?.StartDate;
            Filter.CreateDateTo = CreateDateRange?.EndDate;
        }


        protected override async Task ClearFilter()
        {
            // The name, archived flag and date range are reset through their backing fields, so
            // they raise no change notification of their own. The two collections go through their
            // setters and each raises its own notification. The RaisePropertiesChanged call
            // afterward then covers the field-only resets.
            _name = null;
            SelectedStatusesFilter = new ObservableCollection<NameDto>();
            _includeArchived = false;
            SelectedBrandsFilter = new ObservableCollection<BrandDto>();
            _createDateRange = null;
            RaisePropertiesChanged();

            // The search reruns with the cleared values, so the list does not keep showing
            // filtered results.
            await RefreshData();
        }


        protected override void ShowEditDialog()
        {
            // The edit action opens the catalog detail window in place of an edit dialog.
            OpenCatalogDetail();
        }

        public SavedCatalogsTabViewModel(MireDex.Client.Utils.ViewParams viewParams, OMS.Remote.Services.Crm.OfferCatalogService service,
            OMS.ViewModels.Core.Navigation.NavigationManager navigationManager, OMS.Utils.Helpers.Messenger.Messenger messenger, ColumnSelectorViewModel columnSelector)
            : base(viewParams, service, navigationManager, messenger)
        {
            ColumnSelector = columnSelector;
        }

        /// <summary>
        /// Opens the selected catalog in its detail window.
        /// </summary>
        private void OpenCatalogDetail()
        {
            // The pattern binds a non-null Id, so the method does nothing when there is no
            // selection or when the selected row has no Id.
            if (SelectedModel?.Id is not { } id)
            {
                return;
            }

            // The Id is written into the shared ViewParams before ShowMdi. The window title falls
            // back to "Saved Catalog" when the name is blank or whitespace.
            ViewParams["Id"] = id;
            NavigationManager.ShowMdi<OMS.UserControls.CrmInventoryOverview.SavedCatalogDetailWindow>(
                string.IsNullOrWhiteSpace(SelectedModel.Name) ? "Saved Catalog" : $"Catalog: {SelectedModel.Name}");
        }

    }
}
