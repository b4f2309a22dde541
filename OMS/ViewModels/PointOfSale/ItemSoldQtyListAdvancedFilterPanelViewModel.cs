/*
 * Edits a private copy of the item-sold-quantity filter in an advanced filter panel and hands the
 * result back to the owning list view model. InitData clones the incoming filter and loads the
 * department, item class, brand and category lists the panel offers. The Selected* and flag
 * properties read straight through to that cloned model. Save copies the chosen entries' ids into
 * the model, updates the parent's caption and filter, runs the parent's search and closes the
 * panel. ParentViewModel must be assigned before Save, ClearFilter or RefreshAll run, because each
 * of them dereferences it.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.SaleOrder.PointOfSale;
using SearchFilterModel = OMS.Domain.Models.Filter.SearchFilterModel;

namespace OMS.ViewModels.PointOfSale
{
    public class ItemSoldQtyListAdvancedFilterPanelViewModel : DetailedPanelViewModel<ItemSoldQtyFilter>
    {
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly ItemClassService _itemClassService;
        private readonly DepartmentService _departmentService;

        /// <summary>
        /// On reload these lists are replaced by new instances rather than refilled.
        /// SearchDepartmentsFilterByName can also append to _departments.
        /// </summary>
        private ObservableCollection<BrandDto> _brands;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<NameDescriptionDto> _itemClasses;
        private ObservableRangeCollection<NameDto> _departments;

        public ItemSoldQtyListAdvancedFilterPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            BrandService brandService,
            CategoryService categoryService,
            ItemClassService itemClassService,
            DepartmentService departmentService
            ) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _brandService = brandService;
            _categoryService = categoryService;
            _itemClassService = itemClassService;
            _departmentService = departmentService;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsFilterByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDepartmentsFilterByNameCommand, SearchDepartmentsFilterByName);

        public DelegateCommand ClearFilterCommand => GetCommand<DelegateCommand>(() => ClearFilterCommand, ClearFilter);

        public DelegateCommand RefreshAllCommand => GetCommand<DelegateCommand>(() => RefreshAllCommand, RefreshAll);

        public ItemSoldQtyListViewModel ParentViewModel { get; set; }

        public ObservableCollection<BrandDto> Brands => _brands;

        public BrandDto SelectedBrand => Model.SelectedBrand;

        public ObservableCollection<NameDescriptionDto> Categories => _categories;

        public NameDescriptionDto SelectedCategory => Model.SelectedCategory;

        public ObservableCollection<NameDescriptionDto> ItemClasses => _itemClasses;

        public NameDescriptionDto SelectedItemClass => Model.SelectedItemClass;

        public string ManufacturingNumber => Model.ManufacturingNumber;

        public string Description => Model.Description;

        public ObservableRangeCollection<NameDto> Departments => _departments;

        public NameDto SelectedDepartment => Model.SelectedDepartment;

        public bool WithNoItemClass => Model.WithNoItemClass;

        public bool WithNoBrand => Model.WithNoBrand;

        public bool WithNoCategory => Model.WithNoCategory;

        public bool WithNoDepartment => Model.WithNoDepartment;

        public bool WithNoVendor => Model.WithNoVendor;

        public bool ViewAllItems => Model.ViewAllItems;

        public bool ViewSoldOnlyItems => Model.ViewSoldOnlyItems;

        public bool ViewUnsoldOnlyItems => Model.ViewUnsoldOnlyItems;

        /// <summary>
        /// Recomputed from the model on every read, so it reflects edits made since the panel was
        /// opened.
        /// </summary>
        public int AdvancedFilterCount => Model.CountPropertiesWithValues();

        protected async override Task<bool> InitializeInternal()
        {
            // Starts from an empty filter so that Model is set before base initialization runs and
            // before InitData supplies the real one.
            Model = new ItemSoldQtyFilter();

            await base.InitializeInternal();

            return true;
        }

        protected override async Task InitData(object param)
        {
            // Any other parameter type leaves the current model and all four lists as they were.
            if (param is ItemSoldQtyFilter filter)
            {
                // The panel works on a deep clone, so edits made here do not reach the parent's
                // filter unless Save hands a copy back.
                var clonedObject = filter.DeepClone();
                Model = clonedObject;
                Model.WithNoVendor = clonedObject.WithNoVendor;

                // Skip = 0 with Take = int.MaxValue requests every department in one call. The
                // four lists are fetched one after another, not in parallel.
                var departments = await _departmentService.Search(
                    new SearchFilterModel
                    {
                        Skip = 0,
                        Take = int.MaxValue,
                    }
                );
                _departments = new ObservableRangeCollection<NameDto>(departments);

                var itemClasses = await _itemClassService.GetAll();
                _itemClasses = new ObservableCollection<NameDescriptionDto>(itemClasses);

                var brands = await _brandService.GetAll();
                _brands = new ObservableCollection<BrandDto>(brands);

                var categories = await _categoryService.GetAll(false, false);
                _categories = new ObservableCollection<NameDescriptionDto>(categories);
                // Raised once, after all four collections have been reassigned.
                RaisePropertyChanged();
            }
        }

        protected override void ClearDataInternal()
        {
            RaisePropertyChanged();
        }

        protected override async Task Save()
        {
            // Ids are copied from the selected entries before the count and the clone below are
            // taken. An empty selection sets the id to null.
            Model.BrandId = SelectedBrand?.Id;
            Model.CategoryId = SelectedCategory?.Id;
            Model.ItemClassId = SelectedItemClass?.Id;
            Model.DepartmentId = SelectedDepartment?.Id;
            // A count of 0 gives the plain caption "Advanced Filter", and a count of 3 gives
            // "Advanced Filter (3)".
            ParentViewModel.AdvancedFilterCount = AdvancedFilterCount == 0 ? "Advanced Filter" : $"Advanced Filter ({AdvancedFilterCount})";
            // The parent gets its own deep clone, so later edits in this panel cannot change the
            // filter it searches with.
            ParentViewModel.Filter = ((ItemSoldQtyFilter)Model).DeepClone();
            
            // The panel closes only after the parent's search completes. If the search throws,
            // ClosePanel is not reached.
            await ParentViewModel.Search();
            ClosePanel();
        }

        /// <summary>
        /// Rebuilds the category list, restricted to the selected department and brand; each is
        /// sent as a one-element id list when it has an id. The selected category is dropped if the
        /// new list no longer contains its id, so a selected category 7 that is missing from the
        /// results becomes null.
        /// </summary>
        private async Task UpdateCategories()
        {
            CategoriesFilter filter = new CategoriesFilter
            {
                Skip = 0,
                Take = int.MaxValue
            };

            if (SelectedDepartment?.Id.HasValue == true)
            {
                filter.SelectedDepartments = new List<long>() { SelectedDepartment.Id.Value };
            }

            if (SelectedBrand?.Id.HasValue == true)
            {
                filter.SelectedBrands = new List<long>() { SelectedBrand.Id.Value };
            }

            var categories = await _categoryService.Search(filter);
            _categories = new ObservableCollection<NameDescriptionDto>(categories);
            Model.SelectedCategory = categories.Any(c => c.Id == SelectedCategory?.Id) ? SelectedCategory : null;
            RaisePropertyChanged(() => SelectedCategory);
        }

        /// <summary>
        /// Queries brands restricted to the selected department. The selected brand is kept only if
        /// its id is among the results; when no brand is selected, nothing is reset.
        /// </summary>
        private async Task UpdateBrands()
        {
            BrandsFilter filter = new BrandsFilter
            {
                Skip = 0,
                Take = int.MaxValue
            };

            if (SelectedDepartment?.Id.HasValue == true)
            {
                filter.SelectedDepartments = new List<long>() { SelectedDepartment.Id.Value };
            }

            var brands = await _brandService.Search(filter);

            if (SelectedBrand != null)
            {
                Model.SelectedBrand = brands.Any(b => b.Id == SelectedBrand?.Id) ? SelectedBrand : null;
            }

            RaisePropertyChanged(() => SelectedBrand);
        }

        /// <summary>
        /// Ignores the caller's paging and always asks for every department matching the search
        /// text. When the caller's Skip is 0, the list is replaced by a new instance, which is why
        /// Departments is raised. Any other Skip appends the results to the existing list. Returns
        /// true when at least one department was found.
        /// </summary>
        private async Task<bool> SearchDepartmentsFilterByName(SearchFilterModel filter)
        {
            SearchFilterModel searchFilter = new SearchFilterModel
            {
                Search = filter.Search,
                Skip = 0,
                Take = int.MaxValue
            };
            var result = await _departmentService.Search(searchFilter);
            if (filter.Skip == 0)
            {
                _departments = new ObservableRangeCollection<NameDto>(result);
                RaisePropertyChanged(() => Departments);
            }
            else
            {
                Departments.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Resets every filter field to its default, where only sold items are shown. It then
        /// applies the result at once through Save, which also closes the panel.
        /// </summary>
        private void ClearFilter()
        {
            Model.ManufacturingNumber = null;
            Model.Description = null;
            Model.SelectedBrand = null;
            Model.SelectedCategory = null;
            Model.SelectedDepartment = null;
            Model.SelectedItemClass = null;
            Model.WithNoItemClass = false;
            Model.WithNoBrand = false;
            Model.WithNoCategory = false;
            Model.WithNoDepartment = false;
            Model.WithNoVendor = false;
            Model.ViewAllItems = false;
            Model.ViewSoldOnlyItems = true;
            Model.ViewUnsoldOnlyItems = false;
            RaisePropertyChanged();
            // Forget starts Save without awaiting it, so ClearFilter returns before the parent
            // search finishes and does not observe its exceptions.
            Save().Forget();
        }

        /// <summary>
        /// Reruns the parent's search with the filter it already holds. Unsaved edits in this panel
        /// are not applied.
        /// </summary>
        private void RefreshAll()
        {
            ParentViewModel.Search().Forget();
        }

    }
}
