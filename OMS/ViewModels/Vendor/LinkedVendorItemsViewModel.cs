/*
 * Backs an editable grid of the items linked to one vendor. Search results from the list base are
 * turned into row view models in MapSearchResultToItems, and the list is padded with blank rows
 * for new entries. Unsaved work lives in two lists: rows with edits or new links, and the models
 * of rows the user unassigned. GetModel packs both lists into one save model. Unassigning, bulk
 * item creation, list-wide discount, quote requests and Excel import all change Items and those
 * two lists. The parent VendorManagementViewModel supplies the vendor Id and must be set before
 * searching, saving or running most commands, since several of them read it without a null check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.ExcelModels.VendorItem;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Navigation;
using OMS.Quoting.Navigation.Models;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.DetailedPanels;

namespace OMS.ViewModels.Vendor
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// The base class runs the searches with a VendorItemFilterModel, passes the
    /// LinkedItemVendorModel results to MapSearchResultToItems, and keeps the resulting rows in
    /// Items.
    /// </summary>
    public class LinkedVendorItemsViewModel : ListViewModel<LinkedItemVendorModel, VendorItemFilterModel, LinkedVendorItemViewModel>
    {
        private readonly VendorService _vendorService;
        private readonly VendorItemsService _vendorItemsService;
        private readonly QuotingNavigationExplorer _quotingNavigationExplorer;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly IExcelHelper _excelHelper;
        private readonly MessageDialog _messageDialog;
        private readonly ItemService _itemService;
        private readonly DepartmentService _departmentService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private ObservableRangeCollection<NameDto> _departments;
        private NameDto _selectedDepartment;

        /// <summary>
        /// ActionAfterLoad tops the number of blank rows in Items up to this count. It adds only
        /// the shortfall and never removes extra blanks.
        /// </summary>
        private const int EmptyLinesCount = 35;
        /// <summary>
        /// Holds the models of unassigned rows until the save. Their ItemIds become
        /// UnassignedItemIds in GetModel. MapSearchResultToItems uses them to hide matching search
        /// results, and UploadExcel refuses to run while this list is non-empty.
        /// </summary>
        private readonly List<LinkedItemVendorModel> _unassignedItems = new List<LinkedItemVendorModel>();
        /// <summary>
        /// Holds the rows whose Models go into the save. MapSearchResultToItems reuses these
        /// instances in place of fresh ones, so a new search does not drop unsaved edits.
        /// </summary>
        private readonly List<LinkedVendorItemViewModel> _editedAndNewItems = new List<LinkedVendorItemViewModel>();
        
        private string _name;
        private string _description;
        private decimal? _discount;
        private bool _showOnlyUnlinked;
        private bool _selectAll;
        /// <summary>
        /// Stored in a WeakReferenceEx, so this view model does not hold its parent through a plain
        /// field.
        /// </summary>
        private WeakReferenceEx<VendorManagementViewModel> _parentViewModel;
        private bool _supportTax;
        private IList<ItemPriceHistoryDto> _priceHistory;
        private bool _showPriceHistoryPanel;
        private bool _isPriceHistoryLoading;
        private bool _noOtherPriceHistory;
        private bool _noCurrentPriceHistory;
        private IList<LinkedItemVendorModel> _linkedItems;
        private LinkedItemVendorModel _selectedLinkedItem;
        private ObservableCollection<ItemPriceHistoryDto> _otherPriceHistory;
        private ObservableCollection<ItemPriceHistoryDto> _currentPriceHistory;
        
        public LinkedVendorItemsViewModel(ViewParams viewParams, VendorItemsService vendorItemsService, NavigationManager navigationManager, Messenger messenger, 
            VendorService vendorService, QuotingNavigationExplorer quotingNavigationExplorer, ItemService itemService, DepartmentService departmentService, 
            NavigationExplorer navigationExplorer, IExcelHelper excelHelper, MessageDialog messageDialog, CompanySettingsProvider companySettingsProvider, 
            ITransactionNavigationHelper transactionNavigationHelper) 
            : base(viewParams, vendorItemsService, navigationManager, messenger)
        {
            _vendorService = vendorService;
            _vendorItemsService = vendorItemsService;
            _quotingNavigationExplorer = quotingNavigationExplorer;
            _navigationExplorer = navigationExplorer;
            _excelHelper = excelHelper;
            _messageDialog = messageDialog;
            _companySettingsProvider = companySettingsProvider;
            _itemService = itemService;
            _departmentService = departmentService;
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        /// <summary>
        /// Feeds the department picker. Each run replaces Departments with the latest search
        /// result.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDepartmentsByNameCommand, SearchDepartmentsByName);
        
        /// <summary>
        /// Shares its handler and guard with DeleteItemCommand, so both commands do exactly the
        /// same thing.
        /// </summary>
        public DelegateCommand UnassignItemCommand =>
            GetCommand(() => UnassignItemCommand, UnassignItem, CanUnasignItem);

        public SimpleAsyncDelegateCommand CreateItemsCommand =>
            GetAsyncCommand(() => CreateItemsCommand, CreateItems, CanCreateItems);

        public DelegateCommand DeleteItemCommand =>
            GetCommand(() => DeleteItemCommand, UnassignItem, CanUnasignItem);

        public SimpleAsyncDelegateCommand CheckQuotePricesCommand =>
            GetAsyncCommand(() => CheckQuotePricesCommand, CheckQuotePrices, CanCheckQuotePrices);

        public SimpleAsyncDelegateCommand UploadExcelCommand =>
            GetAsyncCommand(() => UploadExcelCommand, UploadExcel);

        public SimpleAsyncDelegateCommand ApplyDiscountCommand =>
            GetAsyncCommand(() => ApplyDiscountCommand, ApplyDiscount, CanApplyDiscount);

        public bool ShowOnlyUnlinkedItems => _showOnlyUnlinked;

        public bool SelectAll => _selectAll;

        public VendorManagementViewModel ParentViewModel
        {
            // Returns null when no parent has been assigned.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<VendorManagementViewModel>(value);
        }

        /// <summary>
        /// Rebuilt on every read. It returns Items itself when the unlinked filter is off and a
        /// separate copy when it is on.
        /// </summary>
        public ObservableRangeCollection<LinkedVendorItemViewModel> FilteredItems => UpdateFilteredItems();

        /// <summary>
        /// Setting the name does not start a search. The value reaches the filter on the next
        /// ApplySearchParams.
        /// </summary>
        public string Name { get => _name; set { _name = value; RaisePropertyChanged(() => Name); } }

        public bool SupportTax
        {
            get => _supportTax;
            private set => SetPropertyValue(ref _supportTax, value);
        }

        public string Description => _description;

        public decimal? Discount { get => _discount; set { _discount = value; RaisePropertyChanged(() => Discount); } }

        public ObservableRangeCollection<NameDto> Departments
        {
            get => _departments;
            private set => SetPropertyValue(ref _departments, value);
        }

        public NameDto SelectedDepartment { get => _selectedDepartment; set { _selectedDepartment = value; RaisePropertyChanged(() => SelectedDepartment); } }

        public override string NoItemsMessage => Dictionary.l_itemsNotFound;

        /// <summary>
        /// Yields each model's Id, not its ItemId as GetModel does. The query is lazy, so it
        /// reflects later changes to the list.
        /// </summary>
        public IEnumerable<long?> GetUnassignedIds()
        {
            return _unassignedItems.Select(x => x.Id);
        }

        /// <summary>
        /// Runs validation on every row, blank rows included. Only non-blank rows decide the
        /// result, so a list holding only blank rows counts as valid.
        /// </summary>
        public bool IsValid()
        {
            foreach (var emptyModel in Items)
            {
                emptyModel.Validate(() => emptyModel.SelectedLinkedItemVendorModel);
            }

            return Items.Where(c => !c.IsEmptyItem).All(c => !c.HasErrors);
        }

        /// <summary>
        /// Reads ParentViewModel.Id without a null check, so a parent must be set. Discount is the
        /// list-level value, separate from each row's own discount.
        /// </summary>
        public LinkedVendorItemsSaveModel GetModel()
        {
            var models = _editedAndNewItems.Select(c => c.Model);

            return new LinkedVendorItemsSaveModel
            {
                VendorId = ParentViewModel.Id,
                Discount = Discount,
                UnassignedItemIds = _unassignedItems.Select(c => c.ItemId).ToArray(),
                Items = models.ToArray()
            };
        }

        /// <summary>
        /// Runs after the base has filled its parameters, so these vendor and UI values win. A null
        /// department leaves DepartmentId null.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.VendorId = ParentViewModel.Id;
            Filter.Name = Name;
            Filter.Description = Description;
            Filter.DepartmentId = SelectedDepartment?.Id; 
        }

        /// <summary>
        /// Writes the backing fields directly and raises each change by hand, then searches again.
        /// Pending edits and unassignments are kept.
        /// </summary>
        protected override async Task ClearFilter()
        {
            _name = null;
            RaisePropertyChanged(() => Name);

            _description = null;
            RaisePropertyChanged(() => Description);

            _selectedDepartment = null;
            RaisePropertyChanged(() => SelectedDepartment);

            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            await Search(true);
        }

        /// <summary>
        /// A fresh load (concat false) clears every row, blanks included, so ActionAfterLoad
        /// rebuilds the blanks afterwards. A concat load keeps the current rows.
        /// </summary>
        protected override async Task ActionBeforeLoad(bool concat)
        {
            if (!concat)
            {
                Items.Clear();
            }
            await base.ActionBeforeLoad(concat);
        }

        /// <summary>
        /// Appends blank rows after the loaded ones. With 0 blanks left it adds 35; with 10 it adds
        /// 25. The count is a nullable int, so when Items is null the comparison is false and
        /// nothing is added.
        /// </summary>
        protected override async Task ActionAfterLoad(bool concat)
        {
            var emptyItemsCount = Items?.Where(x => x.IsEmptyItem)?.Count();
            if (emptyItemsCount < EmptyLinesCount)
            {
                var newEmptyItems = new List<LinkedVendorItemViewModel>();
                for (var i = 0; i < EmptyLinesCount - emptyItemsCount; i++)
                {
                    // Each blank row gets its own empty model and notes collection. Rows are
                    // initialized one after another, and the whole batch is added at once.
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<LinkedVendorItemViewModel>();
                    vm.ParentViewModel = this;
                    vm.IsEmptyItem = true;
                    vm.Model = new LinkedItemVendorModel
                    {
                        Notes = new ObservableRangeCollection<OrderNoteModel>()
                    };
                    await vm.Initialize();
                    newEmptyItems.Add(vm);    
                }

                Items.AddRange(newEmptyItems);
            }

            // Recomputed after the blank rows are added, then command states are refreshed.
            NoItems = GetItemsCount() == 0;
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The base initialization runs first. The price history panel view model is created here,
        /// so ViewItemPriceHistory depends on this call having finished.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            var companySettings = await _companySettingsProvider.Get();
            SupportTax = companySettings.SupportTax;

            PriceHistoryDetailedPanelViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemVendorPriceHistoryDetailedViewModel>();
            await PriceHistoryDetailedPanelViewModel.Initialize();
            // PriceHistoryDetailedPanelViewModel is an auto-property that does not raise change
            // notifications, so the change is raised here by hand.
            RaisePropertyChanged(() => PriceHistoryDetailedPanelViewModel);
        }

        /// <summary>
        /// Builds the rows for one page of results, reusing pending rows and leaving out unassigned
        /// ones.
        /// </summary>
        protected override IEnumerable<LinkedVendorItemViewModel> MapSearchResultToItems(IEnumerable<LinkedItemVendorModel> items)
        {
            var viewModels = new List<LinkedVendorItemViewModel>();
            // Snapshot of the ItemIds the user unassigned in this session.
            var addedIds = _unassignedItems.Select(c => c.ItemId).ToArray();

            foreach (var vendorItemViewModel in items)
            {
                // Skips a result whose item is waiting to be unassigned, so a new search does not
                // bring it back before the save.
                if (addedIds.Contains(vendorItemViewModel.ItemId))
                {
                    continue;
                }

                // Reuses a pending row whose selected model has the same Id as the result, keeping
                // its unsaved values in place of the server copy.
                var vm = _editedAndNewItems.FirstOrDefault(c => c.SelectedLinkedItemVendorModel?.Id == vendorItemViewModel.Id);
                if (vm == null)
                {
                    vm = DependencyLocatorBase.DependencyContainer.Resolve<LinkedVendorItemViewModel>();
                    vm.ParentViewModel = this;

                    // Map and Initialize are started without awaiting them, so the row can be
                    // returned before either task has finished.
                    vm.Map(vendorItemViewModel).Forget();
                    vm.Initialize().Forget();
                }

                viewModels.Add(vm);
            }

            // Only when neither name nor description is filtered are new rows without an Id added
            // back. A fresh search clears Items and would otherwise hide them. The department
            // filter has no effect on this step. The Contains checks keep a row from being listed
            // twice.
            if (string.IsNullOrWhiteSpace(_name) && string.IsNullOrWhiteSpace(_description))
            {
                foreach (var editedItem in _editedAndNewItems.Where(c => !c.Id.HasValue).ToList())
                {
                    if (!viewModels.Contains(editedItem) && !Items.Contains(editedItem))
                    {
                        viewModels.Add(editedItem);
                    }
                }
            }

            return viewModels;
        }
        
        /// <summary>
        /// Looks only at the visible rows, while UnassignItem acts on every selected row in Items,
        /// hidden ones included.
        /// </summary>
        private bool CanUnasignItem()
        {
            return FilteredItems != null && FilteredItems.Any(c => c.Selected);
        }

        private bool CanCreateItems()
        {
            if (FilteredItems == null)
            {
                return false;
            }

            return FilteredItems.Where(x => x.Selected).Any();
        }

        /// <summary>
        /// Rows without a selected model, such as blank rows or unsaved names, are simply dropped.
        /// Rows that have one are also queued for unassignment.
        /// </summary>
        private void UnassignItem()
        {
            var items = Items.Where(c => c.Selected).ToArray();

            foreach (var item in items)
            {
                _editedAndNewItems.Remove(item);
            }

            var unlinkedItems = items.Where(x => x.SelectedLinkedItemVendorModel != null).Select(c => c.SelectedLinkedItemVendorModel).ToList();
            if (unlinkedItems.Any())
            {
                _unassignedItems.AddRange(unlinkedItems);
            }

            Items.RemoveRange(items);
            RaisePropertyChanged(() => FilteredItems);
            // The parent re-checks its commands, because the pending changes have changed.
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A row is tracked while it has an Id or a selected model, and untracked once it has
        /// neither. Adding is guarded, so a row is never listed twice. ParentViewModel is read
        /// without a null check here.
        /// </summary>
        public void AddOrRemoveEditedOrNewItem(LinkedVendorItemViewModel viewModel)
        {
            ParentViewModel.RaiseCanExecuteChanged();
            if (viewModel.Id != null || viewModel.SelectedLinkedItemVendorModel != null)
            {
                if (!_editedAndNewItems.Contains(viewModel))
                {
                    _editedAndNewItems.Add(viewModel);
                }
            }
            else if (viewModel.SelectedLinkedItemVendorModel == null)
            {
                _editedAndNewItems.Remove(viewModel);
            }
            RaiseCanExecuteChanged();
        }
        
        /// <summary>
        /// Sends only selected, non-blank rows whose model has an ItemId of 0. The parent's
        /// Id.Value throws when the vendor has no Id yet.
        /// </summary>
        private async Task CreateItems()
        {
            var models = FilteredItems
                .Where(x => x.Selected && x.Model.ItemId == 0 && !x.IsEmptyItem)
                .Select(x => new VendorItemInfo
                {
                    ItemName = x.NewItemName,
                    Description = x.Description,
                    Discount = x.Discount,
                    ListCost = x.ListCost,
                    SKU = x.ManufacturingSku,
                    TaxCode = x.TaxCode
                })
                .ToList();

            var createdItems = await _vendorItemsService.BulkCreate(models, ParentViewModel.Id.Value);
            foreach (var createdItem in createdItems)
            {
                // Created items are matched back by name to the first row whose model has no Id. A
                // created item with no matching row changes nothing.
                var itemVM = Items.FirstOrDefault(x => x.Model.Id == null && x.NewItemName == createdItem.Name);
                if (itemVM != null)
                {
                    itemVM.SelectedLinkedItemVendorModel = createdItem;
                    itemVM.ManufacturingSku = createdItem.ManufacturingSku;
                    itemVM.ListCost = createdItem.ListCost;
                    itemVM.Discount = createdItem.Discount;
                }
            }
        }

        /// <summary>
        /// Applies the list-level discount to the visible rows. When every non-blank row is visible
        /// it applies at once. When some are hidden it asks first: for example, with 10 non-blank
        /// rows and 4 visible, the user is asked before the 4 are changed.
        /// </summary>
        private async Task ApplyDiscount()
        {
            var isValid = IsValid();
            if (!isValid)
            {
                return;
            }

            var filteredItemsCount = FilteredItems.Where(c => !c.IsEmptyItem).Count();

            if (filteredItemsCount == 0)
            {
                return;
            }

            if (filteredItemsCount == Items.Where(c => !c.IsEmptyItem).Count())
            {
                foreach (var item in FilteredItems)
                {
                    // Blank rows in FilteredItems get the discount as well.
                    item.Discount = Discount;
                }

                return;
            }

            var dialogResult = await ReplaceAppliedDiscountValues("m_ApplyVendorDiscountToItemsInListFollowing");
            if (dialogResult)
            {
                foreach (var item in FilteredItems)
                {
                    item.Discount = Discount;
                }
            }
        }

        /// <summary>
        /// Asks the Yes/No question of the Dictionary message named by the key; true when the user answers Yes.
        /// </summary>
        private Task<bool> ReplaceAppliedDiscountValues(string messageKey)
        {
            return _messageDialog.ShowYesNoQuestion(Dictionary.ResourceManager.GetString(messageKey));
        }

        /// <summary>
        /// Zero is allowed. A null or negative discount disables the command.
        /// </summary>
        private bool CanApplyDiscount()
        {
            return Discount.HasValue && Discount.Value >= 0;
        }

        /// <summary>
        /// A vendor without an Id, for example one not yet saved, cannot request quotes.
        /// </summary>
        private bool CanCheckQuotePrices()
        {
            return GetItemsCount() > 0 && ParentViewModel.Id.HasValue;
        }

        private async Task CheckQuotePrices()
        {
            // Only rows that are both selected and linked to an item are sent.
            var itemIds = Items.Where(c => c.SelectedLinkedItemVendorModel != null && c.Selected).Select(c => (long)c.ItemId).ToList();

            if (itemIds.Count == 0)
            {
                _messageDialog.Show(Dictionary.m_PleaseSelectVendorItems, MessageType.Warning);
                return;
            }

            // The selling items are loaded before the user is asked. Any answer other than No goes
            // on to the request-for-quote dialog.
            var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = itemIds, VendorId = ParentViewModel.Id });
            var result = _messageDialog.Show(Dictionary.m_CreateRFQWithSelectedItems, MessageType.Question, System.Windows.MessageBoxButton.YesNo);
            if (result == System.Windows.MessageBoxResult.No)
            {
                return;
            }

            var navModel = GetNavigationModel(items);
            // The navigation model is stored under the InputParameter key before the dialog is
            // opened.
            ViewParams["InputParameter"] = navModel;
            _quotingNavigationExplorer.ShowRequestForQuoteEditDialogWindow();
        }

        /// <summary>
        /// Builds a mill-price quote request for this vendor with one line per item, each with a
        /// quantity of 1. item.Id.Value throws when an item has no Id, and the unit of measure is
        /// left null when the item has none.
        /// </summary>
        private RequestForQuoteNavigationModel GetNavigationModel(IList<SellingItemModel> items)
        {
            var model = new RequestForQuoteNavigationModel
            {
                QuoteRequestType = TenderOrderType.MillPrice,
                VendorId = ParentViewModel.Id,
                OpenFromVendorEdit = true
            };

            foreach (var item in items)
            {
                var quoteItem = new QuoteItemNavigationModel
                {
                    Description = item.Description,
                    ItemName = item.DisplayName,
                    ItemId = item.Id.Value,
                    Qty = 1,
                    UnitOfMeasureId = item.UnitOfMeasure?.Id
                };
                model.AddItem(quoteItem);
            }

            return model;
        }


        /// <summary>
        /// Always reports success. Departments is replaced by a new collection, not filled in
        /// place.
        /// </summary>
        private async Task<bool> SearchDepartmentsByName(SearchFilterModel filter)
        {
            var result = await _departmentService.Search(filter);
            Departments = new ObservableRangeCollection<NameDto>(result);
            return true;
        }

        /// <summary>
        /// In unlinked mode it keeps blank rows plus rows waiting for item creation: an ItemId of
        /// 0, no selected model and a non-empty new name. The copy is a snapshot, so removing rows
        /// from it leaves Items unchanged.
        /// </summary>
        private ObservableRangeCollection<LinkedVendorItemViewModel> UpdateFilteredItems()
        {
            var result = new ObservableRangeCollection<LinkedVendorItemViewModel>();
            if (ShowOnlyUnlinkedItems)
            {
                result = new ObservableRangeCollection<LinkedVendorItemViewModel>(Items.Where(x =>
                    x.IsEmptyItem || (x.ItemId == 0 && x.SelectedLinkedItemVendorModel == null && !string.IsNullOrEmpty(x.NewItemName))).ToList());
            }
            else
            {
                result = Items;
            }

            return result;
        }

        /// <summary>
        /// Imports vendor items from a spreadsheet. Matched items update existing rows or add new
        /// linked rows. Inputs the service skipped become editable rows holding the sheet's values.
        /// </summary>
        private async Task UploadExcel()
        {
            if (_unassignedItems.Any())
            {
                new MessageDialog().Show(Dictionary.m_UnlinkedVendorItemsMustBeSaved, MessageType.Warning);
                return;
            }

            // A null result or a null list ends the import quietly.
            var parseResult = await _excelHelper.UploadFile<VendorItemInfo>(ExcelUploadObjectType.VendorItem);
            if (parseResult?.Result == null)
            {
                return;
            }

            // Keeps only the first row for each item name. For example, sheet rows A, A, B become
            // A (the first one) and B.
            parseResult.Result = parseResult.Result
                .GroupBy(x => x.ItemName)
                .Select(x => x.FirstOrDefault())
                .ToList();

            var createResult = await _vendorItemsService.CreateByInfo(parseResult.Result, ParentViewModel.Id.Value);
            var newItems = new List<LinkedVendorItemViewModel>();

            foreach (var linkedItemVendorModel in createResult.Items)
            {
                // Also searches the rows built earlier in this loop, so a repeated ItemId updates
                // that row instead of adding a second one.
                var item = Items.FirstOrDefault(x => x.ItemId == linkedItemVendorModel.ItemId)
                    ?? newItems.FirstOrDefault(x => x.ItemId == linkedItemVendorModel.ItemId);

                if (item != null)
                {
                    // Only values the service actually returned overwrite the row. Clearing
                    // NewItemName marks the row as linked, not waiting for creation.
                    if (!string.IsNullOrEmpty(linkedItemVendorModel.ManufacturingSku))
                    {
                        item.ManufacturingSku = linkedItemVendorModel.ManufacturingSku;
                    }

                    if (linkedItemVendorModel.ListCost != null)
                    {
                        item.ListCost = linkedItemVendorModel.ListCost;
                    }

                    if (linkedItemVendorModel.Discount != null)
                    {
                        item.Discount = linkedItemVendorModel.Discount;
                    }

                    item.NewItemName = null;
                    if (!_editedAndNewItems.Contains(item))
                    {
                        _editedAndNewItems.Add(item);
                    }
                }
                else
                {
                    var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<LinkedVendorItemViewModel>();
                    viewModel.ParentViewModel = this;
                    await viewModel.Map(linkedItemVendorModel);
                    await viewModel.Initialize();
                    newItems.Add(viewModel);
                }

                var unassignedItem = _unassignedItems.FirstOrDefault(x => x.Id == linkedItemVendorModel.ItemId);
                if (unassignedItem != null)
                {
                    _unassignedItems.Remove(unassignedItem);
                }
            }

            // Skipped inputs become rows the user can finish by hand. Initialization and
            // validation setup run while the row is flagged blank. The flag is then cleared, so
            // CreateItems and IsValid treat the row as a real entry.
            foreach (var linkedItemVendorModel in createResult.SkippedInputs)
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<LinkedVendorItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.IsEmptyItem = true;
                await viewModel.Initialize();
                viewModel.InitValidation();
                viewModel.IsEmptyItem = false;
                viewModel.ListCost = linkedItemVendorModel.ListCost;
                viewModel.Discount = linkedItemVendorModel.Discount;
                viewModel.Description = linkedItemVendorModel.Description;
                viewModel.ManufacturingSku = linkedItemVendorModel.SKU;
                viewModel.NewItemName = linkedItemVendorModel.ItemName;
                viewModel.TaxCode = linkedItemVendorModel.TaxCode;
                newItems.Add(viewModel);
            }

            // New rows go straight after the last non-blank row, keeping the blank rows at the
            // bottom. With 3 real rows followed by 35 blanks, they are inserted at index 3; with
            // no real rows, at index 0.
            if (newItems.Any())
            {
                var lastNote = Items.LastOrDefault(x => !x.IsEmptyItem);
                var index = lastNote != null ? Items.IndexOf(lastNote) + 1 : 0;
                Items.InsertRange(newItems, index);
                foreach (var newItem in newItems)
                {
                    if (!_editedAndNewItems.Contains(newItem))
                    {
                        _editedAndNewItems.Add(newItem);
                    }
                }
            }

            ParentViewModel?.RaiseCanExecuteChanged();
        }

        #region Duplicate code: PoDetailsViewModel

        /// <summary>
        /// Enabled only while the panel is shown. The ShowPriceHistoryPanel setter refreshes this
        /// state.
        /// </summary>
        public DelegateCommand ClosePricesPanelCommand => GetCommand(() => ClosePricesPanelCommand, ClosePricesPanel, CanClosePricesPanel);

        public AsyncDelegateCommand<SearchFilterModel> SearchLinkedItemsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchLinkedItemsByNameCommand, SearchLinkedItemsByName);

        /// <summary>
        /// Each of these three commands takes a nullable id and ignores null.
        /// </summary>
        public DelegateCommand OpenBillCommand => GetCommand<DelegateCommand, long?>(() => OpenBillCommand, OpenBill);
        public DelegateCommand OpenPoCommand => GetCommand<DelegateCommand, long?>(() => OpenPoCommand, OpenPo);
        public DelegateCommand OpenVendorQuoteCommand => GetCommand<DelegateCommand, long?>(() => OpenVendorQuoteCommand, OpenVendorQuote);

        /// <summary>
        /// Fetched item price history list.
        /// </summary>
        public IList<ItemPriceHistoryDto> PriceHistory
        {
            get => _priceHistory;
            private set
            {
                SetPropertyValue(ref _priceHistory, value);
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A boolean stating whether the side price history panel is visible.
        /// True if visible, otherwise false.
        /// </summary>
        public bool ShowPriceHistoryPanel
        {
            get => _showPriceHistoryPanel;
            set
            {
                SetPropertyValue(ref _showPriceHistoryPanel, value);
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A boolean stating whether the item price history is being downloaded.
        /// True if is being downloaded, otherwise false.
        /// </summary>
        public bool IsPriceHistoryLoading
        {
            get => _isPriceHistoryLoading;
            private set => SetPropertyValue(ref _isPriceHistoryLoading, value);
        }

        /// <summary>
        /// A <see cref="bool"/> value indicating whether the other price history is empty or not.
        /// </summary>
        public bool NoOtherPriceHistory
        {
            get => _noOtherPriceHistory;
            private set => SetPropertyValue(ref _noOtherPriceHistory, value);
        }

        /// <summary>
        /// A <see cref="bool"/> value indicating whether the current price history is empty or not.
        /// </summary>
        public bool NoCurrentPriceHistory
        {
            get => _noCurrentPriceHistory;
            private set => SetPropertyValue(ref _noCurrentPriceHistory, value);
        }

        /// <summary>
        /// The items linked to the current vendor.
        /// </summary>
        public IList<LinkedItemVendorModel> LinkedItems
        {
            get => _linkedItems;
            private set => SetPropertyValue(ref _linkedItems, value);
        }

        /// <summary>
        /// Selected linked item.
        /// </summary>
        public LinkedItemVendorModel SelectedLinkedItem
        {
            get => _selectedLinkedItem;
            private set => SetPropertyValue(ref _selectedLinkedItem, value);
        }

        /// <summary>
        /// Items related to the other item master.
        /// </summary>
        public ObservableCollection<ItemPriceHistoryDto> OtherPriceHistory
        {
            get => _otherPriceHistory;
            private set => SetPropertyValue(ref _otherPriceHistory, value);
        }

        /// <summary>
        /// Items relates to the current item master.
        /// </summary>
        public ObservableCollection<ItemPriceHistoryDto> CurrentPriceHistory
        {
            get => _currentPriceHistory;
            private set => SetPropertyValue(ref _currentPriceHistory, value);
        }

        /// <summary>
        /// A plain auto-property. Initialize assigns it and raises the change notification by hand.
        /// </summary>
        public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel { get; set; }

        /// <summary>
        /// Shows the price history panel for the given item.
        /// </summary>
        public void ViewItemPriceHistory(long? itemId)
        {
            if (!itemId.HasValue)
            {
                return;
            }
            
            SelectedLinkedItem = Items.Where(x => x.ItemId == itemId).Select(x => x.SelectedLinkedItemVendorModel).FirstOrDefault();

            var parameters = new VendorPriceHistoryPanelInputParams
            {
                ItemId = itemId.Value,
                VendorId = ParentViewModel?.VendorEdit?.Id
            };
            PriceHistoryDetailedPanelViewModel.Show(parameters);
        }

        private void ClosePricesPanel()
        {
            ShowPriceHistoryPanel = false;
        }

        private bool CanClosePricesPanel()
        {
            return ShowPriceHistoryPanel;
        }

        /// <summary>
        /// With an empty search it lists the selected model of every row, which gives null entries
        /// for rows without a link. Otherwise it uses string.Contains, which is case-sensitive, and
        /// rows without a link are left out. The work is synchronous and wrapped in a completed
        /// task.
        /// </summary>
        private Task<bool> SearchLinkedItemsByName(SearchFilterModel filter)
        {
            LinkedItems = string.IsNullOrEmpty(filter?.Search)
                ? Items.Select(x => x.SelectedLinkedItemVendorModel).ToArray()
                : Items.Where(x => x.SelectedLinkedItemVendorModel?.Name.Contains(filter.Search) ?? false)
                    .Select(x => x.SelectedLinkedItemVendorModel).ToArray();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Each Open method starts the navigation without awaiting it and ignores a null id.
        /// </summary>
        private void OpenBill(long? billId)
        {
            if (!billId.HasValue)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, billId).Forget();
        }

        private void OpenPo(long? poId)
        {
            if (!poId.HasValue)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, poId).Forget();
        }

        private void OpenVendorQuote(long? vendorQuoteId)
        {
            if (!vendorQuoteId.HasValue)
            {
                return;
            }
            
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorQuote, vendorQuoteId).Forget();
        }

        #endregion
    }
}
