/*
 * Splits one or more ship orders, in one of three modes: by item quantity, by available items, or
 * by weight. LoadData loads the items of the orders in Model.ShipOrderIds and groups them into one
 * order view model per ship order, each holding its own item view models. Company settings decide
 * whether picked quantities prefill the split quantities and whether Save asks for a shipping
 * zone. Save reads the user's input from these view models and sends it to the matching ship order
 * or ship order item service, then runs the base save. Changing the split mode can overwrite every
 * item's split quantity with its picked quantity.
 */
using MireDex.Client.Utils;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.ShipOrders.DetailedPanels.Enums;
using OMS.ViewModels.ShipOrders.DetailedPanels.Models;

namespace OMS.ViewModels.ShipOrders.DetailedPanels.Split;

public class SplitShipOrderListByItemsDetailedPanelViewModel : DetailedPanelViewModel<SplitShipOrderListByItemsPanelModel>
{
    private readonly ShipOrderService _shipOrderService;
    private readonly ShipOrderItemService _shipOrderItemService;
    private readonly ZoneService _zoneService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    private ObservableRangeCollection<SplitShipOrderListByItemsDetailedPanelOrderViewModel> _orders;
    private ObservableRangeCollection<ShipOrderSplitMode> _splitModes;
    private ObservableRangeCollection<NameDto> _shippingZones;
    private NameDto _selectedShippingZone;
    private bool _splitByPickQty;
    private bool _canSelectWarehouse;
    public decimal? _totalWeight;
    
    
    public SplitShipOrderListByItemsDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
        ShipOrderItemService shipOrderItemService, ShipOrderService shipOrderService, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper, ZoneService zoneService, CompanySettingsProvider companySettingsProvider, NavigationExplorer navigationExplorer)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
        _zoneService = zoneService;
        _companySettingsProvider = companySettingsProvider;
        _navigationExplorer = navigationExplorer;
        _shipOrderItemService = shipOrderItemService;
        _shipOrderService = shipOrderService;
    }
    
    public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, NameDto>(() => OpenOrderCommand, OpenOrder);
    
    public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
        () => SearchZonesCommand, SearchZones);

    public ObservableRangeCollection<SplitShipOrderListByItemsDetailedPanelOrderViewModel> Orders
    {
        get => _orders;
        set
        {
            _orders = value;
            RaisePropertyChanged(() => Orders);
        }
    }

    public ObservableRangeCollection<NameDto> ShippingZones
    {
        get => _shippingZones;
        set => _shippingZones = value;
    }

    public NameDto SelectedShippingZone
    {
        get => _selectedShippingZone;
        set
        {
            _selectedShippingZone = value;
            RaisePropertyChanged(() => SelectedShippingZone);
        }
    }

    public ObservableRangeCollection<ShipOrderSplitMode> SplitModes
    {
        get => _splitModes;
        set
        {
            _splitModes = value;
            RaisePropertyChanged(() => SplitModes);
        }
    }
    
    /// <summary>
    /// The mode is stored on Model.ShipOrderSplitMode. Only a real change, as reported by
    /// SetProperty, triggers the picked-quantity prefill, so setting the same value again leaves
    /// edited quantities alone.
    /// </summary>
    [RequiredRule(Order = 0)]
    public ShipOrderSplitMode? SelectedShipOrderSplitMode { get => Model.ShipOrderSplitMode; set { if (SetProperty(() => SelectedShipOrderSplitMode, () => Model.ShipOrderSplitMode, Model, value)) TrySetPickedQtyToItems(); } }

    public bool SplitByPickQty
    {
        get => _splitByPickQty;
        set
        {
            _splitByPickQty = value;
            RaisePropertyChanged(() => SplitByPickQty);
        }
    }
    
    public DateTime? ActualShipDate => Model.ActualShipDate;

    public bool CanSelectWarehouse
    {
        get => _canSelectWarehouse;
        set => _canSelectWarehouse = value;
    }

    public bool ShowZoneAssignmentPopupOnSplit { get; set; }
    protected override async Task Save()
    {
        Wait(true);
        try
        {
        
            // The zone chosen in the panel wins. The dialog appears only when no zone is chosen
            // and the company setting asks for it. If the dialog returns no NameDto, zone stays
            // null and the split goes ahead without a zone id.
            var zone = SelectedShippingZone;
            if (zone is null && ShowZoneAssignmentPopupOnSplit)
            {
                ViewParams["InputModel"] = true;
                var dialogResult = _navigationExplorer.ShowAssignShippingZoneDialog();

                if (dialogResult?.HasOutputResult<NameDto>() == true)
                {
                    zone = dialogResult.GetOutputResult<NameDto>();
                }
            }

            if (SelectedShipOrderSplitMode == ShipOrderSplitMode.SplitByAvailItems)
            {
                IList<long> ids = new List<long>();
            
                // Selected rows decide which orders are split. The Distinct call keeps each order
                // id once: if two selected rows both carry ShipOrderId 5, the ids sent are [5].
                // With nothing selected, every order the panel was opened with is split.
                var selectedOrders = Orders.Where(x => x.Selected).ToList();

                if (selectedOrders.Any())
                {
                    ids = selectedOrders.Select(x => x.Model.ShipOrderId).Distinct().ToList();
                }
                else
                {
                    ids = Model.ShipOrderIds;
                }
            
                await _shipOrderService.SplitByAvail(ids, ActualShipDate, zone?.Id);
            }
            else if (SelectedShipOrderSplitMode == ShipOrderSplitMode.SplitByItemQty)
            {
                var items = Orders
                    .Where(x => x.Items is not null)
                    .SelectMany(x => x.Items)
                    .ToList();
            
                var splitItems = new List<OMS.Models.Shared.ShipOrder.SplitShipOrderItemModel> ();

                // Only items with a positive split quantity are sent. Items left empty or set to 0
                // stay on their order. If no item qualifies, an empty list is still passed to the
                // service.
                foreach (SplitShipOrderListByItemsDetailedPanelItemViewModel item in items)
                {
                    if (item.SplitQty is { } && item.SplitQty > 0)
                    {
                        splitItems.Add(new()
                        {
                            ShipOrderItemId = item.Model.Id,
                            SplitQty = item.SplitQty.Value,
                            ActualShipDate = ActualShipDate,
                            WarehouseId = item.SelectedWarehouse?.Id,
                            ShippingZoneId = zone?.Id,
                        });
                    }
                }

                await _shipOrderItemService.SplitShipOrderItems(splitItems);
            }
            else if (SelectedShipOrderSplitMode == ShipOrderSplitMode.SplitByWeight)
            {
                var items = Orders
                    .Where(x => x.Items is not null)
                    .SelectMany(x => x.Items)
                    .ToList();
            
                var splitItems = new List<OMS.Models.Shared.ShipOrder.SplitShipOrderItemModel>();
                // Works like the quantity mode, but sends SplitWeight and no SplitQty. Items with
                // no weight or a weight of 0 or less are skipped.
                foreach (SplitShipOrderListByItemsDetailedPanelItemViewModel item in items)
                {
                    if (item.SplitWeight is { } && item.SplitWeight > 0)
                    {
                        splitItems.Add(new()
                        {
                            ShipOrderItemId = item.Model.Id,
                            ActualShipDate = ActualShipDate,
                            WarehouseId = item.SelectedWarehouse?.Id,
                            SplitWeight = item.SplitWeight,
                            ShippingZoneId = zone?.Id,
                        });
                    }
                }
            
                await _shipOrderItemService.SplitShipOrderItems(splitItems);
            }

            // The base save runs only after the split call finishes. If the split throws, the base
            // save is skipped, but Wait(false) still runs.
            await base.Save();
        }
        finally
        {
            Wait(false);
        }
    }

    /// <summary>
    /// Set by LoadData to the sum of TotalWeight over all loaded items of all orders, and reset to
    /// null by ClearDataInternal.
    /// </summary>
    public decimal? TotalWeight
    {
        get => _totalWeight;
        set
        {
            _totalWeight = value;
            RaisePropertyChanged(() => TotalWeight);
        }
    }

    /// <summary>
    /// An empty or not yet loaded order list can never be saved. Otherwise both the panel's own
    /// validation rules, such as the required split mode, and every order's IsValid must pass.
    /// </summary>
    protected override bool CanSave()
    {
        if (Orders is null || Orders.Count == 0) return false;
        
        var validationResult = base.CanSave();
        
        var canSubmit = true;
        
        canSubmit = Orders.All(x => x.IsValid());
        
        return validationResult && canSubmit; 
    }

    /// <summary>
    /// Validate runs only after LoadData finishes, so the rules see the loaded orders rather than
    /// an empty list. The method is async void, so whoever calls InitData cannot await the load.
    /// </summary>
    protected override async void InitData(SplitShipOrderListByItemsPanelModel param)
    {
        Model = param;
        await LoadData();
        
        Validate();
    }

    /// <summary>
    /// ShipOrderIds is left untouched, so a later load can rebuild the same orders. The split mode,
    /// ship date, zone, orders and weight are all cleared.
    /// </summary>
    protected override void ClearDataInternal()
    {
        Orders = null;
        TotalWeight = null;
        Model.ShipOrderSplitMode = null;
        Model.ActualShipDate = null;
        SelectedShippingZone = null;
    }

    private async Task LoadData()
    {
        // IsInitialized stays false for the whole load and becomes true at the end, even when
        // there are no ids to load.
        IsInitialized = false;

        var splitModes = new List<ShipOrderSplitMode>()
        {
            ShipOrderSplitMode.SplitByItemQty,
            ShipOrderSplitMode.SplitByAvailItems,
            ShipOrderSplitMode.SplitByWeight,
        };
        // The order of this list is the order in which the modes are offered.
        SplitModes = new ObservableRangeCollection<ShipOrderSplitMode>(splitModes);
        // Orders starts as an empty collection rather than null, so with no ship order ids the
        // panel shows nothing and CanSave returns false.
        Orders = new();

        var settings = await _companySettingsProvider.Get();
        
        // This only stores the flag. The prefill itself happens later, when a split mode is chosen
        // in TrySetPickedQtyToItems.
        SplitByPickQty = settings.PrefillSplitQtyBasedOnPickedQtyByDefault;
        ShowZoneAssignmentPopupOnSplit = settings.ShowZoneAssignmentPopupOnSplit;
        
        var orderViewModels = new List<SplitShipOrderListByItemsDetailedPanelOrderViewModel>();

        if (Model.ShipOrderIds is not null && Model.ShipOrderIds.Count > 0)
        {
            Wait(true);
            var shipOrderItems = await _shipOrderItemService.LoadByShipOrderIds(Model.ShipOrderIds);

            await Async(() =>
            {
                // The first item of each group stands in as the order row's model, and the
                // order-level data is read from it. Groups come from the item list, so an order
                // with no items gets no row.
                var groupedByOrder = shipOrderItems.GroupBy(x => x.ShipOrderId);
                foreach (var orderGroup in groupedByOrder)
                {
                    var firstItem = orderGroup.FirstOrDefault();

                    if (firstItem is not null)
                    {
                        var orderListVm = DependencyLocatorBase.Resolve<SplitShipOrderListByItemsDetailedPanelOrderViewModel>();
                        orderListVm.Model = firstItem;
                        orderListVm.ParentViewModel = this;
                        // Initialize is started but not awaited (Forget), so the row is added and
                        // shown while its own setup may still be running.
                        orderListVm.Initialize().Forget();
                        orderViewModels.Add(orderListVm);
                
                        var itemListVms = new List<SplitShipOrderListByItemsDetailedPanelItemViewModel>();
                        // Items appear sorted by Index, and Id breaks ties. Items 7 and 3 that
                        // share Index 1 are listed as 3, then 7.
                        var orderedItems = orderGroup.OrderBy(x => x.Index).ThenBy(x => x.Id);
                        foreach (var orderedItem in orderedItems)
                        {
                            var itemListVm = DependencyLocatorBase.Resolve<SplitShipOrderListByItemsDetailedPanelItemViewModel>();
                            itemListVm.Model = orderedItem;
                            itemListVm.ParentViewModel = orderListVm;
                            // An item's warehouse can be changed only if it is not processed, is
                            // linked to a sale order, and is not a not-landed-cost item.
                            itemListVm.CanSelectWarehouse = !orderedItem.IsProcessed && orderedItem.SaleOrderId is { } && orderedItem.ItemType != Shared.Common.Enums.Item.ItemType.NotLandedCost;
                            itemListVm.Initialize().Forget();

                            itemListVms.Add(itemListVm);
                        }
                        
                        orderListVm.Items = new ObservableRangeCollection<SplitShipOrderListByItemsDetailedPanelItemViewModel>(itemListVms);
                        // Statuses are recomputed after Items is assigned, because they depend on
                        // the item list.
                        orderListVm.UpdateStatuses();
                    }
                }

                Orders = new ObservableRangeCollection<SplitShipOrderListByItemsDetailedPanelOrderViewModel>(orderViewModels);

                // The panel-level flag is true when at least one item in any order allows picking
                // a warehouse.
                CanSelectWarehouse = orderViewModels
                        .Where(x => x.Items is not null)
                        .SelectMany(x => x.Items)
                        .Any(x => x.CanSelectWarehouse);
            });
            
            TotalWeight = shipOrderItems.Sum(x => x.TotalWeight);
            
            Wait(false);
        }
        
        IsInitialized = true;
    }
    
    /// <summary>
    /// A refresh rebuilds every order and item view model, so any split quantities, weights or
    /// selections entered before it are discarded.
    /// </summary>
    protected override Task RefreshDataInternal(bool externalRefresh = false) => LoadData();

    /// <summary>
    /// A null entry does nothing. Otherwise the transaction is opened by its business object type
    /// and id, and the remaining arguments are passed as null.
    /// </summary>
    private void OpenOrder(NameDto nameDto)
    {
        if (nameDto is null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(nameDto.BusinessObjectType, nameDto.Id, null, null);
    }
    
    private async Task<bool> SearchZones(SearchFilterModel filter)
    {
        var data = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter()));

        // Skip 0 means a new search: the list is replaced, and the change is announced by hand
        // because the ShippingZones setter does not notify. Any later page is appended to the
        // existing list.
        if (filter.Skip == 0)
        {
            ShippingZones = new ObservableRangeCollection<NameDto>(data);
            RaisePropertyChanged(() => ShippingZones);
        }
        else
        {
            ShippingZones.AddRange(data);
        }

        // Returns whether this page brought back any zones.
        return data.Any();
    }
    private void TrySetPickedQtyToItems()
    {
        // Runs only when quantity mode is chosen and the company setting for picked-quantity
        // prefill is on. Choosing weight or available-items mode leaves existing quantities
        // untouched.
        if (SelectedShipOrderSplitMode != ShipOrderSplitMode.SplitByItemQty || !SplitByPickQty)
        {
            return;
        }

        foreach (SplitShipOrderListByItemsDetailedPanelOrderViewModel orderVm in Orders)
        {
            foreach (SplitShipOrderListByItemsDetailedPanelItemViewModel itemVm in orderVm.Items)
            {
                // Any quantity the user typed earlier is overwritten with the item's picked
                // quantity.
                itemVm.SplitQty = itemVm.PickedQty;
            }
        }
    }
}
