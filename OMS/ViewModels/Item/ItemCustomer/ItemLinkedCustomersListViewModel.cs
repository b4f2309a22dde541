/*
 * Shows the customers linked to the item being edited in a paged list, and keeps unsaved changes
 * on the client until GetModel hands them over. Rows removed with UnassignItem go into
 * _unassignedItems, and rows edited or filled in through AddOrRemoveEditedOrNewItem go into
 * _editedAndNewItems. Every search result passes through MapSearchResultToItems, which hides
 * unassigned customers and puts the tracked row instances back, so edits survive paging and
 * re-searching. ActionAfterLoad then validates the filled rows and pads the list with blank rows
 * up to EmptyLinesCount. Pricing conflicts are loaded for the parent item's id and exposed as a
 * count, names and a warning; they are resolved through a dialog, after which conflicts and rows
 * are reloaded.
 */
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.UserControls.Items.Dialogs;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.ItemPriceHistory;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Item.ItemCustomer;

public partial class ItemLinkedCustomersListViewModel : ListViewModel<ItemLinkedCustomerDto, ItemLinkedCustomersFilter, ItemLinkedCustomerViewModel>
{
    private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;
    private readonly OMS.Remote.Services.Item.ItemService _itemService;
    /// <summary>
    /// Target row count after each load: ActionAfterLoad pads the list with blank rows up to this
    /// number, so 45 loaded rows get 15 blank rows and 60 or more get none.
    /// </summary>
    private const int EmptyLinesCount = 60;
    private WeakReferenceEx<ItemEditViewModel> _parentViewModel;
    private bool _selectedAll;
    private bool _hasPricingConflicts;
    private int _pricingConflictCount;
    private string _pricingConflictWarning;
    private string _customerName;
    private string _description;
    private ItemPriceHistoryViewModel _itemPriceHistoryViewModel;
    private ItemVendorPriceHistoryDetailedViewModel _priceHistoryDetailedPanelViewModel;
    /// <summary>
    /// Saved rows the user unassigned; their customer ids hide matching search results in
    /// MapSearchResultToItems, and their model ids become UnassignedItemIds in GetModel.
    /// </summary>
    private readonly List<ItemLinkedCustomerViewModel> _unassignedItems = [];
    /// <summary>
    /// Rows edited or newly filled; MapSearchResultToItems reuses these instances in place of fresh
    /// rows so edits survive re-searching, and their models become the Items of GetModel.
    /// </summary>
    private readonly List<ItemLinkedCustomerViewModel> _editedAndNewItems = [];
    public ItemLinkedCustomersListViewModel(ViewParams viewParams, ItemService service, NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer, ItemPriceHistoryViewModel itemPriceHistoryViewModel, ItemVendorPriceHistoryDetailedViewModel priceHistoryDetailedPanelViewModel) : base(viewParams, service, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _itemService = service;
        _itemPriceHistoryViewModel = itemPriceHistoryViewModel;
        _priceHistoryDetailedPanelViewModel = priceHistoryDetailedPanelViewModel;
    }
    /// <summary>
    /// Distinct customer names from the last completed RefreshPricingConflicts; it keeps the
    /// previous list when the parent item has no id.
    /// </summary>
    public IList<string> ConflictedCustomerNames { get; private set; } = [];

    /// <summary>
    /// UnassignItem and AssignPrice share CanUnasignItem, so both are enabled only while at least
    /// one row is selected; their state is re-queried through RaiseCanExecuteChanged.
    /// </summary>
    public DelegateCommand UnassignItemCommand => GetCommand(() => UnassignItemCommand, UnassignItem, CanUnasignItem);

    public DelegateCommand OpenItemPriceSettingsCommand => GetCommand<DelegateCommand, ItemLinkedCustomerViewModel>(() => OpenItemPriceSettingsCommand, OpenItemPriceSettings);

    public DelegateCommand OpenItemHistoryCommand => GetCommand<DelegateCommand, ItemLinkedCustomerViewModel>(() => OpenItemHistoryCommand, OpenItemHistory);

    public DelegateCommand AssignPriceCommand => GetCommand(() => AssignPriceCommand, AssignPrice, CanUnasignItem);

    public DelegateCommand SelectAllCommand => GetCommand(() => SelectAllCommand, SelectAll);

    public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel => _priceHistoryDetailedPanelViewModel;

    /// <summary>
    /// Returns null when never set; ApplySearchParams, OpenItemPriceSettings, ViewItemPriceHistory,
    /// AssignPrice and AddOrRemoveEditedOrNewItem dereference it without a null check, so it must
    /// be set before searching or before these are used.
    /// </summary>
    public ItemEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
    }

    public bool SelectedAll => _selectedAll;
    public string CustomerName => _customerName;

    public string Description => _description;

    /// <summary>
    /// Gets the item price history view model.
    /// </summary>
    /// <value>
    /// The item price history view model.
    /// </value>
    public ItemPriceHistoryViewModel ItemPriceHistoryViewModel => _itemPriceHistoryViewModel;

    /// <summary>
    /// Only rows with IsSelectionEnabled count; if none are selectable, All over the empty sequence
    /// yields true, so SelectedAll becomes true.
    /// </summary>
    public void SelectionChanged()
    {
        _selectedAll = Items.Where(x => x.IsSelectionEnabled).All(x => x.Selected);
        RaisePropertyChanged(() => SelectedAll);
    }

    /// <summary>
    /// Gets a value indicating whether this instance has pricing conflicts.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance has pricing conflicts; otherwise, <c>false</c>.
    /// </value>
    public bool HasPricingConflicts => _hasPricingConflicts;

    /// <summary>
    /// Gets the pricing conflict warning.
    /// </summary>
    /// <value>
    /// The pricing conflict warning.
    /// </value>
    public string PricingConflictWarning => _pricingConflictWarning;

    /// <summary>
    /// Gets the pricing conflict count.
    /// </summary>
    /// <value>
    /// The pricing conflict count.
    /// </value>
    public int PricingConflictCount => _pricingConflictCount;

    public SimpleAsyncDelegateCommand ResolvePricingConflictsCommand => GetAsyncCommand(() => ResolvePricingConflictsCommand, ResolvePricingConflicts);

    /// <summary>
    /// Needs the parent item's id; with none only the flag is reset, no change is raised, and the
    /// count, names and warning keep their earlier values.
    /// </summary>
    public async Task RefreshPricingConflicts()
    {
        var id = ParentViewModel?.Id;
        if (id == null)
        {
            _hasPricingConflicts = false;
            return;
        }

        // Conflicts are counted per distinct customer name: records for A, A and B give a count of
        // 2 and the warning "2 customers have conflicting prices…", while a single name gives "1
        // customer has…". With no conflicts the warning is null.
        var conflictedCustomerNames = (await _itemService.LoadPricingConflicts(id.Value))
            .Select(x => x.CustomerName).Distinct().ToList();
        _hasPricingConflicts = conflictedCustomerNames.Count > 0;
        _pricingConflictCount = conflictedCustomerNames.Count;
        ConflictedCustomerNames = conflictedCustomerNames;
        _pricingConflictWarning = _hasPricingConflicts
            ? $"{conflictedCustomerNames.Count} customer{(conflictedCustomerNames.Count == 1 ? string.Empty : "s")} {(conflictedCustomerNames.Count == 1 ? "has" : "have")} conflicting prices for this item. " +
              "Review pricing to choose which prices to keep."
            : null;
        RaisePropertyChanged(() => HasPricingConflicts);
        RaisePropertyChanged(() => PricingConflictCount);
        RaisePropertyChanged(() => ConflictedCustomerNames);
        RaisePropertyChanged(() => PricingConflictWarning);
        // After the conflict state changes, the grandparent view model re-runs its tab validation;
        // if either parent level is null, this is skipped.
        ParentViewModel?.ParentViewModel?.RefreshTabValidation();
    }

    /// <summary>
    /// The dialog reads its inputs from the shared ViewParams, so the id and name are stored before
    /// it is shown; once it closes, conflicts are reloaded and the list is searched again to pick
    /// up the resolved prices.
    /// </summary>
    private async Task ResolvePricingConflicts()
    {
        var id = ParentViewModel?.Id;
        if (id == null)
            return;

        ViewParams["InputParameter"] = id.Value;
        ViewParams["Name"] = ParentViewModel.Name;
        await new OMS.View.Core.Controls.Dialog.DialogControl<object>(typeof(ItemPricingConflictsDialog))
            .ShowDialog<object>(null, "Choose customer pricing");
        await RefreshPricingConflicts();
        await Search(true);
    }

    /// <summary>
    /// Performs any work required to initialise the view model
    /// </summary>
    /// <returns>
    /// Task
    /// </returns>
    protected override async Task<bool> InitializeInternal()
    {
        // Tracked edits and unassignments are cleared so a re-initialised list starts from server
        // data. The two panels and the conflict refresh are started without being awaited, so this
        // returns before they finish.
        await base.InitializeInternal();
        _editedAndNewItems.Clear();
        _unassignedItems.Clear();
        _itemPriceHistoryViewModel.Initialize().Forget();
        _priceHistoryDetailedPanelViewModel.Initialize().Forget();
        RefreshPricingConflicts().Forget();
        return true;
    }

    /// <summary>
    /// Maps the search result to items
    /// </summary>
    /// <param name="items">The items.</param>
    /// <returns>
    /// Mapped items
    /// </returns>
    protected override IEnumerable<ItemLinkedCustomerViewModel> MapSearchResultToItems(IEnumerable<ItemLinkedCustomerDto> items)
    {
        var result = new List<ItemLinkedCustomerViewModel>();
        // Unassigned rows are matched by customer id rather than by row id, so that customer stays
        // hidden on every page and after any search until the list is re-initialised.
        var unassignedCustomerIds = _unassignedItems.Select(c => c.Customer.Id).ToArray();
        foreach (var vendorItemViewModel in items)
        {
            // show only assigned customers and not unassigned
            if (!unassignedCustomerIds.Contains(vendorItemViewModel.Customer.Id))
            {
                // edited or added customer
                var editedItem = _editedAndNewItems.FirstOrDefault(c => c.Id == vendorItemViewModel.Id);
                // A result not tracked in _editedAndNewItems gets a fresh row from the container;
                // its Initialize is not awaited.
                if (editedItem == null)
                {
                    editedItem = DependencyLocatorBase.DependencyContainer.Resolve<ItemLinkedCustomerViewModel>();
                    editedItem.Model = vendorItemViewModel;
                    editedItem.ParentViewModel = this;
                    editedItem.Initialize().Forget();
                }

                result.Add(editedItem);
            }
        }

        // add newly added customer
        if (string.IsNullOrWhiteSpace(_customerName) && string.IsNullOrWhiteSpace(_description))
        {
            // Rows without an id are new customers not yet saved; they are added only while both
            // text filters are blank.
            var newCustomers = _editedAndNewItems.Where(c => !c.Id.HasValue).ToList();
            // On the first page, when the list is empty, all new rows are added; otherwise each is
            // added only if the result does not already hold that instance.
            if (Filter.Skip == 0 && Items.Count == 0)
            {
                result.AddRange(newCustomers);
            }
            else
            {
                foreach (var newCustomer in newCustomers)
                {
                    if (!result.Contains(newCustomer))
                    {
                        result.Add(newCustomer);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Called when [apply search parameters].
    /// </summary>
    protected override void ApplySearchParams()
    {
        // For an item without an id the filter keeps its previous values.
        if (!ParentViewModel.Id.HasValue)
            return;

        Filter.ItemId = ParentViewModel.Id.Value;
        Filter.CustomerName = CustomerName;
        Filter.Description = Description;
    }

    /// <summary>
    /// Clears the items filter
    /// </summary>
    /// <returns>
    /// Task
    /// </returns>
    protected override async Task ClearFilter()
    {
        // Both text filters and the select-all flag are reset, each with a change notification,
        // before the list is searched again.
        _customerName = null;
        RaisePropertyChanged(() => CustomerName);
        _description = null;
        RaisePropertyChanged(() => Description);
        _selectedAll = false;
        RaisePropertyChanged(() => SelectedAll);
        await Search(true);
    }

    /// <summary>
    /// Gets the items count
    /// </summary>
    /// <returns>
    /// Items count
    /// </returns>
    protected override int GetItemsCount()
    {
        // Only rows with an id are counted, so blank padding rows and unsaved new rows are left
        // out: 12 saved rows plus 48 blank rows count as 12.
        return Items?.Count(x => x.Id.HasValue) ?? 0;
    }

    /// <summary>
    /// Unassigned rows whose model lacks an id are skipped, while every tracked edited or new row
    /// contributes its model.
    /// </summary>
    public ItemLinkedCustomersSaveModel GetModel()
    {
        return new ItemLinkedCustomersSaveModel
        {
            UnassignedItemIds = _unassignedItems.Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList(),
            Items = _editedAndNewItems.Select(c => c.Model).ToList()
        };
    }

    protected override async Task ActionAfterLoad(bool concat)
    {
        // Rows with a customer are validated right after loading; blank rows are not.
        Items.Where(x => x.Customer != null).ForEach(x => x.Validate());
        if (Items.Count < EmptyLinesCount)
        {
            var newItems = new List<ItemLinkedCustomerViewModel>();
            // Items does not change inside the loop, so the bound stays EmptyLinesCount minus the
            // loaded count; each blank row is fully initialised before the whole batch is added at
            // once.
            for (var i = 0; i < EmptyLinesCount - Items.Count; i++)
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<ItemLinkedCustomerViewModel>();
                vm.ParentViewModel = this;
                await vm.Initialize();
                newItems.Add(vm);
            }

            Items.AddRange(newItems);
        }

        // Commands are re-queried because the rows, and so the selection, have changed.
        RaiseCanExecuteChanged();
    }

    private void SelectAll()
    {
        var items = Items.Where(x => x.IsSelectionEnabled).ToList();
        // Toggles the selection: when SelectedAll is true, all selectable rows are cleared,
        // otherwise all are selected; rows with IsSelectionEnabled false are untouched.
        var selectAll = !SelectedAll;
        items.ForEach(x => x.Selected = selectAll);
    }

    private void OpenItemHistory(ItemLinkedCustomerViewModel vmParam)
    {
    }

    /// <summary>
    /// The dialog inputs go through the shared ViewParams, so they must be set before the dialog is
    /// shown. The item's own price levels not tied to a warehouse are offered to the dialog.
    /// </summary>
    private void OpenItemPriceSettings(ItemLinkedCustomerViewModel vmParam)
    {
        ViewParams["InputParameter"] = vmParam.Model;
        ViewParams["ItemDefinedPriceLevels"] = ParentViewModel.ItemPriceLevels
            .Where(x => x.WarehouseId == null)
            .Select(x => x.GetModel())
            .ToList();

        // A null result leaves the row unchanged; otherwise the returned settings are applied, and
        // UpdateChildPriceLevels also runs for rows with IsParentItem.
        var model = _navigationExplorer.ShowCustomerItemPricingDialog().GetOutputResult<ItemLinkedCustomerDto>();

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
    /// Shows the invoice price history of this item for the customer of the given linked row
    /// (called by a linked customer row with its own id).
    /// </summary>
    public void ViewItemPriceHistory(long? linkedCustomerId)
    {
        // If no row has that id, the request is sent with a null CustomerId.
        var row = Items.FirstOrDefault(x => x.Model.Id == linkedCustomerId);

        ItemPriceHistoryViewModel.Show(new OMS.Models.Shared.Item.Item.CustomerItemInvoiceRequestModel
        {
            CustomerId = row?.Model.CustomerId,
            ItemId = ParentViewModel.Id
        });
    }

    private bool CanUnasignItem()
    {
        // A null Items gives false, so both commands stay disabled before the first load.
        return Items?.Any(c => c.Selected) == true;
    }

    private void UnassignItem()
    {
        // Saved selected rows are dropped from the tracked edits, recorded as unassigned and
        // removed from the list, so a later GetModel reports their ids instead of their changes.
        var viewModels = Items.Where(c => c.Selected && c.Id.HasValue).ToArray();
        foreach (var vm in viewModels)
        {
            _editedAndNewItems.Remove(vm);
        }

        _unassignedItems.AddRange(viewModels);
        Items.RemoveRange(viewModels);

        // Selected unsaved rows are not removed; clearing their customer and description turns
        // them back into blank rows.
        viewModels = Items.Where(x => x.Selected && !x.Id.HasValue).ToArray();
        foreach (var vm in viewModels)
        {
            vm.CustomDescription = null;
            vm.Customer = null;
        }
    }

    public void AssignPrice()
    {
        // All selected rows, saved or new, are handed to the parent's assign price panel.
        var viewModels = Items.Where(c => c.Selected).ToList();
        ParentViewModel.AssignPriceDetailedPanel.Show(viewModels);
    }

    /// <summary>
    ///  Add or remove edited or new
    /// </summary>
    /// <param name="viewModel"></param>
    public void AddOrRemoveEditedOrNewItem(ItemLinkedCustomerViewModel viewModel)
    {
        // Called after a row changes; the parent's commands are re-queried as well as this list's.
        ParentViewModel.RaiseCanExecuteChanged();
        // A row is tracked once when it has an id or a customer. Only an unsaved row whose
        // customer was cleared is removed, so a saved row stays tracked once it has been edited.
        if (viewModel.Id.HasValue || viewModel.Customer != null)
        {
            if (!_editedAndNewItems.Contains(viewModel))
            {
                _editedAndNewItems.Add(viewModel);
            }
        }
        else if (viewModel.Customer == null)
        {
            _editedAndNewItems.Remove(viewModel);
        }

        RaiseCanExecuteChanged();
    }

    public bool IsValid()
    {
        // Blank rows are ignored, so a list with no customers is valid; each filled row is
        // validated again on every call.
        return Items.Where(x => x.Customer != null).All(x => x.Validate() == Core.Validation.ValidationResult.Successful);
    }
}
