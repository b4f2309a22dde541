/*
 * Drives a scan screen where the user picks a work order, finds an item, enters a quantity and lot
 * number, and submits the scan through WorkOrderService.ScanWorkOrderAsync. Setting
 * SearchItemQuery starts a lookup that either selects the item through SetItemAsync or records an
 * error. Setting SelectedWorkOrder loads the full order into _workOrder, which scopes item
 * searches by warehouse and feeds the label prints. Focus walks the Fields dictionary as input is
 * accepted. When no unlocked field follows, the scan is saved if CanSave allows, and the form is
 * cleared except for locked fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.WorkOrder.ProductionLine;
using OMS.Domain.Models.WorkOrder.Scanning;
using OMS.ECommerce.Models;
using OMS.Managers.Sound;
using OMS.Measurements.Models;
using OMS.Measurements.Services;
using OMS.Models.Schedule;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.WorkOrder;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.WorkOrder;
using OMS.Navigation;
using OMS.Quoting.Models;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UserControls.Items.Dialogs;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.WorkOrder.Scanning;
using Dictionary = OMS.Resources.Dictionary;

/// <summary>
/// Edits a ScanBomModel. ItemDetail works on the same selected item and, at save time, supplies the
/// exception and secondary logs, image id and manufacturer part number.
/// </summary>
public class ScanBomViewModel : EditViewModel<ScanBomModel>
{
    private readonly WorkOrderService _workOrderService;
    private readonly ItemService _itemService;
    private readonly MessageDialog _messageDialog;
    private readonly SoundManager _soundManager;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly WorkOrderLabelPrintProvider _workOrderLabelPrintProvider;

    public ScanBomViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        OMS.Utils.Helpers.Messenger.Messenger messenger, WorkOrderService workOrderService,
        ItemService itemService, ScanBomItemDetailViewModel itemDetail, MessageDialog messageDialog, SoundManager soundManager,
        NavigationExplorer navigationExplorer,
        WorkOrderLabelPrintProvider workOrderLabelPrintProvider) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _workOrderService = workOrderService;
        _itemService = itemService;
        // Keys are property names, so MoveNextFieldAsync, Reset and ResetFocus look fields up with
        // nameof. Focus traversal follows the key enumeration of this dictionary.
        Fields = new Dictionary<string, FocusableField>
        {
            { nameof(SelectedWorkOrder), new FocusableField(0) },
            { nameof(SearchItemQuery), new FocusableField(1) },
            { nameof(ScannedQty), new FocusableField(2) },
            { nameof(LotNumber), new FocusableField(3) }
        };
        ItemDetail = itemDetail;
        _messageDialog = messageDialog;
        _soundManager = soundManager;
        _navigationExplorer = navigationExplorer;
        _workOrderLabelPrintProvider = workOrderLabelPrintProvider;
        ItemDetail.ParentViewModel = this;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchWorkOrdersCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWorkOrdersCommand, SearchWorkOrdersAsync);

    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByNameAsync);

    /// <summary>
    /// OpenWorkOrderCommand and ViewLogsCommand can only execute when the selected work order has
    /// an Id.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenWorkOrderCommand =>
        GetAsyncCommand<DelegateCommand>(() => OpenWorkOrderCommand, OpenWorkOrder, () => SelectedWorkOrder?.Id.HasValue == true);

    public SimpleAsyncDelegateCommand OpenSearchItemsDialogCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenSearchItemsDialogCommand,
        OpenSearchItemsDialogAsync);
    
    public SimpleAsyncDelegateCommand PrintGeneralLabelCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => PrintGeneralLabelCommand,
        PrintGeneralLabelAsync);
    
    public SimpleAsyncDelegateCommand PrintBomLabelCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => PrintBomLabelCommand,
       PrintBomLabelAsync);

    public SimpleAsyncDelegateCommand PrintTicketLabelCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => PrintTicketLabelCommand,
        PrintTicketLabelAsync);
    
    public DelegateCommand ViewLogsCommand => GetCommand<DelegateCommand>(() => ViewLogsCommand, ViewLogs,
        () => SelectedWorkOrder?.Id.HasValue == true);

    public IDictionary<string, FocusableField> Fields { get; }
    public ScanBomItemDetailViewModel ItemDetail { get; private set; }
    public bool ItemValid => !IsException;
    public bool IsException => _isException;

    private WorkOrderModel _workOrder;

    private ObservableRangeCollection<WorkOrderListItemDto> _workOrders;
    private ObservableRangeCollection<SellingItemModel> _items;
    private string _searchItemQuery;
    private string _itemErrorMessage;
    private bool _isException;

    /// <summary>
    /// Validation calls ValidateItem. ValidateNullValue makes the rule apply even to a null query,
    /// which is why Reset and RefreshError clear the query and then call Validate.
    /// </summary>
    [ActionRule(Order = 0, Action = nameof(ValidateItem), ValidateNullValue = true, ErrorMessage = "Field is required.")]
    public string SearchItemQuery
    {
        get => _searchItemQuery;
        set
        {
            // A typed or scanned query looks the item up.
            if (SetProperty(() => SearchItemQuery, ref _searchItemQuery, value))
            {
                // The lookup is not awaited, so the setter returns before the search finishes.
                // SearchItemAsync catches the lookup's exceptions.
                SearchItemAsync(value).Forget();
            }
        }
    }

    public SellingItemModel SelectedItem
    {
        get => Model.Item;
        set
        {
            // An item picked from the lookup is taken through SetItemAsync, which validates the item field.
            if (value is null || value == Model.Item)
            {
                // Clearing the item, or setting the item already held, is stored directly. It
                // skips the inactive-item prompt, the detail reset, validation and the focus move.
                Model.Item = value;
            }
            else
            {
                SetItemAsync(value).Forget();
            }
        }
    }

    public ObservableRangeCollection<SellingItemModel> Items { get => _items; set => SetProperty(() => Items, ref _items, value); }
    public ObservableRangeCollection<WorkOrderListItemDto> WorkOrders { get => _workOrders; set => SetProperty(() => WorkOrders, ref _workOrders, value); }

    [RequiredRule(Order = 0)]
    public decimal? ScannedQty { get => Model.ScannedQty; set => SetProperty(() => ScannedQty, () => Model.ScannedQty, Model, value); }

    public string LotNumber { get => Model.LotNumber; set => SetProperty(() => LotNumber, () => Model.LotNumber, Model, value); }

    [RequiredRule(Order = 0)]
    public WorkOrderListItemDto SelectedWorkOrder
    {
        get => Model.WorkOrder;
        set
        {
            // A picked order is loaded in full: its warehouse scopes the item search and the prints use it.
            if (SetProperty(() => SelectedWorkOrder, () => Model.WorkOrder, Model, value))
            {
                // This is not awaited, so until the load finishes _workOrder still holds the
                // previous order. A search started at once is scoped to that order's warehouse.
                LoadWorkOrderAsync().Forget();
            }
        }
    }

    public string ItemErrorMessage { get => _itemErrorMessage; set => SetProperty(() => ItemErrorMessage, ref _itemErrorMessage, value); }

    /// <summary>
    /// The warehouse of the loaded work order, null before one is loaded.
    /// </summary>
    public long? GetWarehouseId() => _workOrder?.Warehouse?.Id;

    /// <summary>
    /// Items without an Id are ignored. For an inactive item the user is asked to activate it. Yes
    /// activates it on the server and clears the local flag. No clears the selection and returns
    /// focus to the query field.
    /// </summary>
    public async Task SetItemAsync(SellingItemModel item)
    {
        if (item?.Id is null)
            return;

        if (item.IsInactive == true)
        {
            if (_messageDialog.Show(string.Format(Dictionary.m_Scan_IRC_DoYouWantToActivateItem, item.Name), MessageType.Question,
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                await _itemService.Activate(item.Id.Value);
                item.IsInactive = false;
            }
            else
            {
                SelectedItem = null;
                Fields[nameof(SearchItemQuery)].Focus();
                return;
            }
        }

        // Kept so OpenSearchItemsDialogAsync can fall back to this term when the query box is
        // empty.
        Model.SearchTerm = item.Name;

        ItemDetail.NewItem(item);
        // Item.Id is non-null here because of the check at the top, so the `?? 0` fallback is not
        // reached. Additional info is loaded for the Buy unit type and the loaded order's
        // warehouse.
        item.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel()
        {
            Ids = new List<long> { item.Id ?? 0 },
            UomType = UnitOfMeasureBusinessObjectType.Buy, WarehouseId = _workOrder?.Warehouse?.Id
        });
        Model.Item = item;
        RaisePropertyChanged(() => SelectedItem);

        // Re-runs ValidateItem now that SelectedItem is set, clearing a previous required-field
        // error.
        Validate(() => SearchItemQuery);

        MoveNextFieldAsync(nameof(SearchItemQuery)).Forget();
    }
    
    /// <summary>
    /// With an "Id" view parameter, the full order goes into _workOrder. A search by its number,
    /// taking one row, supplies the list DTO that SelectedWorkOrder binds to.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        await ItemDetail.Initialize();

        if (ViewParams.HasValue<long>("Id"))
        {
            var workOrderId = ViewParams.Get<long>("Id");
            _workOrder = await _workOrderService.Get(workOrderId);
            var workOrders = await _workOrderService.Search(new WorkOrderFilter { Number = _workOrder.Number, Skip = 0, Take = 1 });
            // Assigned on the model rather than through the setter, so LoadWorkOrderAsync does not
            // fetch the order again.
            Model.WorkOrder = workOrders.FirstOrDefault();
            RaisePropertyChanged(() => SelectedWorkOrder);
            // A locked work order field survives Reset and is skipped by focus traversal.
            Fields[nameof(SelectedWorkOrder)].Locked = true;
        }

        return true;
    }

    /// <summary>
    /// The caller discards this task, so errors are written to the console and not rethrown.
    /// </summary>
    private async Task SearchItemAsync(string name)
    {
        try
        {
            await SearchItemInternalAsync(name);
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception.Message);
        }
    }

    private async Task SearchItemInternalAsync(string name)
    {
        // An empty or null query clears the selected item; Reset and RefreshError rely on this
        // when they null the query.
        if (string.IsNullOrEmpty(name))
        {
            Model.Item = null;
            RaisePropertyChanged(() => SelectedItem);
            return;
        }

        // Take is int.MaxValue, so all matches come back in one call. Inactive items are included
        // so that SetItemAsync can offer to activate them.
        var filter = new SearchFilterModel
        {
            Search = name, Skip = 0, Take = int.MaxValue,
        };
        var result = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            UomType = UnitOfMeasureBusinessObjectType.Buy,
            IncludeAssemblyItems = true,
            WarehouseId = _workOrder?.Warehouse?.Id,
            ShowWithInactive = true
        });

        // A single result is taken even if its name differs from the query, for example when a
        // barcode was scanned.
        if (result.Count == 1)
        {
            RaisePropertyChanged(() => SelectedItem);
            await SetItemAsync(result.First());
        }
        else if (result.Count > 1)
        {
            RaisePropertyChanged(() => SelectedItem);
            // With several results, a trimmed, case-insensitive exact name match decides. Query "
            // bolt " against "Bolt" and "Bolt 10mm" keeps only "Bolt", which is then selected.
            var multipleResult = result.Where(x => x.Name.Equals(SearchItemQuery.Trim(), StringComparison.InvariantCultureIgnoreCase)).ToList();
            if (multipleResult.Count == 1)
            {
                await SetItemAsync(multipleResult.First());
            }
            else
            {
                // RefreshError gets the exact-match list. With several results and no exact match
                // its count is 0, so the not-found error is shown, not the more-than-one error.
                RefreshError(multipleResult, SearchItemQuery);
                MoveNextFieldAsync(nameof(SearchItemQuery)).Forget();
            }
        }
        else
        {
            RefreshError(result, SearchItemQuery);
            MoveNextFieldAsync(nameof(SearchItemQuery)).Forget();
        }
    }

    /// <summary>
    /// Keeps the trimmed query as the search term and as the detail's barcode, then clears the
    /// query and item. Nulling the query starts another lookup, which only clears the item. The
    /// error message and beep are only produced when IsException is true.
    /// </summary>
    private void RefreshError(IList<SellingItemModel> result, string searchQuery)
    {
        Model.SearchTerm = searchQuery.Trim();
        SearchItemQuery = null;

        ItemDetail.Reset();
        ItemDetail.ItemBarcode = Model.SearchTerm;

        SelectedItem = null;

        if (IsException && result.Count == 0)
        {
            ItemNotFoundError();
        }

        if (IsException && result.Count > 1)
        {
            ItemFoundMoreThanOneItemError();
        }

        Validate(() => SearchItemQuery);
    }

    private void ItemNotFoundError()
    {
        ItemErrorMessage = Dictionary.t_itemNotFound;

        _soundManager.PlayPosErrorBeepSound();
    }

    private void ItemFoundMoreThanOneItemError()
    {
        ItemErrorMessage = Dictionary.m_BulkAssignPallet_FoundMoreThanOneItem;

        _soundManager.PlayPosErrorBeepSound();
    }

    /// <summary>
    /// The item field passes when an item is chosen or when the scan is flagged as an exception.
    /// </summary>
    private bool ValidateItem()
    {
        return IsException || SelectedItem != null;
    }

    /// <summary>
    /// Does nothing without a selected Id, so clearing the selection leaves _workOrder as it was.
    /// </summary>
    private async Task LoadWorkOrderAsync()
    {
        if (SelectedWorkOrder?.Id.HasValue != true)
            return;

        var workOrder = await _workOrderService.Get(SelectedWorkOrder!.Id!.Value);
        _workOrder = workOrder;
    }


    private void ResetItem()
    {
        Model.Item = null;

        RaisePropertyChanged(() => SelectedItem);
    }

    /// <summary>
    /// A Skip of 0 starts a new list and a later page is appended. It returns true when the page
    /// had any rows.
    /// </summary>
    private async Task<bool> SearchWorkOrdersAsync(SearchFilterModel filter)
    {
        var orderFilter = new WorkOrderFilter
        {
            Number = filter.Search, Skip = filter.Skip, Take = filter.Take
        };
        var order = await _workOrderService.Search(orderFilter);
        if (filter.Skip == 0)
        {
            WorkOrders = new ObservableRangeCollection<WorkOrderListItemDto>(order);
        }
        else
        {
            WorkOrders.AddRange(order);
        }

        return order.Any();
    }

    /// <summary>
    /// Unlike SearchItemInternalAsync, this name search is not scoped to a warehouse or unit type
    /// and does not set ShowWithInactive.
    /// </summary>
    private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
    {
        var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            IncludeAssemblyItems = true
        });

        if (filter.Skip == 0)
        {
            Items = new ObservableRangeCollection<SellingItemModel>(items);
        }
        else
        {
            Items.AddRange(items);
        }

        return items.Any();
    }


    /// <summary>
    /// Blurs the current field and focuses the next unlocked one. From SearchItemQuery with
    /// ScannedQty locked, focus goes to LotNumber. After the last field, with nothing left, the
    /// scan is saved if CanSave passes. An unknown name does nothing.
    /// </summary>
    private async Task MoveNextFieldAsync(string currentName)
    {
        var fieldsNames = Fields.Keys.ToList();
        var index = fieldsNames.IndexOf(currentName);
        if (index < 0)
            return;
        Fields[fieldsNames[index]].FocusOut();
        for (var i = index + 1; i < fieldsNames.Count; i++)
        {
            if (!Fields[fieldsNames[i]].Locked && !Fields[fieldsNames[i]].Locked)
            {
                Fields[fieldsNames[i]].Focus();
                return;
            }
        }

        if (this.CanSave(null))
        {
            await SaveAndContinueAsync(null);
        }
    }

    /// <summary>
    /// Stays on the window and clears the form for the next scan instead of closing it.
    /// </summary>
    private async Task<bool> SaveAndContinueAsync(BaseChildControl window)
    {
        await SaveInternalAsync();
        Reset();
        return true;
    }

    /// <summary>
    /// Save stores the scan and closes the window (SaveAndProcessAsync).
    /// </summary>
    protected override Task<bool> Save(BaseChildControl window) => SaveAndProcessAsync(window);

    /// <summary>
    /// Saves, then closes the window with Result true and IsCancel false.
    /// </summary>
    private async Task<bool> SaveAndProcessAsync(BaseChildControl window)
    {
        await SaveInternalAsync();

        NavigationManager.CloseWindow(window, new CloseParameter() { Result = true, IsCancel = false });

        return true;
    }

    /// <summary>
    /// Copies the detail data into the model before the service call, and returns the service task
    /// so callers await the actual save.
    /// </summary>
    private Task SaveInternalAsync()
    {
        Model.ExceptionLog = ItemDetail.ExceptionLog;
        Model.SecondaryLog = ItemDetail.SecondaryLog;
        Model.ImageId = ItemDetail.ImageId;
        Model.ManufacturerPartNumber = ItemDetail.ItemMpNumber;
        return _workOrderService.ScanWorkOrderAsync(Model);
    }

    /// <summary>
    /// Clears only unlocked fields, so a locked work order or quantity carries over into the next
    /// scan. Clearing SelectedWorkOrder goes through its setter, whose load returns early on null.
    /// </summary>
    private void Reset()
    {
        if (!Fields[nameof(SelectedWorkOrder)].Locked)
        {
            SelectedWorkOrder = null;
        }

        if (!Fields[nameof(SearchItemQuery)].Locked)
        {
            ItemDetail.Reset();
            SearchItemQuery = null;
            SelectedItem = null;
            Model.SearchTerm = null;
        }

        if (!Fields[nameof(ScannedQty)].Locked)
        {
            ScannedQty = null;
        }

        if (!Fields[nameof(LotNumber)].Locked)
        {
            LotNumber = null;
        }

        ResetFocus().Forget();
        Validate(() => SearchItemQuery);
    }

    /// <summary>
    /// After a 70 ms delay, the continuation runs on the caller's synchronization context and
    /// focuses the first unlocked field. skipReceipt leaves the work order field out; Reset uses
    /// the default false.
    /// </summary>
    private async Task ResetFocus(bool skipReceipt = false)
    {
        await Task.Delay(70).ContinueWith(
            _ =>
            {
                var fieldsNames = Fields.Keys.ToList();
                if (skipReceipt)
                {
                    fieldsNames = fieldsNames.Where(name => name != nameof(SelectedWorkOrder)).ToList();
                }

                for (var i = 0; i < fieldsNames.Count; i++)
                {
                    if (!Fields[fieldsNames[i]].Locked && !Fields[fieldsNames[i]].Locked)
                    {
                        Fields[fieldsNames[i]].Focus();
                        return;
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Passes the Id to the work order view, then reloads the order into _workOrder.
    /// </summary>
    private async Task OpenWorkOrder()
    {
        if (SelectedWorkOrder?.Id.HasValue != true)
            return;

        ViewParams["Id"] = SelectedWorkOrder.Id;
        _navigationExplorer.ShowWorkOrder();

        var workOrder = await _workOrderService.Get(SelectedWorkOrder!.Id!.Value);
        _workOrder = workOrder;
    }

    private void KeyboardEnter(string name)
    {
        MoveNextFieldAsync(name).Forget();
    }

    /// <summary>
    /// The dialog gets the warehouse and the query. When the query was cleared by RefreshError, it
    /// gets the last search term instead. A returned item goes through SetItemAsync, including the
    /// inactive-item prompt.
    /// </summary>
    private async Task OpenSearchItemsDialogAsync()
    {
        ViewParams["Warehouse"] = GetWarehouseId();
        ViewParams["InputParameter"] = string.IsNullOrEmpty(SearchItemQuery) ? Model.SearchTerm : SearchItemQuery;
        var item = await NavigationManager.ShowDialogControl<object, SellingItemModel, ItemNotFoundDialog>();
        if (item != null)
        {
            await SetItemAsync(item);
        }
    }

    private void ViewLogs()
    {
        if (SelectedWorkOrder?.Id.HasValue != true)
            return;

        // The view parameter carries the plain long Id for the logs view.
        ViewParams["Id"] = SelectedWorkOrder.Id.Value;
        _navigationExplorer.ShowWorkOrderLogs();
    }


    /// <summary>
    /// Ticket and BOM prints return quietly when the first production flow item has no tickets.
    /// </summary>
    private async Task PrintTicketLabelAsync()
    {
        if (_workOrder.ProductionFlowItems[0].Tickets.Count == 0)
            return;
        await _workOrderLabelPrintProvider.ProductionPrint(_workOrder);
    }

    private async Task PrintBomLabelAsync()
    {
        if (_workOrder.ProductionFlowItems[0].Tickets.Count == 0)
            return;

        await _workOrderLabelPrintProvider.BomLabelPrint(_workOrder);
    }

    /// <summary>
    /// Prints with the loaded order without the ticket check used by the other two prints.
    /// </summary>
    private async Task PrintGeneralLabelAsync()
    {
        await _workOrderLabelPrintProvider.ProductionPrint(_workOrder);
    }
}
