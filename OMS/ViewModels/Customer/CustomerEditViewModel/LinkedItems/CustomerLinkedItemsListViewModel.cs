/*
 * Manages a customer's linked items as an editable grid. Pages of linked items load through the
 * base list machinery, filtered by customer id, item name, description and department. The grid is
 * padded with blank rows so new items can be typed in. Edited and new rows, and rows that were
 * unassigned, are tracked locally, and GetModel packs them for saving. During a reload, search
 * results drop unassigned items and reuse already edited row instances, so unsaved changes
 * survive. Unassigning while "select all across pages" is on also records a filter with
 * exclusions, which covers rows that were never loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Domain.Navigation.Customer;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.ItemPriceHistory;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.LinkedItems;

public class CustomerLinkedItemsListViewModel : ListViewModel<CustomerLinkedItemModel,
    CustomerLinkedItemsFilter, CustomerLinkedItemViewModel>
{
    private readonly DepartmentService _departmentService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ItemPriceLevelService _itemPriceLevelService;
    /// <summary>
    /// Saved rows removed by UnassignItem. Their ItemIds are filtered out of every later search
    /// result, and their Ids go to GetModel.
    /// </summary>
    private readonly List<CustomerLinkedItemViewModel> _unassignedItems = [];
    /// <summary>
    /// Rows that have an Id or a selected item, kept up to date by AddOrRemoveEditedOrNewItem.
    /// MapSearchResultToItems reuses these instances instead of creating new ones, so edits persist
    /// across reloads.
    /// </summary>
    private readonly List<CustomerLinkedItemViewModel> _editedAndNewItems = [];
    private ObservableRangeCollection<NameDto> _departments;
    private NameDto _selectedDepartment;
    /// <summary>
    /// Minimum number of grid rows. ActionAfterLoad adds blank rows until Items reaches this count.
    /// </summary>
    private const int EmptyLinesCount = 60;
    private string _itemName;
    private string _description;
    private readonly Debouncer _searchDebouncer = new();
    private const int SearchDebounceMs = 400;
    private bool _selectedAll;
    /// <summary>
    /// Set by SelectAll, read and reset by UnassignItem, and cleared by ClearFilter.
    /// </summary>
    private bool _selectAllAcrossPages;
    /// <summary>
    /// Stays null until UnassignItem runs with select-all-across-pages on. A later such unassign
    /// overwrites it.
    /// </summary>
    private CustomerLinkedItemsFilter _pendingUnassignAllFilter;
    /// <summary>
    /// Held weakly, so this list does not keep the customer editor alive. The getter returns null
    /// if the parent was never set or has been collected.
    /// </summary>
    private WeakReferenceEx<CustomerEditViewModel> _parentViewModel;
    private ItemVendorPriceHistoryDetailedViewModel _priceHistoryDetailedPanelViewModel;
    private ItemPriceHistoryViewModel _itemPriceHistoryViewModel;

    public CustomerLinkedItemsListViewModel(ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, DepartmentService departmentService, CustomerService customerService,
        NavigationExplorer navigationExplorer, ItemPriceHistoryViewModel itemPriceHistoryViewModel,
        ItemPriceLevelService itemPriceLevelService, ItemVendorPriceHistoryDetailedViewModel priceHistoryDetailedViewModel)
        : base(viewParams, customerService, navigationManager, messenger)
    {
        _departmentService = departmentService;
        _navigationExplorer = navigationExplorer;
        _itemPriceLevelService = itemPriceLevelService;
        _itemPriceHistoryViewModel = itemPriceHistoryViewModel;
        _priceHistoryDetailedPanelViewModel = priceHistoryDetailedViewModel;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsByNameCommand =>
        GetAsyncCommand(() => SearchDepartmentsByNameCommand, SearchDepartmentsByName);
    
    public DelegateCommand UnassignItemCommand =>
        GetCommand(() => UnassignItemCommand, UnassignItem, CanUnasignItem);

    public DelegateCommand OpenItemPriceSettingsCommand =>
        GetCommand<CustomerLinkedItemViewModel>(() => OpenItemPriceSettingsCommand, OpenItemPriceSettings);
    
    public DelegateCommand OpenItemHistoryCommand =>
        GetCommand<CustomerLinkedItemViewModel>(() => OpenItemHistoryCommand, OpenItemHistory);

    public DelegateCommand AssignPriceCommand =>
        GetCommand(() => AssignPriceCommand, AssignPrice, CanUnasignItem);

    public DelegateCommand SelectAllCommand =>
        GetCommand(() => SelectAllCommand, SelectAll);
    
    public CustomerEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CustomerEditViewModel>(value);
    }

    public bool SelectedAll => _selectedAll;

    public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel => _priceHistoryDetailedPanelViewModel;

    public long? CustomerId { get; set; }

    public string ItemName => _itemName;

    public string Description => _description;

    public ObservableRangeCollection<NameDto> Departments => _departments;

    /// <summary>
    /// Rapid department changes lead to a single search, run 400 ms after the last change.
    /// </summary>
    public NameDto SelectedDepartment { get => _selectedDepartment; set { SetProperty(() => SelectedDepartment, ref _selectedDepartment, value); DebouncedSearch(); } }
    
    public ItemPriceHistoryViewModel ItemPriceHistoryViewModel => _itemPriceHistoryViewModel;
    
    public override string NoItemsMessage => Resources.Dictionary.l_itemsNotFound;

    /// <summary>
    /// Returns the existing row whose ItemId equals the parent's Id. Otherwise it builds a new row,
    /// applies the parent and inserts it at the child's index, so the parent lands directly above
    /// the child.
    /// </summary>
    public async Task<CustomerLinkedItemViewModel> AddParent(CustomerLinkedItemViewModel child,
        SellingItemModel parent)
    {
        var existingParent = Items.FirstOrDefault(x => x.Model.ItemId == parent.Id);
        if (existingParent is not null)
            return existingParent;
        
        var childIndex = Items.IndexOf(child);
        var vm = DependencyLocatorBase.DependencyContainer.Resolve<CustomerLinkedItemViewModel>();
        vm.ParentViewModel = this;
        vm.Initialize();
        await vm.ApplyParent(parent);
        Items.Insert(childIndex, vm);

        return vm;
    }
    
    
    /// <summary>
    /// Validates SelectedItem on every row so that error markers appear. Only rows with a selected
    /// item decide the result, so blank rows never fail, and an empty grid is valid.
    /// </summary>
    public bool IsValid()
    {
        foreach (var linkedVendorItemViewModel in Items)
        {
            linkedVendorItemViewModel.Validate(() => linkedVendorItemViewModel.SelectedItem);
        }

        return Items
            .Where(c => c.SelectedItem != null) //only validate with selected item
            .All(c => !c.HasErrors);
    }

    /// <summary>
    /// Unassigned rows without an Id are skipped. The pending filter is null unless an across-pages
    /// unassign happened.
    /// </summary>
    public CustomerLinkedItemsSaveModel GetModel()
    {
        return new CustomerLinkedItemsSaveModel
        {
            UnassignedItemIds = _unassignedItems
                .Where(x => x.Model.Id.HasValue)
                .Select(x => x.Model.Id.Value)
                .ToList(),
            UnassignItemsFilter = _pendingUnassignAllFilter,
            Items = [.. _editedAndNewItems.Select(c => c.Model)]
        };
    }

    /// <summary>
    /// True when every selectable row is selected. If no row is selectable, All returns true.
    /// </summary>
    public void SelectionChanged()
    {
        _selectedAll = Items
            .Where(x => x.IsSelectionEnabled)
            .All(x => x.Selected);
        RaisePropertyChanged(() => SelectedAll);
    }
    
    /// <summary>
    /// Base initialization is awaited. The two history panels are started without waiting, so this
    /// returns before they finish loading.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        _priceHistoryDetailedPanelViewModel.Initialize().Forget();
        _itemPriceHistoryViewModel.Initialize().Forget();
        return true;
    }

    /// <summary>
    /// Input is either a ShowCustomerModel under "InputModel", which supplies the customer id and
    /// an initial item name, or a bare nullable id under "InputParameter".
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<ShowCustomerModel>("InputModel"))
        {
            var inputModel = ViewParams.Get<ShowCustomerModel>("InputModel");

            CustomerId = inputModel.Id;
            _itemName = inputModel.ItemName;
        }
        else
        {
            CustomerId = ViewParams.Get<long?>("InputParameter");
        }
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        // A null CustomerId is sent as 0.
        Filter.CustomerId = CustomerId ?? default;
        Filter.ItemName = ItemName;
        Filter.Description = Description;
        Filter.DepartmentId = SelectedDepartment?.Id;
    }

    /// <summary>
    ///     Triggers a debounced search.
    /// </summary>
    private void DebouncedSearch()
    {
        // Each call restarts the 400 ms wait.
        _searchDebouncer.Debounce(TimeSpan.FromMilliseconds(SearchDebounceMs), () => Search());
    }

    /// <summary>
    /// Clears applied search filter 
    /// </summary>
    protected override async Task ClearFilter()
    {
        _itemName = null;
        RaisePropertyChanged(() => ItemName);
        _description = null;
        RaisePropertyChanged(() => Description);
        _selectedDepartment = null;
        RaisePropertyChanged(() => SelectedDepartment);
        _selectedAll = false;
        RaisePropertyChanged(() => SelectedAll);

        // Also drops the remembered across-pages choice, because the filter it was made under no
        // longer applies.
        _selectAllAcrossPages = false;

        await LoadInternal(concat: true, isSearch: true);
    }

    protected override int GetItemsCount()
    {
        // Counts only rows with an Id, so blank padding rows and new unsaved rows are not reported
        // as items.
        return Items?.Count(x => x.Id.HasValue) ?? 0;
    }

    protected override async Task ActionAfterLoad(bool concat)
    {
        // Tops up to 60 rows. The loop bound reads Items.Count each time, but Items does not
        // change until AddRange, so exactly 60 minus Count rows are added: 45 loaded rows get 15
        // blanks.
        if (Items.Count < EmptyLinesCount)
        {
            var newItems = new List<CustomerLinkedItemViewModel>();
            for (int i = 0; i < EmptyLinesCount - Items.Count; i++)
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<CustomerLinkedItemViewModel>();
                vm.ParentViewModel = this;
                await vm.Initialize();
                newItems.Add(vm);
            }

            Items.AddRange(newItems);
        }

        // The row set changed, so command availability such as unassign and assign price is
        // re-evaluated.
        RaiseCanExecuteChanged();
    }

    protected override IEnumerable<CustomerLinkedItemViewModel> MapSearchResultToItems(
        IEnumerable<CustomerLinkedItemModel> items)
    {
        // Keyed by ItemId. TryAdd keeps the first row for an item and ignores later duplicates.
        var customerItemViewModels = new Dictionary<long, CustomerLinkedItemViewModel>();
        var unassignedItemIds = _unassignedItems.Select(c => c.Model.ItemId).ToArray();
        foreach (var vendorItemViewModel in items)
        {
            // Remove unassigned items from search results
            if (unassignedItemIds.Contains(vendorItemViewModel.ItemId))
                continue;
            
            // Prefers the locally edited instance, so its unsaved changes replace the server copy.
            var existedViewModel =
                _editedAndNewItems.FirstOrDefault(c => c.Id == vendorItemViewModel.Id);

            if (existedViewModel is null)
            {
                existedViewModel = DependencyLocatorBase.DependencyContainer.Resolve<CustomerLinkedItemViewModel>();
                existedViewModel.Model = vendorItemViewModel;
                existedViewModel.ParentViewModel = this;
                existedViewModel.Initialize();
            }

            customerItemViewModels.TryAdd(existedViewModel.Model.ItemId, existedViewModel);
        }

        //if no text filter is applied then keep the new lines with selected items
        if (string.IsNullOrWhiteSpace(_itemName)
            && string.IsNullOrWhiteSpace(_description))
        {
            var emptyLines = _editedAndNewItems
                .Where(c => !c.Id.HasValue); // get empty lines where items was selected

            // On the first page into an empty grid, new rows with a selected item are appended
            // after the results unless that item is already present.
            if (Filter.Skip == 0 && Items.Count == 0)
            {
                foreach (var itemViewModel in emptyLines)
                {
                    customerItemViewModels.TryAdd(itemViewModel.Model.ItemId, itemViewModel);
                }

                return customerItemViewModels.Values;
            }

            // On later loads, results whose ItemId matches a new row are dropped, so the item is
            // not shown twice.
            foreach (var itemViewModel in emptyLines)
            {
                if (customerItemViewModels.ContainsKey(itemViewModel.Model.ItemId))
                {
                    customerItemViewModels.Remove(itemViewModel.Model.ItemId);
                }
            }
        }

        return customerItemViewModels.Values;
    }

    /// <summary>
    /// Hands the selected rows to the parent's price panel. It shares CanUnasignItem, so it is
    /// enabled only while some row is selected.
    /// </summary>
    public void AssignPrice()
    {
        var selectedItems = Items.Where(c => c.Selected).ToList();
        ParentViewModel.AssignPriceDetailedPanel.Show(selectedItems);
    }
    /// <summary>
    /// Rows report changes here. A row joins the list when it has an Id or a selected item, and
    /// leaves only when it has neither. The parent's commands are refreshed first and this list's
    /// commands last.
    /// </summary>
    public void AddOrRemoveEditedOrNewItem(CustomerLinkedItemViewModel viewModel)
    {
        ParentViewModel.RaiseCanExecuteChanged();

        if (viewModel.Id.HasValue || viewModel.SelectedItem != null)
        {
            if (!_editedAndNewItems.Contains(viewModel))
            {
                _editedAndNewItems.Add(viewModel);
            }
        }
        else
        {
            if (viewModel.SelectedItem == null)
                _editedAndNewItems.Remove(viewModel);
        }

        RaiseCanExecuteChanged();
    }
    
    /// <summary>
    /// Toggles against the current SelectedAll. It changes only loaded selectable rows, and it
    /// records the choice as covering unloaded pages too.
    /// </summary>
    private void SelectAll()
    {
        var selectableItems = Items
            .Where(x => x.IsSelectionEnabled)
            .ToList();
        
        // If already selected, clear selection for all pages
        var newSelectionState = !SelectedAll;
        _selectAllAcrossPages = newSelectionState;
        selectableItems.ForEach(x => x.Selected = newSelectionState);
    }
    
    /// <summary>
    /// A first page (Skip 0) replaces the department list. Later pages append to it. Returns true
    /// when the page was not empty.
    /// </summary>
    private async Task<bool> SearchDepartmentsByName(SearchFilterModel filter)
    {
        var searchFilter = new SearchFilterModel
        {
            Search = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        };

        var result = await _departmentService.Search(searchFilter);
        if (filter.Skip == 0)
        {
            _departments = new ObservableRangeCollection<NameDto>(result);
            RaisePropertyChanged(() => Departments);
        }
        else
            Departments.AddRange(result);
        return result.Any();
    }

    /// <summary>
    /// Passes the row model and customer anonymity through the shared ViewParams. For items with an
    /// ItemId above 0, it also passes that item's price levels, keeping only those with no
    /// warehouse.
    /// </summary>
    private async void OpenItemPriceSettings(CustomerLinkedItemViewModel vmParam)
    {
        ViewParams["InputParameter"] = vmParam.Model;
        ViewParams["IsAnonymousCustomer"] = ParentViewModel.IsAnonymous;

        if (vmParam.Model.ItemId > 0)
        {
            //item price level was applied to customer item price level settings dto
            //fetch item defined price levels
           var itemPriceLevels = await _itemPriceLevelService.LoadByItemId(vmParam.Model.ItemId, false);
           ViewParams["ItemDefinedPriceLevels"] = itemPriceLevels
               .Where(x => x.WarehouseId == null)
               .ToList();
        }

        var model =
            _navigationExplorer.ShowCustomerItemPricingDialog().GetOutputResult<CustomerLinkedItemModel>();

        // A null dialog result leaves the row unchanged. For a parent item, the new levels are
        // also pushed to its children.
        if (model != null)
        {
            vmParam.UpdatePriceSettings(model);
            if (vmParam.IsParentItem)
            {
                vmParam.UpdateChildPriceLevels();
            }
        }
    }

    /// <summary>
    /// Shows the invoice price history of the item for this customer (called by a linked item row).
    /// </summary>
    public void ViewItemPriceHistory(long itemId)
    {
        ItemPriceHistoryViewModel.Show(new CustomerItemInvoiceRequestModel
        {
            CustomerId = CustomerId,
            ItemId = itemId
        });
    }

    /// <summary>
    /// Same request as ViewItemPriceHistory, but the item comes from the command parameter.
    /// </summary>
    private void OpenItemHistory(CustomerLinkedItemViewModel vmParam)
    {
        ItemPriceHistoryViewModel.Show(new CustomerItemInvoiceRequestModel
        {
            CustomerId = CustomerId,
            ItemId = vmParam.Model.ItemId
        });
    }
    
    /// <summary>
    /// False while Items is still null.
    /// </summary>
    private bool CanUnasignItem()
    {
        if (Items != null)
        {
            return Items.Any(c => c.Selected);
        }

        return false;
    }

    /// <summary>
    /// Order matters. The exclusion filter is built first, while Items still holds every loaded
    /// row, so unselected saved rows become ExcludeIds. For example, loaded Ids 1, 2 and 3 with
    /// only 2 unselected give ExcludeIds [2].
    /// </summary>
    private void UnassignItem()
    {
        if (_selectAllAcrossPages)
        {
            // Store filter for "all items except excluded ones"
            _pendingUnassignAllFilter = new CustomerLinkedItemsFilter
            {
                CustomerId = CustomerId ?? default,
                ItemName = ItemName,
                Description = Description,
                DepartmentId = SelectedDepartment?.Id,
                ExcludeIds = Items.Where(x => x.Id.HasValue && !x.Selected)
                    .Select(x => x.Id.Value)
                    .ToList()
            };
            _selectAllAcrossPages = false;
        }

        // Selected saved rows move from the edited list to the unassigned list and leave the grid.
        // This keeps GetModel from sending them as both saved and unassigned.
        var assigned = Items.Where(c => c.Selected && c.Id.HasValue).ToArray();

        foreach (var viewModel in assigned)
        {
            _editedAndNewItems.Remove(viewModel);
        }

        _unassignedItems.AddRange(assigned);

        Items.RemoveRange(assigned);

        // Selected rows without an Id are new or blank. They stay in the grid but are cleared,
        // which returns them to blank entry rows.
        var unassigned = Items.Where(c => c.Selected && !c.Id.HasValue).ToArray();

        foreach (var viewModel in unassigned)
        {
            viewModel.CustomDescription = null;
            viewModel.SelectedItem = null;
        }
    }
}
