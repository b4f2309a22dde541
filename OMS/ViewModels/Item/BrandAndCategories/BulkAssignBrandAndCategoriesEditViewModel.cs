/*
 * A side panel that assigns or removes brands, categories, item classes, a department and a split
 * carrier for a batch of selected items in one request. InitData takes the selected items as its
 * parameter and loads the full brand, category and item-class lists. Departments and carriers
 * arrive only through paged search commands. The add-new commands open edit dialogs and feed the
 * created entry back into the lists or the selection. Save and UnAssign each ask for a yes/no
 * confirmation, then send one model built from the current selections to the item service. Closing
 * the panel resets the selections.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Item.BrandAndCategories
{
    public class BulkAssignBrandAndCategoriesEditViewModel : DetailedPanelViewModel
    {
        #region Fields

        private readonly ItemService _itemService;
        private ObservableCollection<ItemListModel> _selectedItems;
        private readonly BrandService _brandService;
        private readonly ItemClassService _itemClassService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        private readonly CarrierService _carrierService;
        private readonly NavigationExplorer _navigationExplorer;

        /// <summary>
        /// ParentViewModel reads Target through a null-conditional, so it is null until assigned.
        /// The only use guards for that null.
        /// </summary>
        private WeakReferenceEx<ItemEditViewModel> _parentViewModel;

        private ObservableCollection<OMS.Models.Shared.Dictionaries.Brand.BrandDto> _brands;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<OMS.Models.Shared.Dictionaries.Brand.BrandDto> _selectedBrands;
        private ObservableCollection<NameDescriptionDto> _selectedCategories;
        private NameDto _selectedDepartment;
        private ObservableRangeCollection<NameDto> _departments;
        private CarrierDto _selectedSplitCarrier;
        private ObservableRangeCollection<CarrierDto> _splitCarriers;
        private ObservableCollection<NameDescriptionDto> _itemClasses;
        private ObservableCollection<NameDescriptionDto> _selectedItemClasses;

        #endregion

        #region Constructors

        public BulkAssignBrandAndCategoriesEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ItemService itemService,
            BrandService brandService, CategoryService categoryService, DepartmentService departmentService, CarrierService carrierService, NavigationExplorer navigationExplorer,
            ItemClassService itemClassService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
            _brandService = brandService;
            _categoryService = categoryService;
            _departmentService = departmentService;
            _carrierService = carrierService;
            _navigationExplorer = navigationExplorer;
            _itemClassService = itemClassService;
        }

        #endregion

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDepartmentsByNameCommand, SearchDepartments);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchSplitCarriersByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSplitCarriersByNameCommand, SearchSplitCarriers);
            }
        }

        public DelegateCommand AddNewDepartmentCommand
        {
            get
            {
                // The add-new commands take the text the user typed as their string parameter and
                // pass it on to the matching dialog.
                return GetCommand<DelegateCommand, string>(() => AddNewDepartmentCommand, AddNewDepartment);
            }
        }

        public SimpleAsyncDelegateCommand UnAssignCommand
        {
            get
            {
                // UnAssign shares the CanSave predicate, so it is enabled under the same condition
                // as saving.
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => UnAssignCommand, UnAssign, CanSave);
            }
        }

        public DelegateCommand AddNewBrandCommand
        {
            get
            {
                return GetCommand<DelegateCommand, string>(() => AddNewBrandCommand, AddNewBrand);
            }
        }

        public DelegateCommand AddNewCategoryCommand
        {
            get
            {
                return GetCommand<DelegateCommand, string>(() => AddNewCategoryCommand, AddNewCategory);
            }
        }

        public DelegateCommand AddNewItemClassCommand
        {
            get
            {
                return GetCommand<DelegateCommand, string>(() => AddNewItemClassCommand, AddNewItemClass);
            }
        }

        #endregion

        #region Properties

        public ObservableCollection<ItemListModel> SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            set { SetProperty(() => SelectedItems, ref _selectedItems, value); }
        }

        public ItemEditViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
            }
        }

        public ObservableCollection<OMS.Models.Shared.Dictionaries.Brand.BrandDto> Brands
        {
            get
            {
                return _brands;
            }
            set { SetProperty(() => Brands, ref _brands, value); }
        }

        public ObservableCollection<NameDescriptionDto> Categories
        {
            get
            {
                return _categories;
            }
            set { SetProperty(() => Categories, ref _categories, value); }
        }

        public ObservableCollection<OMS.Models.Shared.Dictionaries.Brand.BrandDto> SelectedBrands
        {
            get
            {
                return _selectedBrands;
            }
            set { SetProperty(() => SelectedBrands, ref _selectedBrands, value); }
        }

        public ObservableCollection<NameDescriptionDto> SelectedCategories
        {
            get
            {
                return _selectedCategories;
            }
            set { SetProperty(() => SelectedCategories, ref _selectedCategories, value); }
        }

        public NameDto SelectedDepartment
        {
            get
            {
                return _selectedDepartment;
            }
            set { SetProperty(() => SelectedDepartment, ref _selectedDepartment, value); }
        }

        public ObservableRangeCollection<NameDto> Departments
        {
            get
            {
                return _departments;
            }
            set { SetProperty(() => Departments, ref _departments, value); }
        }

        public CarrierDto SelectedSplitCarrier
        {
            get
            {
                return _selectedSplitCarrier;
            }
            set { SetProperty(() => SelectedSplitCarrier, ref _selectedSplitCarrier, value); }
        }

        public ObservableRangeCollection<CarrierDto> SplitCarriers
        {
            get
            {
                return _splitCarriers;
            }
            set { SetProperty(() => SplitCarriers, ref _splitCarriers, value); }
        }

        public ObservableCollection<NameDescriptionDto> ItemClasses
        {
            get
            {
                return _itemClasses;
            }
            set { SetProperty(() => ItemClasses, ref _itemClasses, value); }
        }

        public ObservableCollection<NameDescriptionDto> SelectedItemClasses
        {
            get
            {
                return _selectedItemClasses;
            }
            set { SetProperty(() => SelectedItemClasses, ref _selectedItemClasses, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Also asks the parent to re-evaluate its own commands, so controls outside this panel
        /// follow changes to this panel's state. When there is no parent, only the base runs.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();

            ParentViewModel?.RaiseCanExecuteChangedParentViewModel();
        }

        /// <summary>
        /// Text of the resource entry with this key; the key itself when no entry has that name.
        /// </summary>
        private static string Translate(string key)
        {
            return OMS.Resources.Dictionary.ResourceManager.GetString(key) ?? key;
        }

        /// <summary>
        /// Nothing is sent if the user answers no. Entries without an Id are dropped from each
        /// list. For example, selected items with ids 5, null and 9 give ItemIds [5, 9]. With no
        /// department or carrier chosen, the matching id is sent as null. SelectedItems and the
        /// three selection collections must be non-null, because Where is called on each of them.
        /// </summary>
        protected override async Task Save()
        {
            if (!await new OMS.ViewModels.Core.Helpers.MessageDialog().ShowYesNoQuestion(Translate("ItemBulkAssignBrandAndCategoriesEditUnsavedMessageQuestion"), Translate("ItemActionQuestionTitle")))
            {
                return;
            }

            var filter = new OMS.Models.Shared.Item.AssignBrandAndCategoriesModel
            {
                ItemIds = SelectedItems.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                BrandIds = SelectedBrands.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CategoryIds = SelectedCategories.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                DepartmentId = SelectedDepartment?.Id,
                SplitCarrierId = SelectedSplitCarrier?.Id,
                ItemClassIds = SelectedItemClasses.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList()
            };

            await _itemService.AssignBrandAndCategories(filter);
        }

        /// <summary>
        /// Builds the same model as Save, including dropping entries without an Id, but sends it to
        /// the unassign endpoint and uses its own confirmation text.
        /// </summary>
        private async Task UnAssign()
        {
            if (!await new OMS.ViewModels.Core.Helpers.MessageDialog().ShowYesNoQuestion(Translate("ItemBulkAssignBrandAndCategoriesEditUnAssignMessageQuestion"), Translate("ItemActionQuestionTitle")))
            {
                return;
            }

            var filter = new OMS.Models.Shared.Item.AssignBrandAndCategoriesModel
            {
                ItemIds = SelectedItems.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                BrandIds = SelectedBrands.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CategoryIds = SelectedCategories.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                DepartmentId = SelectedDepartment?.Id,
                SplitCarrierId = SelectedSplitCarrier?.Id,
                ItemClassIds = SelectedItemClasses.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList()
            };

            await _itemService.UnAssignBrandAndCategories(filter);
        }

        /// <summary>
        /// param must be a sequence of ItemListModel, because it is cast directly and any other
        /// type throws. A null param leaves every list untouched. The three lookups run one after
        /// another, each awaited, inside one Wait(true)/Wait(false) pair.
        /// </summary>
        protected override async Task InitData(object param)
        {
            if (param != null)
            {
                // The items are copied into a new collection, so later changes to the caller's
                // sequence do not reach this panel.
                SelectedItems = new ObservableCollection<ItemListModel>((IEnumerable<ItemListModel>)param);

                Wait(true);

                var brands = await _brandService.GetAll();
                Brands = new(brands);

                var categories = await _categoryService.GetAll(false, false);
                Categories = new(categories);

                var itemClasses = await _itemClassService.GetAll();
                ItemClasses = new(itemClasses);

                Wait(false);
            }
        }

        /// <summary>
        /// Backing fields are written directly, skipping SetProperty, so one RaisePropertyChanged
        /// call follows. The selections become new empty collections rather than null, which the
        /// Where calls in Save and UnAssign rely on.
        /// </summary>
        protected override void ClearDataInternal()
        {
            _selectedBrands = new();
            _selectedCategories = new();
            _selectedItemClasses = new();
            _selectedDepartment = null;
            _selectedSplitCarrier = null;
            RaisePropertyChanged();
        }

        protected override void ClosePanel()
        {
            // The base close runs first, then ClearData.
            base.ClosePanel();
            ClearData();
        }

        /// <summary>
        /// Maps the generic search filter onto a CarrierFilter limited to active carriers. It uses
        /// the same paging rule as departments: Skip 0 replaces SplitCarriers, and a later Skip
        /// appends to the existing list, which must already exist. It returns true when the page
        /// was non-empty.
        /// </summary>
        private async Task<bool> SearchSplitCarriers(SearchFilterModel filter)
        {
            var result = await _carrierService.Search(new CarrierFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                ActiveState = ActiveState.Active
            });

            if (filter.Skip == 0)
            {
                SplitCarriers = new ObservableRangeCollection<CarrierDto>(result);
            }
            else
            {
                SplitCarriers.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Skip 0 replaces Departments with the first page. Any later Skip appends and needs
        /// Departments to be non-null already. The return value is true while pages still contain
        /// results.
        /// </summary>
        private async Task<bool> SearchDepartments(SearchFilterModel filter)
        {
            var result = await _departmentService.Search(filter);

            if (filter.Skip == 0)
            {
                Departments = new ObservableRangeCollection<NameDto>(result);
            }
            else
            {
                Departments.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Clears Id and stores the typed text under AddNewSearch in the shared ViewParams before
        /// opening the dialog. A created brand goes to the top of Brands but is not selected, and a
        /// null result changes nothing. Wait(true) and Wait(false) surround the dialog call.
        /// </summary>
        private void AddNewBrand(string name)
        {
            Wait(true);

            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var brand = _navigationExplorer.ShowBrandEditDialog().GetOutputResult<BrandDto>();
            if (brand != null)
            {
                Brands.Insert(0, brand);
            }

            Wait(false);
        }

        private void AddNewCategory(string name)
        {
            Wait(true);

            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            // The created category is read as a CategoryDto and inserted into a NameDescriptionDto
            // collection, so it becomes the first entry in Categories.
            var category = _navigationExplorer.ShowCategoryEditDialog().GetOutputResult<OMS.Models.Shared.Dictionaries.Category.CategoryDto>();
            if (category != null)
            {
                Categories.Insert(0, category);
            }

            Wait(false);
        }

        /// <summary>
        /// Unlike the other add-new handlers, this one does not use Wait. It checks HasOutputResult
        /// instead of comparing with null, and it makes the new department the current selection
        /// rather than inserting it into Departments.
        /// </summary>
        private void AddNewDepartment(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var dialogResult = _navigationExplorer.ShowDepartmentEditDialog();
            if (dialogResult.HasOutputResult<NameDto>())
            {
                SelectedDepartment = dialogResult.GetOutputResult<NameDto>();
            }
        }

        /// <summary>
        /// Works like AddNewBrand: ViewParams is primed with a cleared Id and the typed text, and a
        /// non-null result is inserted at the top of ItemClasses without being selected.
        /// </summary>
        private void AddNewItemClass(string name)
        {
            Wait(true);

            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var itemClass = _navigationExplorer.ShowItemClassEditDialog().GetOutputResult<NameDescriptionDto>();
            if (itemClass != null)
            {
                ItemClasses.Insert(0, itemClass);
            }

            Wait(false);
        }

        #endregion
    }
}
