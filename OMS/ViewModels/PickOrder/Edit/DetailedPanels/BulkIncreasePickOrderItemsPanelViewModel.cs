/*
 * Drives a panel that lets the user raise the quantities of orders related to the selected pick
 * order items, then saves them in one call. LoadData fetches company settings and related-order
 * rows, wraps each row in a row view model, groups the rows by pick order item in a collection
 * view and treats the first row of each group as its header. Row edits call RecalculateHeader,
 * which spreads the header's available stock over the group and sets the warnings that CanSave
 * checks. Save sends every row with a nonzero quantity to PickOrderItemService while SaveCommand
 * is marked as running.
 */
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared.PickOrder;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.PickOrder.Edit.DetailedPanels.Models;
using System.Windows.Data;
using System.Threading.Tasks;

namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels;

public class BulkIncreasePickOrderItemsPanelViewModel: DetailedPanelViewModel<BulkIncreasePickOrderItemsPanelModel>
{
    private readonly PickOrderItemService _pickOrderItemService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly CommandExecutionManager _commandExecutionManager;
    private ICollectionView _orderItemsView;
    /// <summary>
    /// Holds the first row of each group, which carries the group's sums and warnings. It stays
    /// null until LoadData has built it.
    /// </summary>
    private IList<BulkIncreasePickOrderItemsPanelItemViewModel> _groupHeaders;
    private ObservableCollection<BulkIncreasePickOrderItemsPanelItemViewModel> _items;
    private string _searchQuery;

    public BulkIncreasePickOrderItemsPanelViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        CompanySettingsProvider companySettingsProvider,
        PickOrderItemService pickOrderItemService,
        CommandExecutionManager commandExecutionManager) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
        _companySettingsProvider = companySettingsProvider;
        _pickOrderItemService = pickOrderItemService;
        _commandExecutionManager = commandExecutionManager;
    }

    /// <summary>
    /// Clearing SearchQuery also refreshes the view, so all rows show again.
    /// </summary>
    public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, 
        () =>
    {
        SearchQuery = null;
    });

    protected bool SupportNegativeInventory { get; set; }
    public ObservableCollection<BulkIncreasePickOrderItemsPanelItemViewModel> Items { get => _items; set => _items = value; }
    /// <summary>
    /// Each assignment schedules a view refresh without awaiting it, so the setter returns at once.
    /// </summary>
    public string SearchQuery { get => _searchQuery; set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); RefreshView().Forget(); } }
    public ICollectionView OrderItemsView { get => _orderItemsView; set { _orderItemsView = value; RaisePropertyChanged(() => OrderItemsView); } }

    /// <summary>
    /// Recomputes one group after a row's quantity changes. Stock comes from the header's
    /// AvailableQtyInStock and is used up in row order. With 10 in stock and rows asking for 6 then
    /// 5, the first row leaves 4 and passes. The second asks for more than 4, so stock drops to 0
    /// and that row gets AvailableQtyWarning, or ShowNegativeInventoryWarning when negative
    /// inventory is allowed.
    /// </summary>
    public void RecalculateHeader(BulkIncreasePickOrderItemsPanelItemViewModel itemViewModel)
    {
        // Returns early while LoadData is still building the headers, because the IncreaseQty
        // setter fires before _groupHeaders exists.
        if (_groupHeaders == null || _groupHeaders.Count == 0)
        {
            return;
        }

        // Rows and headers share PickOrderItemId, so the header found here is the first row of the
        // item's own group.
        var header = _groupHeaders.First(x => x.PickOrderItemId == itemViewModel.PickOrderItemId);
        var headerItems = Items.Where(x => x.PickOrderItemId == header.PickOrderItemId).ToList();
        header.IncreasedQtySum = headerItems.Where(x => x.IncreaseQty != null).Sum(x => x.IncreaseQty!.Value);
        var availableQtyInStock = header.AvailableQtyInStock;
        foreach (var item in headerItems)
        {
            // Empty or zero rows use no stock and clear both warnings.
            if (item.IncreaseQty is null or 0)
            {
                item.AvailableQtyWarning = false;
                item.ShowNegativeInventoryWarning = false;
                continue;
            }

            if (item.IncreaseQty.Value <= availableQtyInStock)
            {
                availableQtyInStock -= item.IncreaseQty.Value;
                item.AvailableQtyWarning = false;
                item.ShowNegativeInventoryWarning = false;
            }
            else
            {
                availableQtyInStock = 0m;
                if (!item.CanCreateNegativeInventory)
                {
                    item.AvailableQtyWarning = true;
                }
                else
                {
                    item.ShowNegativeInventoryWarning = true;
                }
            }
        }

        // The group stays flagged until its rows add up exactly to OriginalIncreasedQty; for
        // example, against 4, rows of 3 and 1 clear the flag, while 3 alone keeps it.
        header.IncreaseQtyWarning = header.IncreasedQtySum != header.OriginalIncreasedQty;
        header.AvailableQtyWarning = headerItems.Any(x => x.AvailableQtyWarning);
        RaiseCanExecuteChanged();
    }

    protected override void ClearDataInternal()
    {
        _groupHeaders = null;
        _items = null;
        _searchQuery = null;

        RaisePropertiesChanged();
    }

    /// <summary>
    /// Saving stays disabled while a save is running, before data is loaded, while any header has a
    /// sum or stock warning and while any row has validation errors.
    /// </summary>
    protected override bool CanSave()
    {
        if (!_commandExecutionManager.CheckCommandCanExecute("SaveCommand"))
        {
            return false;
        }

        return base.CanSave() && _groupHeaders != null &&
               _groupHeaders.All(x => !x.IncreaseQtyWarning && !x.AvailableQtyWarning) &&
               Items != null &&
               Items.All(x => !x.HasErrors && !x.HasUnhandledErrors);
    }

    protected override async void InitData(BulkIncreasePickOrderItemsPanelModel param)
    {
        Model = param;
        await LoadData();
    }

    protected override async Task Save()
    {
        // Marking SaveCommand as running makes CanSave return false until SetCommandFinished, so
        // no second save can start in the meantime.
        _commandExecutionManager.SetCommandRunning("SaveCommand");
        Wait(true);
        var modelItems = new List<IncreaseRelatedOrderItemByPickOrderModel>();
        foreach (var item in Items)
        {
            // Rows left empty or at zero are not sent.
            if (item.IncreaseQty is not (null or 0))
            {
                modelItems.Add(new IncreaseRelatedOrderItemByPickOrderModel
                {
                    PickOrderItemId = item.PickOrderItemId,
                    ShipOrderItemId = item.Model.ShipOrderItemId!.Value,
                    InventoryLocationId = item.Model.InventoryLocationId,
                    IncreaseQty = new UomQty(item.IncreaseQty!.Value, item.Model.UnitOfMeasure?.Id)
                });
            }
        }

        await _pickOrderItemService.IncreaseRelatedOrderItems(modelItems);
        Wait(false);

        // The next action is passed back through ViewParams only when the model carries a
        // PickOrderId.
        if (Model.PickOrderId != null)
        {
            ViewParams["ResultModel"] = Model.ActionsManagerNextAction;
        }

        _commandExecutionManager.SetCommandFinished("SaveCommand");
        await base.Save();
    }

    #region Private

    private async Task LoadData()
    {
        // The groups of a panel shown before are dropped, so the new rows' quantities recalculate no old group.
        _groupHeaders = null;
        Wait(true);
        var companySettings = await _companySettingsProvider.Get();
        SupportNegativeInventory = companySettings.SupportNegativeInventory;
        // Only selected items that have an Id are requested.
        var itemModels = await _pickOrderItemService.LoadRelatedOrderItemsInfo(Model.SelectedPickOrderItems.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList());
        Wait(false);

        var itemVieModels = new List<BulkIncreasePickOrderItemsPanelItemViewModel>();
        foreach (var itemModel in itemModels)
        {
            var vm = DependencyLocatorBase.Resolve<BulkIncreasePickOrderItemsPanelItemViewModel>();
            vm.Model = itemModel;
            vm.ParentViewModel = this;
            // This company setting decides, in RecalculateHeader, whether overdrawn stock raises a
            // blocking warning or a negative-inventory warning.
            vm.CanCreateNegativeInventory = SupportNegativeInventory;
            await vm.Initialize();
            itemVieModels.Add(vm);
        }

        Items = new ObservableCollection<BulkIncreasePickOrderItemsPanelItemViewModel>(itemVieModels);
        // The view groups rows by PickOrderItemId and filters them through Filter. The headers
        // built below are the first row of each of these groups.
        OrderItemsView = CollectionViewSource.GetDefaultView(Items);
        OrderItemsView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(BulkIncreasePickOrderItemsPanelItemViewModel.PickOrderItemId)));
        OrderItemsView.Filter += Filter;

        var headers = Items
            .GroupBy(x => x.Model.Id)
            .ToList();

        _groupHeaders = new List<BulkIncreasePickOrderItemsPanelItemViewModel>(
            headers.Select(x =>
        {
            var headerItems = x.ToList();
            foreach (var item in x.ToList())
            {
                var model = Model.SelectedPickOrderItems.FirstOrDefault(g => g.Id == item.PickOrderItemId);
                // Every row in a group gets the group totals of ordered and allocated quantity;
                // for example, rows with 5 and 7 ordered both get 12.
                item.OrderedSum = headerItems.Sum(c => c.ShipOrderItemQty);
                item.AllocatedSum = headerItems.Sum(c => c.AllocatedQty);
                // The matching selected item must exist and have a PickedQty, or this line throws.
                item.OriginalIncreasedQty = model!.PickedQty!.Value - model!.AllocatedQty;
            }

            var header = x.First();
            // A single-row group is prefilled with the whole quantity, so it starts without a sum
            // warning. Larger groups start flagged until the user splits the quantity across their
            // rows.
            if (headerItems.Count == 1)
            {
                // The RecalculateHeader call made by this setter returns early, because
                // _groupHeaders is assigned only after this Select has been enumerated.
                header.IncreaseQty = header.OriginalIncreasedQty;
                header.IncreasedQtySum = header.OriginalIncreasedQty;
                return header;
            }

            header.IncreaseQtyWarning = true;
            return header;
        }));

        // With the headers in place, every row is recalculated once, so the initial warnings
        // reflect the prefilled quantities.
        foreach (var item in Items)
        {
            RecalculateHeader(item);
        }
    }

    /// <summary>
    /// Waits 50 ms, then refreshes the view on the synchronization context captured at the call.
    /// That context is the one the collection view belongs to.
    /// </summary>
    private async Task RefreshView()
    {
        await Task.Delay(50)
            .ContinueWith(_ =>
            {
                OrderItemsView.Refresh();
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Matches rows whose item name, description, customer name, or ship, sale or transfer order
    /// number contains the query, ignoring case by comparing ToUpperInvariant forms. Null fields
    /// never match, and an empty query shows every row.
    /// </summary>
    private bool Filter(object obj)
    {
        if (string.IsNullOrEmpty(SearchQuery))
        {
            return true;
        }

        bool containsItemName = false;
        bool containsItemDescription = false;
        bool containsShipOrder = false;
        bool containsSaleOrder = false;
        bool containsTransferOrder = false;
        bool containsCustomer = false;
        if (obj is BulkIncreasePickOrderItemsPanelItemViewModel item)
        {
            containsItemName = item.ItemName?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) ==
                               true;
            containsItemDescription = item.ItemDescription?.ToUpperInvariant()
                                        .Contains(SearchQuery.ToUpperInvariant()) == true;
            containsShipOrder = item.ShipOrderNumber?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) ==
                                true;
            containsSaleOrder = item.SaleOrderNumber?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) ==
                                true;
            containsTransferOrder = item.TransferOrderNumber?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) ==
                                true;
            containsCustomer = item.Model.CustomerName?.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()) ==
                               true;
        }

        return containsItemName || containsItemDescription || containsShipOrder || containsSaleOrder || containsTransferOrder || containsCustomer;
    }

    #endregion
}
