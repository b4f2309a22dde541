/*
 * Drives the searchable, selectable list of order checklists. Initialization loads every brand and
 * category into the filter option lists before the base list initializes. Each search copies the
 * name and the selected brand and category Ids into the filter, and results are wrapped in item
 * view models that have this list as their parent. The list reloads whenever an
 * OrderChecklistChanged message arrives and stops listening when destroyed. The SelectAll flag
 * drives both the select-all checkbox and deletion, where it switches from deleting one checklist
 * to deleting all of them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.OrderChecklist
{
    public class OrderChecklistListViewModel : ListViewModel<OrderChecklistDto, OrderChecklistFilter, OrderChecklistListItemViewModel>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly OrderChecklistService _orderChecklistService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        /// <summary>
        /// CheckSelectAll also writes this field directly, so that the items' own selection is not
        /// rewritten.
        /// </summary>
        private bool _selectAll;
        private string _filterName;

        #region FilterFields

        /// <summary>
        /// Brands and Categories hold the full option lists, while the Selected lists hold the
        /// user's picks and feed ApplySearchParams.
        /// </summary>
        private List<BrandDto> _brands;
        private List<BrandDto> _selectedBrands;
        private List<NameDescriptionDto> _categories;
        private List<NameDescriptionDto> _selectedCategories;

        #endregion

        public OrderChecklistListViewModel(ViewParams viewParams,
                                           OrderChecklistService service,
                                           ColumnSelectorViewModel columnSelector,
                                           NavigationManager navigationManager,
                                           Messenger messenger,
                                           NavigationExplorer navigationExplorer,
                                           MessageDialog messageDialog,
                                           OrderChecklistService orderChecklistService,
                                           BrandService brandService,
                                           CategoryService categoryService) : base(viewParams, service, navigationManager, messenger)
        {
            ColumnSelector = columnSelector;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _orderChecklistService = orderChecklistService;
            _brandService = brandService;
            _categoryService = categoryService;
        }

        public string FilterName
        {
            get => _filterName;
            set
            {
                _filterName = value;
                RaisePropertyChanged(() => FilterName);
            }
        }

        public List<BrandDto> Brands
        {
            get => _brands;
            set
            {
                _brands = value;
                RaisePropertyChanged(() => Brands);
            }
        }

        public List<BrandDto> SelectedBrands
        {
            get => _selectedBrands;
            set
            {
                _selectedBrands = value;
                RaisePropertyChanged(() => SelectedBrands);
            }
        }

        public List<NameDescriptionDto> Categories
        {
            get => _categories;
            set
            {
                _categories = value;
                RaisePropertyChanged(() => Categories);
            }
        }

        public List<NameDescriptionDto> SelectedCategories
        {
            get => _selectedCategories;
            set
            {
                _selectedCategories = value;
                RaisePropertyChanged(() => SelectedCategories);
            }
        }

        /// <summary>
        /// Setting the flag pushes the same value onto every current item, so ticking selects all
        /// rows and unticking clears them.
        /// </summary>
        public bool SelectAll
        {
            get => _selectAll;
            set
            {
                _selectAll = value;

                foreach(var item in Items)
                    item.Selected = value;

                RaisePropertyChanged(() => SelectAll);
            }
        }

        /// <summary>
        /// Recomputes the flag from the items without going through the setter, which would
        /// otherwise overwrite each item's Selected. An empty list gives true, since All holds for
        /// no items. Three items with two of them selected give false.
        /// </summary>
        public void CheckSelectAll()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll, false);
        }

        #region Overrides

        protected override void AttachEvents()
        {
            base.AttachEvents();

            // Any change to a checklist elsewhere triggers a reload, and DestroyInternal removes
            // this registration.
            Messenger.Register<OrderChecklistDto>(EventMessageTypes.OrderChecklistChanged, AddedNewModel, this);
        }

        private void AddedNewModel(OrderChecklistDto obj)
        {
            // The refresh is started without being awaited because the message handler is
            // synchronous.
            RefreshData().Forget();
        }

        protected override async Task<bool> InitializeInternal()
        {
            //Load filters
            var brands = (await _brandService.GetAll()).ToList();
            Brands = new List<BrandDto>(brands);

            List<NameDescriptionDto> categories = (await _categoryService.GetAllShort(false)).ToList();
            Categories = new List<NameDescriptionDto>(categories);
            
            return await base.InitializeInternal();
        }

        protected override void ApplySearchParams()
        {
            // The base prepares the filter first, and this list then adds its own criteria. Null
            // selections leave the Id lists null, and Ids without values are skipped.
            base.ApplySearchParams();

            Filter.Name = FilterName;
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        }

        protected override async Task<bool> InitColumnPicker()
        {
            // Four columns are built, each from a fresh container resolve, and the set is
            // registered under the "OrderChecklistColumns" key.
            var columns = new List<ColumnSelectorItemViewModel>();

            var index = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            index.Map("Title", true);
            columns.Add(index);

            index = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            index.Map("Brands", true);
            columns.Add(index);

            index = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            index.Map("Categories", true);
            columns.Add(index);

            index = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            index.Map("Order Types", true);
            columns.Add(index);

            return await ColumnSelector.Init(columns, "OrderChecklistColumns", true);
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            // This matches the registration in AttachEvents, so a destroyed list no longer reloads
            // on changes.
            Messenger.Unregister(EventMessageTypes.OrderChecklistChanged, this);
        }

        protected override IEnumerable<OrderChecklistListItemViewModel> MapSearchResultToItems(IEnumerable<OrderChecklistDto> items)
        {
            foreach (var item in items)
            {
                // Because of yield return, each item view model is created only as the result is
                // enumerated, and each one gets this list as its parent.
                var viewModel = DependencyLocatorBase.Resolve<OrderChecklistListItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = item;
                yield return viewModel;
            }
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowOrderChecklistEdit();
        }

        protected override async Task ClearFilter()
        {
            // The fields are reset directly and each change notification is raised once
            // afterwards. The list then reloads, so ApplySearchParams sends a null name and empty
            // Id lists.
            _filterName = null;
            _selectedBrands = new List<BrandDto>();
            _selectedCategories = new List<NameDescriptionDto>();

            RaisePropertyChanged(() => FilterName);
            RaisePropertyChanged(() => SelectedBrands);
            RaisePropertyChanged(() => SelectedCategories);

            await RefreshData();
        }
        
        protected override async Task Delete()
        {
            // With SelectAll set, deletion ignores the selected row. After confirmation, every
            // checklist is removed through DeleteAll, and if that succeeds the owning view is
            // closed with Result true. A declined question or a failed delete returns without any
            // further change.
            if(SelectAll)
            {
                var dialogResult = await _messageDialog.ShowQuestionAsync("Warning", "Do you want to delete all checklists");
                if (!dialogResult)
                    return;

                var deleteResult = await _orderChecklistService.DeleteAll();
                if(!deleteResult) return;

                NavigationManager.CloseOwnerByViewModel(this, new OMS.View.Core.Models.CloseParameter { Result = true });
                return;
            }

            // Otherwise the selected checklist is deleted by Id when there is one, and the base
            // Delete runs in either case.
            if (SelectedModel?.Id != null)
                await _orderChecklistService.DeleteById(SelectedModel.Id.Value);
            await base.Delete();
        }
        #endregion
    }
}
