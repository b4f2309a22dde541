/*
 * Backs a dialog that shows, for each line of a sale order or quote, where stock could come from,
 * and lets the user choose how the selected line is allocated. InitializeInternal reads the input
 * model from ViewParams and asks AllocationManagerService for allocation info for all lines in one
 * call. It then copies company settings into flags and wraps each result in an item view model
 * that InitItemInfo finishes. RefreshAllocationInfoInternal and the two tab refresh methods reload
 * data later and rebuild an item's child collections, grouping stock rows through
 * GroupInStockItems and SortStockItems. Save and CreateWorkOrderForLine go through
 * CommitAllocations, which writes the selected item's choices back onto its sale order line and
 * collects that line in _resolvedItems, the result returned when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.AllocationManagement;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Managers.SaleOrder.Interfaces;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.AllocationManagement.Models;
using OMS.ViewModels.SaleOrder.Params;
using DDE = OMS.Domain.Models.SaleOrders.SaleOrderItemAllocationModel;
using DefaultFilter =
  OMS.Models.Shared.SaleOrder.SaleOrderAllocationInfoExistingPoFilter;
using Res = OMS.Resources.Dictionary;

namespace OMS.ViewModels.SaleOrder.AllocationManagement;

public partial class SaleOrderAllocationManagementViewModel : EditViewModel
{
  /// <summary>
  /// Service that loads allocation info, existing purchase orders and in-stock inventory for the
  /// lines shown here.
  /// </summary>
  private readonly AllocationManagerService _allocationManagerService;
  /// <summary>
  /// Source of company settings; it is read at initialization and again on each refresh, so
  /// grouping and sorting follow the current values.
  /// </summary>
  private readonly CompanySettingsProvider _companySettingsProvider;
  /// <summary>
  /// Shows the yes/no confirmations in Save; any answer other than Yes makes Save return false and
  /// keeps the window open.
  /// </summary>
  private readonly MessageDialog _messageDialog;

  /// <summary>
  /// Used to open the actions manager dialog and to close this window or its owner.
  /// </summary>
  private readonly NavigationExplorer _navigationExplorer;
  /// <summary>
  /// Maps a line's stored allocation type, not-reserve subtype and item type into the dialog's
  /// allocation type; ConvertAllocationType in this class maps the other way.
  /// </summary>
  private readonly ISaleOrderAllocationTypeManager _saleOrderAllocationTypeManager;
  private readonly WarehouseService _warehouseService;
  /// <summary>
  /// Cache behind InputModel; Cancel and Save reset it to null so the next read goes back to
  /// ViewParams.
  /// </summary>
  private SaleOrderAllocationManagerInputModel _inputModel;
  /// <summary>
  /// Position of the caller's preselected line within InputModel.Items, or -1 when none matched;
  /// Items is filled in the same order, so InitializeInternal uses this position to index Items
  /// directly.
  /// </summary>
  private int _selectedIndex = -1;

  /// <summary>
  /// Only stores dependencies; no data is loaded until InitializeInternal runs.
  /// </summary>
  public SaleOrderAllocationManagementViewModel(
    IValidationManager validationManager, ViewParams viewParams,
    NavigationExplorer navigationExplorer, NavigationManager navigationManager,
    AllocationManagerService allocationManagerService,
    CompanySettingsProvider companySettingsProvider, Messenger messenger,
    WarehouseService warehouseService, MessageDialog messageDialog,
    ISaleOrderAllocationTypeManager saleOrderAllocationTypeManager) : base(
    validationManager, viewParams, navigationManager, messenger)
  {
    _companySettingsProvider = companySettingsProvider;
    _allocationManagerService = allocationManagerService;
    _navigationExplorer = navigationExplorer;
    _warehouseService = warehouseService;
    _messageDialog = messageDialog;
    _saleOrderAllocationTypeManager = saleOrderAllocationTypeManager;
  }

  /// <summary>
  /// Exposes RefreshAllocationInfoInternal as an async command, so the view can reload stock
  /// figures without reopening the dialog.
  /// </summary>
  public SimpleAsyncDelegateCommand RefreshAllocationInfoCommand => GetAsyncCommand(
    () => RefreshAllocationInfoCommand, RefreshAllocationInfoInternal);

  /// <summary>
  /// These three flags come straight from the consignment, drop ship and
  /// inventory-adjustment-on-sale-order settings and are set once in InitializeInternal.
  /// </summary>
  public bool CanSetConsignment { get; private set; }
  public bool CanSetDropShip { get; private set; }
  public bool CanCreateAdjustment { get; private set; }

  /// <summary>
  /// Decides whether an item's own cost overrides the loaded average cost when the adjustment cost
  /// is filled in, both at initialization and on refresh.
  /// </summary>
  public InventoryAdjustmentBasedCostType InventoryAdjustmentBasedCostType
  { get; private set; }
  /// <summary>
  /// Copies of company settings assigned in InitializeInternal; InitItemInfo reads the two auto-add
  /// flags to preselect an existing purchase order for increased quantities.
  /// </summary>
  public bool CompanySettingsSupportSkipAllocation { get; set; }
  public bool CompanySettingsSupportBackOrder { get; set; }
  public bool CompanySettingsAutoAddToExistingItem { get; set; }

  public bool CompanySettingsAutoAddItemToExistingPOAndMergeQty { get; set; }
  public bool CompanySettingsAutomaticallyAllocateFromTheSameLot { get; set; }

  /// <summary>
  /// One entry per line of InputModel.Items, in the same order; RefreshAllocationInfoInternal pairs
  /// these entries with reloaded results by index.
  /// </summary>
  public ObservableRangeCollection<SaleOrderAllocationManagementItemViewModel> Items
  {
    get;
    private set;
  }

  private SaleOrderAllocationManagementItemViewModel _selectedItem;

  /// <summary>
  /// The line whose allocation CanSave validates and CommitAllocations writes back; no other item
  /// is committed on save.
  /// </summary>
  public SaleOrderAllocationManagementItemViewModel SelectedItem { get => _selectedItem; set => SetProperty(() => SelectedItem, ref _selectedItem, value); }

  /// <summary>
  /// Sale order lines updated by CommitAllocations, created on first use and passed as the close
  /// result so the caller can apply them. Each line is added at most once.
  /// </summary>
  private IList<SaleOrderItemModel> _resolvedItems;

  /// <summary>
  /// Forced on when continuing to the actions manager, otherwise set when the order status is not
  /// processed. It selects the quantity-available formula and lets CommitAllocations write back.
  /// </summary>
  public bool IsQuote { get; private set; }

  /// <summary>
  /// Every warehouse, loaded in InitializeInternal; RefreshAllocationInfoInternal filters this list
  /// into per-item warehouse choices, so it must be filled before a refresh.
  /// </summary>
  public IList<WarehouseDto> AllWarehouses { get; set; }

  public SaleOrderAllocationManagerInputModel InputModel
  {
    // Read lazily from ViewParams under the CheckAvailabilityInputModel key and cached once found;
    // if the key holds nothing, null is returned and the lookup repeats on the next read.
    get
    {
      if (_inputModel != null)
        return _inputModel;

      var item = ViewParams.Get<SaleOrderAllocationManagerInputModel>(
        "CheckAvailabilityInputModel");

      if (item != null)
      {
        _inputModel = item;
      }

      return _inputModel;
    }
  }

  /// <summary>
  /// Item types allowed for production line requests, cast from the numeric values in company
  /// settings; null when that setting list is null.
  /// </summary>
  public IList<ItemType> AvailableToProductionRequestItemTypes { get; set; }

  /// <summary>
  /// Reloads allocation info for every input line and refreshes the matching entries of Items in
  /// place, rebuilding their child collections and availability flags. Loaded results are paired
  /// with Items by position, so the service must return them in the order of idModels and no more
  /// than Items holds.
  /// </summary>
  public async Task RefreshAllocationInfoInternal()
  {
    List<ShortSaleOrderItemTypeModel> idModels = [];

    // Fetched once up front and passed to every GroupInStockItems call in the loop.
    var settings = await _companySettingsProvider.Get();

    foreach (var saleOrderItem in InputModel.Items)
    {
      var shortModel = new ShortSaleOrderItemTypeModel
      {
        SaleOrderItemId = saleOrderItem.Id,
        ItemId = saleOrderItem.Item.Id.Value,
        Ordered = saleOrderItem.Qty.GetValueOrDefault(),
        UnitOfMeasureId = saleOrderItem.UnitOfMeasure?.Id,
        UniqueId = saleOrderItem.InternalUniqueId
      };

      // An increase is sent only for orders past the not-processed status and only when the
      // quantity grew; Qty 12 against OriginalQty 8 sends IncreasedQty 4. Unlike
      // InitializeInternal, this check does not also require the line to be processed.
      if (saleOrderItem.Qty.HasValue && saleOrderItem.OriginalQty.HasValue &&
          saleOrderItem.Qty.Value > saleOrderItem.OriginalQty.Value &&
          !InputModel.SaleOrderStatus.IsNotProcessed())
      {
        shortModel.IncreasedQty =
          saleOrderItem.Qty.Value - saleOrderItem.OriginalQty.Value;
      }

      idModels.Add(shortModel);
    }

    // The request carries the order warehouse, the default allocation warehouse and the
    // other-stores flag; the fifth argument is passed as null.
    var loadedItems = await _allocationManagerService.LoadSaleOrderAllocationInfo(
      idModels, InputModel.WarehouseId, InputModel.DefaultAllocationWarehouseId,
      InputModel.CheckOtherStores, null, InputModel.CustomerId);


    for (var i = 0; i < loadedItems.Count; i++)
    {
      var itemInfo = Items[i];
      // Null entries in Items are skipped and keep their previous data.
      if (itemInfo is null)
      {
        continue;
      }

      // On-hand figures and the allocate-and-reserve flag come from the reloaded result, while the
      // quantity available below is read from the item's model.
      itemInfo.QuantityOnHand = loadedItems[i].QuantityOnHand;
      itemInfo.QuantityOnHandWithoutNegative = loadedItems[i].QuantityOnHandWithoutNegative;
      itemInfo.CanAllocateAvailableAndReservePO = loadedItems[i].CanAllocateAndReserved;

      // For quotes and for lines not yet saved (no SaleOrderItemId), availability is the smaller
      // of on-hand and ordered quantity: 10 on hand with 4 ordered gives 4, and 3 on hand gives 3.
      // Saved lines use the shipping-available quantity. Both read itemInfo.Model, which this loop
      // does not replace.
      if (IsQuote || !itemInfo.Model.SaleOrderItemId.HasValue)
      {
        itemInfo.QuantityAvailable =
          itemInfo.Model.QuantityOnHand > itemInfo.Model.QuantityOnSaleOrder
            ? itemInfo.Model.QuantityOnSaleOrder
            : itemInfo.Model.QuantityOnHand;
      }
      else
      {
        itemInfo.QuantityAvailable = itemInfo.Model.ShippingAvailableQty;
      }

      // The same figure is pushed onto the line's item and its real available quantity, so the
      // order screen shows what this dialog shows.
      itemInfo.ItemViewModel.Item.InStock = itemInfo.ItemViewModel.RealAvailableQty
        = itemInfo.QuantityAvailable;

      // With item-cost based adjustments the item's own cost wins, and the loaded average cost is
      // used only when the item or its cost is null. With any other type the loaded average cost
      // fills both fields.
      if (InventoryAdjustmentBasedCostType ==
          InventoryAdjustmentBasedCostType.ItemCost)
      {
        itemInfo.Model.ItemAvgCost = itemInfo.ItemViewModel?.Item?.ItemCost
                                   ?? loadedItems[i].ItemAvgCost;
        itemInfo.AdjustmentCost = itemInfo.Model.ItemAvgCost;
      }
      else
      {
        itemInfo.Model.ItemAvgCost = loadedItems[i].ItemAvgCost;
        itemInfo.AdjustmentCost = loadedItems[i].ItemAvgCost;
      }

      // The item's additional info, when present, takes the loaded average cost whichever
      // adjustment cost type applies.
      if (itemInfo.ItemViewModel.Item.AdditionalInfo is not null)
      {
        itemInfo.ItemViewModel.Item.AdditionalInfo.AvgCost =
          loadedItems[i].ItemAvgCost;
      }

      // Each loaded collection is defaulted to an empty list before projection, so Select never
      // runs on null and the item gets an empty collection instead.
      loadedItems[i].InStockItems ??=
        [];

      // In-stock rows follow the item's pallet and expiration grouping flags, while damaged rows
      // further down are grouped with both flags off.
      var models = GroupInStockItems(loadedItems[i].InStockItems,
        itemInfo.GroupByPallet, itemInfo.GroupByExpirationDate, settings);
      // Each grouped row gets a container-created view model whose ParentViewModel points at the
      // owning item, which is how a row reaches its item.
      itemInfo.InStockItems = new ObservableRangeCollection<SaleOrderAllocationManagementInStockItemViewModel>(
        models.Select(x =>
        {
          var item = DependencyLocatorBase.
                     Initialize<
                       SaleOrderAllocationManagementInStockItemViewModel>();
          item.Model = x;
          item.ParentViewModel = itemInfo;
          return item;
        }));

      loadedItems[i].ProductionLineRequestItems ??=
        [];

      itemInfo.ProductionLineRequestItems =
        new ObservableRangeCollection<SaleOrderAllocationManagementProductionLineRequestItemViewModel>(
          loadedItems[i].ProductionLineRequestItems.Select(x =>
          {
            var item = DependencyLocatorBase.
                       Initialize<
                         SaleOrderAllocationManagementProductionLineRequestItemViewModel>();
            item.Model = x;
            item.ParentViewModel = itemInfo;
            return item;
          }));

      loadedItems[i].PurchaseOrderItems ??= [];

      itemInfo.PurchaseOrderItems =
        new ObservableRangeCollection<SaleOrderAllocationManagementPurchaseOrderItemViewModel>(
          loadedItems[i].PurchaseOrderItems.Select(
            x =>
            {
              var item = DependencyLocatorBase.
                         Initialize<
                           SaleOrderAllocationManagementPurchaseOrderItemViewModel>();

              item.Model = x;
              item.ParentViewModel = itemInfo;

              return item;
            }));

      loadedItems[i].AddIntoExistingPurchaseOrders ??= [];

      itemInfo.AddToExistingPurchaseOrders =
        new ObservableRangeCollection<SaleOrderAllocationManagementAddToExistingPurchaseOrderViewModel>(
          loadedItems[i].AddIntoExistingPurchaseOrders.Select(x =>
          {
            var item = DependencyLocatorBase.
                       Initialize<
                         SaleOrderAllocationManagementAddToExistingPurchaseOrderViewModel>();
            item.Model = x;
            item.ParentViewModel = itemInfo;
            return item;
          }));

      loadedItems[i].InStockDamagedItems ??= [];

      var stockItems = GroupInStockItems(loadedItems[i].InStockDamagedItems,
        false, false, settings);
      itemInfo.InStockDamagedItems =
        new ObservableRangeCollection<SaleOrderAllocationManagementInStockItemViewModel>(
          stockItems.Select(x =>
          {
            var item = DependencyLocatorBase.
                       Initialize<
                         SaleOrderAllocationManagementInStockItemViewModel>();
            item.Model = x;
            item.ParentViewModel = itemInfo;
            return item;
          }));

      loadedItems[i].OtherStoresStockItems ??=
        [];

      itemInfo.OtherWarehouseStockItems =
        new ObservableRangeCollection<SaleOrderAllocationManagementOtherWarehouseStockItemViewModel>(
          loadedItems[i].OtherStoresStockItems.Select(x =>
          {
            var item = DependencyLocatorBase.
                       Initialize<
                         SaleOrderAllocationManagementOtherWarehouseStockItemViewModel>();
            item.Model = x;
            item.ParentViewModel = itemInfo;
            return item;
          }));

      // Runs after all child collections are replaced, so the status is derived from the new data.
      itemInfo.InitStatus();

      // Defaulted so that the warehouse filter below can run on an item whose model had no
      // other-store rows.
      if (itemInfo.Model.OtherStoresStockItems is null)
      {
        itemInfo.Model.OtherStoresStockItems =
          new List<WarehouseQtyModel>();
      }

      // The quantity the item must cover: the increase when there is one, else the full ordered
      // quantity.
      var orderItemQty = itemInfo.IncreasedQty ?? itemInfo.QuantityOnSaleOrder;

      // Another warehouse qualifies only when it alone holds the whole quantity; with orderItemQty
      // 5, a store with 5 qualifies and one with 4 does not. The order's own warehouse and rows
      // without a warehouse id are left out.
      var availStoreIds = itemInfo.Model.OtherStoresStockItems
        .Where(x =>x.WarehouseId != InputModel.WarehouseId
                   && x.Qty >= orderItemQty && x.WarehouseId != null)
        .Select(x => x.WarehouseId.Value).ToList();

      // Turns the qualifying ids into warehouse records from AllWarehouses; ids with no match
      // there are dropped.
      var whs = AllWarehouses.Where(x
        => x.Id is not null && availStoreIds.Contains(x.Id.Value)).ToList();

      itemInfo.Warehouses = new ObservableCollection<WarehouseDto>(whs);

      // The line's own allocation warehouse, else the order's default one; Warehouse becomes null
      // when that id is not among the qualifying other warehouses.
      var allocationWarehouseId = itemInfo.ItemViewModel.AllocationWarehouseId
        ?? InputModel.DefaultAllocationWarehouseId;

      itemInfo.Warehouse = itemInfo.Warehouses.FirstOrDefault(x => x.Id
        == allocationWarehouseId);

      // Stock is counted only in allocationWarehouseId, or in the order warehouse when that id is
      // null; rows of 3 and 2 units there with orderItemQty 5 set the flag to true. A null
      // InStockItems counts as 0.
      var s = itemInfo.Model.InStockItems?
                      .Where(x => x.StoreId == (allocationWarehouseId
                                               ?? InputModel.WarehouseId))
                      .Sum(x => x.Qty)
              ?? 0;

      itemInfo.AvailableStockInSaleOrderWarehouse = s >= orderItemQty;

      // Incoming purchase order quantity is counted in the default allocation warehouse, or the
      // order warehouse when that is null, not in the line's own allocation warehouse.
      var q = itemInfo.Model.PurchaseOrderItems?
                      .Where(x => x.StoreId == (InputModel
                                                  .DefaultAllocationWarehouseId
                                               ?? InputModel.WarehouseId))
                      .Sum(x => x.Qty) ??
              0;

      itemInfo.AvailableIncomingPoInSaleOrderWarehouse = q >= orderItemQty;

      itemInfo.AllocationLifecycle = loadedItems[i]
        .AllocationLifecycle;

      // Counters and notifications come after all assignments, so bound views and commands see the
      // final values.
      itemInfo.UpdateCounters();
      itemInfo.RaisePropertiesChanged();
      itemInfo.RaiseCanExecuteChanged();
    }
  }

  /// <summary>
  /// Merges raw stock rows into display rows by a key that always includes id, name, business
  /// object type, date, case number, store, damage type and location; the two flags add expiration
  /// date and/or lot fields to that key. Merged quantities are summed, and each source row is kept
  /// in InventoryInfos as an inventory id and quantity pair. A null input returns an empty list;
  /// every other path ends in SortStockItems.
  /// </summary>
  public IList<SaleOrderAllocationManagementInStockGroupedItemModel> GroupInStockItems(
    IList<SaleOrderAllocationManagementInStockItemModel> stockItems,
    bool groupByPallet, bool groupByExpirationDate,
    CompanySettingsDto companySettings)
  {
    if (stockItems is null)
    {
      return new List<SaleOrderAllocationManagementInStockGroupedItemModel>();
    }

    var finalModels = new List<SaleOrderAllocationManagementInStockGroupedItemModel>();

    // With neither flag set, rows from different lots merge: lot A with qty 3 and lot B with qty 2
    // in one location become one row with qty 5, LotNumber "A; B" and both lot ids.
    if (!groupByExpirationDate && !groupByPallet)
    {
      foreach (var group in stockItems.GroupBy(stockItem => new
        {
          stockItem.Id, stockItem.Name, stockItem.BusinessObjectType,
          stockItem.Date, stockItem.CaseNumber, stockItem.StoreId,
          stockItem.Store, stockItem.DamageType, stockItem.Location,
          stockItem.LocationType
        }).ToList())
      {
        // Empty lot numbers are dropped and duplicates removed before joining, so the display text
        // holds no blank entries.
        List<string> lotNumbers =
        [
          .. group.Where(x => !string.IsNullOrEmpty(x.LotNumber))
                  .Select(x => x.LotNumber).Distinct()
        ];

        // The last sold date is the latest among the merged rows, or null when none has one,
        // because Max with a nullable selector returns null for an empty sequence.
        var model = new SaleOrderAllocationManagementInStockGroupedItemModel
        {
          Id = group.Key.Id,
          BusinessObjectType =
            group.Key.BusinessObjectType,
          Name = group.Key.Name,
          Date = group.Key.Date,
          CaseNumber = group.Key.CaseNumber,
          LotNumber = string.Join("; ", lotNumbers),
          LotNumbers = lotNumbers,
          StoreId = group.Key.StoreId,
          Store = group.Key.Store,
          Location = group.Key.Location,
          LocationType = group.Key.LocationType,
          DamageType = group.Key.DamageType,
          Qty = group.Sum(x => x.Qty),
          InventoryInfos = group.Select(x =>
                                  new KeyValuePair<long, decimal>(
                                    x.InventoryId, x.Qty))
                                .ToList(),
          LotNumberLastSoldDate = group.Where(x => x.LotNumberLastSoldDate
                                                             .HasValue)
                                       .Max(x => x.LotNumberLastSoldDate),

          LotIds = group.Where(x => x.LotId.HasValue)
                        .Select(x => x.LotId.Value).ToList()
        };

        finalModels.Add(model);
      }

      return SortStockItems(finalModels, companySettings);
    }

    // With both flags set, the key also holds lot number, lot id, lot last sold date and
    // expiration day, so each row carries a single lot and a single expiration day.
    if (groupByExpirationDate && groupByPallet)
    {
      // ExpirationDate is cut to its date part, so rows expiring on the same day at different
      // times merge.
      foreach (var group in stockItems.GroupBy(stockItem => new
        {
          stockItem.Id, stockItem.Name, stockItem.BusinessObjectType,
          stockItem.Date, stockItem.CaseNumber, stockItem.StoreId,
          stockItem.Store, stockItem.DamageType, stockItem.Location,
          stockItem.LocationType, stockItem.LotNumber, stockItem.LotId,
          stockItem.LotNumberLastSoldDate,
          ExpirationDate = stockItem.ExpirationDate?.Date
        }).ToList())
      {
        var model = new SaleOrderAllocationManagementInStockGroupedItemModel
        {
          Id = group.Key.Id,
          BusinessObjectType =
            group.Key.BusinessObjectType,
          Name = group.Key.Name,
          Date = group.Key.Date,
          CaseNumber = group.Key.CaseNumber,
          LotNumber = group.Key.LotNumber,
          LotNumbers = new List<string> { group.Key.LotNumber },
          LotNumberLastSoldDate = group.Key.LotNumberLastSoldDate,
          ExpirationDate = group.Key.ExpirationDate,
          StoreId = group.Key.StoreId,
          Store = group.Key.Store,
          Location = group.Key.Location,
          LocationType = group.Key.LocationType,
          DamageType = group.Key.DamageType,
          Qty = group.Sum(x => x.Qty),
          InventoryInfos = group.Select(x =>
                                  new KeyValuePair<long, decimal>(
                                    x.InventoryId, x.Qty))
                                .ToList()
        };

        // The key's lot id is added only when present, so no null goes into LotIds.
        if (group.Key.LotId.HasValue)
        {
          model.LotIds.Add(group.Key.LotId.GetValueOrDefault());
        }

        finalModels.Add(model);
      }

      return SortStockItems(finalModels, companySettings);
    }

    // Expiration grouping alone keeps different lots together as long as they expire on the same
    // day, joining their lot numbers as in the ungrouped case.
    if (groupByExpirationDate)
    {
      foreach (var group in stockItems.GroupBy(stockItem => new
        {
          stockItem.Id, stockItem.Name, stockItem.BusinessObjectType,
          stockItem.Date, stockItem.CaseNumber, stockItem.StoreId,
          stockItem.Store, stockItem.DamageType, stockItem.Location,
          stockItem.LocationType,
          ExpirationDate = stockItem.ExpirationDate?.Date
        }).ToList())
      {
        List<string> lotNumbers =
        [
          .. group.Where(x => !string.IsNullOrEmpty(x.LotNumber))
                  .Select(x => x.LotNumber).Distinct()
        ];

        var model = new SaleOrderAllocationManagementInStockGroupedItemModel
        {
          Id = group.Key.Id,
          BusinessObjectType =
            group.Key.BusinessObjectType,
          Name = group.Key.Name,
          Date = group.Key.Date,
          CaseNumber = group.Key.CaseNumber,
          LotNumber = string.Join("; ", lotNumbers),
          LotNumbers = lotNumbers,
          LotNumberLastSoldDate = group.Where(x => x.LotNumberLastSoldDate
                                                             .HasValue)
                                       .Max(x => x.LotNumberLastSoldDate),

          LotIds = group.Where(x => x.LotId.HasValue)
                        .Select(x => x.LotId.Value).ToList(),
          ExpirationDate = group.Key.ExpirationDate,
          StoreId = group.Key.StoreId,
          Store = group.Key.Store,
          Location = group.Key.Location,
          LocationType = group.Key.LocationType,
          DamageType = group.Key.DamageType,
          Qty = group.Sum(x => x.Qty),
          InventoryInfos = group.Select(x =>
                                  new KeyValuePair<long, decimal>(
                                    x.InventoryId, x.Qty))
                                .ToList()
        };

        finalModels.Add(model);
      }

      return SortStockItems(finalModels, companySettings);
    }

    // Reached only when the pallet flag is set without the expiration flag: rows are split per
    // lot, rows of one lot with different expiration dates merge, and ExpirationDate is left
    // unset.
    foreach (var group in stockItems.GroupBy(stockItem => new
      {
        stockItem.Id, stockItem.Name, stockItem.BusinessObjectType,
        stockItem.Date, stockItem.CaseNumber, stockItem.StoreId,
        stockItem.Store, stockItem.DamageType, stockItem.Location,
        stockItem.LocationType, stockItem.LotNumber, stockItem.LotId,
        stockItem.LotNumberLastSoldDate
      }).ToList())
    {
      var model = new SaleOrderAllocationManagementInStockGroupedItemModel
      {
        Id = group.Key.Id,
        BusinessObjectType =
          group.Key.BusinessObjectType,
        Name = group.Key.Name,
        Date = group.Key.Date,
        CaseNumber = group.Key.CaseNumber,
        LotNumber = group.Key.LotNumber,
        LotNumbers = new List<string> { group.Key.LotNumber },
        LotNumberLastSoldDate = group.Key.LotNumberLastSoldDate,
        StoreId = group.Key.StoreId,
        Store = group.Key.Store,
        Location = group.Key.Location,
        LocationType = group.Key.LocationType,
        DamageType = group.Key.DamageType,
        Qty = group.Sum(x => x.Qty),
        InventoryInfos = group.Select(x =>
                                new KeyValuePair<long, decimal>(
                                  x.InventoryId, x.Qty))
                              .ToList()
      };

      if (group.Key.LotId.HasValue)
      {
        model.LotIds.Add(group.Key.LotId.GetValueOrDefault());
      }

      finalModels.Add(model);
    }

    return SortStockItems(finalModels, companySettings);
  }

  /// <summary>
  /// Reloads existing purchase orders for one item with the given filter and replaces the matching
  /// item's PurchaseOrderItems. The input line is found by item name, so when two lines share an
  /// item the first one supplies the item and unit of measure. Nothing happens when no line or item
  /// id is found.
  /// </summary>
  public async Task RefreshExistingPoTab(SaleOrderAllocationManagementItemViewModel viewModel,
    DefaultFilter existingPoFilter)
  {
    var inputModel = InputModel.Items.FirstOrDefault(x => x.Item.Name
                                                          == viewModel.ItemName);

    if (inputModel?.Item?.Id is null)
    {
      return;
    }
    var shortModel = new ShortSaleOrderItemTypeModel
    {
      UnitOfMeasureId = inputModel.UnitOfMeasure?.Id,
      ItemId = inputModel.Item.Id.Value
    };

    // Wait(true) is paired with Wait(false) at the end; because it comes after the early return,
    // the guard path never turns it on.
    Wait(true);

    var result = await _allocationManagerService.LoadSaleOrderAllocationExistingPo(
      new List<ShortSaleOrderItemTypeModel>(1) { shortModel },
      InputModel.WarehouseId, InputModel.DefaultAllocationWarehouseId,
      InputModel.CheckOtherStores,
      existingPoFilter: existingPoFilter);

    // The entry to update is found by UniqueId, which tells apart lines that share an item name.
    var itemInfo = Items.FirstOrDefault(x => x.Model.UniqueId
                                             == viewModel.Model.UniqueId);

    if (itemInfo is not null)
    {
      // Copies the passed view model's allocation type onto the matching entry; the new rows get
      // the passed view model as ParentViewModel, not the matched entry.
      itemInfo.AllocationType = viewModel.AllocationType;

      itemInfo.PurchaseOrderItems = new ObservableRangeCollection<
        SaleOrderAllocationManagementPurchaseOrderItemViewModel>(
        result?.Select(x =>
        {
          var item = DependencyLocatorBase.Initialize<SaleOrderAllocationManagementPurchaseOrderItemViewModel>();
          item.Model = x;
          item.ParentViewModel = viewModel;
          return item;
        }));
      RaisePropertiesChanged();
    }


    // The count reads viewModel.Model.PurchaseOrderItems and uses the default allocation warehouse
    // or the order warehouse, as RefreshAllocationInfoInternal does; the rows loaded above go only
    // into the view collection.
    var increasedQty = viewModel.IncreasedQty ?? viewModel.QuantityOnSaleOrder;

    var q = viewModel.Model.PurchaseOrderItems?
                     .Where(x => x.StoreId == (InputModel
                                                 .DefaultAllocationWarehouseId
                                              ?? InputModel.WarehouseId))
                     .Sum(x => x.Qty) ??
            0;

    viewModel.AvailableIncomingPoInSaleOrderWarehouse = q >= increasedQty;

    Wait(false);
  }

  /// <summary>
  /// Reloads in-stock inventory for one item, keeps the undamaged rows on its model, and rebuilds
  /// its grouped InStockItems with the item's current grouping flags. The item must have an id,
  /// because Id.Value is read directly.
  /// </summary>
  public async Task RefreshExistingInStockTab(
    SaleOrderAllocationManagementItemViewModel viewModel)
  {
    Wait(true);

    var settings = await _companySettingsProvider.Get();

    var param = new ItemUomParamDto
    {
      ItemId = viewModel.ItemViewModel.Item.Id.Value,
      UnitOfMeasureId = viewModel.ItemViewModel.UnitOfMeasure?.Id
    };

    var warehouseId = InputModel.WarehouseId ;
    var allocationWarehouseId = InputModel.DefaultAllocationWarehouseId;

    // With other stores checked, both warehouse ids are sent as null instead of the order's
    // warehouses, and the null allocation id makes the availability count below fall back to the
    // order warehouse.
    if (InputModel.CheckOtherStores)
    {
      warehouseId = null;
      allocationWarehouseId = null;
    }

    var result = await _allocationManagerService.LoadInventoryInStock([param],
      warehouseId, allocationWarehouseId, InputModel.CustomerId);

    // Damaged rows are dropped, so this model list holds only undamaged rows.
    viewModel.Model.InStockItems = result.Where(x => !x.Damaged).ToList();

    var models = GroupInStockItems(viewModel.Model.InStockItems,
      viewModel.GroupByPallet, viewModel.GroupByExpirationDate, settings);

    viewModel.InStockItems = new ObservableRangeCollection<
      SaleOrderAllocationManagementInStockItemViewModel>(
      models.Select(x =>
      {
        var item = DependencyLocatorBase.Initialize<SaleOrderAllocationManagementInStockItemViewModel>();
        item.Model = x;
        item.ParentViewModel = viewModel;
        return item;
      }));

    // With IncreasedQty null and 6 on the order, 6 units in the counted warehouse set the flag and
    // 5 do not.
    var increasedQty = viewModel.IncreasedQty ?? viewModel.QuantityOnSaleOrder;

    var s = viewModel.Model.InStockItems?
                    .Where(x => x.StoreId == (allocationWarehouseId
                                             ?? InputModel.WarehouseId))
                    .Sum(x => x.Qty)
            ?? 0;

    viewModel.AvailableStockInSaleOrderWarehouse = s >= increasedQty;

    Wait(false);
  }

  /// <summary>
  /// Builds the dialog's state: it decides IsQuote, sends one request for all input lines, loads
  /// warehouses and settings, then creates one item view model per input line in input order and
  /// picks the selected item.
  /// </summary>
  protected override async Task<bool> InitializeInternal()
  {
    await base.InitializeInternal();

    Items = new ObservableRangeCollection<SaleOrderAllocationManagementItemViewModel>();

    // Continuing to the actions manager treats the order as a quote, which changes the
    // availability formula and lets CommitAllocations write back.
    if (InputModel.ContinueToActionsManager)
    {
      IsQuote = true;
    }
    else
    {
      IsQuote = InputModel.SaleOrderStatus.IsNotProcessed();
    }

    List<ShortSaleOrderItemTypeModel> idModels = [];

    foreach (var saleOrderItem in InputModel.Items)
    {
      // Unlike the refresh request, this one also carries the order id, the drop ship and
      // processed flags, and the line's current allocation converted to the dialog's type.
      var shortModel = new ShortSaleOrderItemTypeModel
      {
        SaleOrderId = InputModel.OrderId,
        SaleOrderItemId = saleOrderItem.Id,
        ItemId = saleOrderItem.Item.Id.Value,
        Ordered = saleOrderItem.Qty.GetValueOrDefault(),
        UnitOfMeasureId = saleOrderItem.UnitOfMeasure?.Id,
        UniqueId = saleOrderItem.InternalUniqueId,
        IsDropShip = saleOrderItem.IsDropShip,
        IsProcessed = saleOrderItem.IsProcessed,
        AllocationType = _saleOrderAllocationTypeManager.ConvertAllocationType(
          saleOrderItem.AllocationType,
          saleOrderItem.NotReserveAllocationSubType, saleOrderItem.Item.Type)
      };

      // Here the increase also requires the line itself to be processed: a processed line in a
      // processed order with Qty 12 over OriginalQty 8 sends 4.
      if (saleOrderItem.Qty.HasValue && saleOrderItem.OriginalQty.HasValue &&
          saleOrderItem.Qty.Value > saleOrderItem.OriginalQty.Value &&
          !InputModel.SaleOrderStatus.IsNotProcessed() && saleOrderItem.IsProcessed)
      {
        shortModel.IncreasedQty =  saleOrderItem.Qty.Value - saleOrderItem.OriginalQty.Value;
      }

      idModels.Add(shortModel);
    }

    // The preselected line is matched by InternalUniqueId, and its position is kept because Items
    // is built in the same order.
    if (InputModel.SelectedItem is not null)
    {
      var selectedItem = InputModel.Items.FirstOrDefault(x
        => x.InternalUniqueId == InputModel.SelectedItem.InternalUniqueId);

      if (selectedItem is not null)
      {
        _selectedIndex = InputModel.Items.IndexOf(selectedItem);
      }
    }

    Wait(true);

    var result = await _allocationManagerService.LoadSaleOrderAllocationInfo(
      idModels, InputModel.WarehouseId, InputModel.DefaultAllocationWarehouseId,
      InputModel.CheckOtherStores, null, InputModel.CustomerId);


    AllWarehouses = await _warehouseService.GetAll(true);
    var settings = await _companySettingsProvider.Get();

    // All settings flags are copied before the item loop, because InitItemInfo reads
    // InventoryAdjustmentBasedCostType and the auto-add flags.
    InventoryAdjustmentBasedCostType =
      settings.InventoryAdjustmentBasedCostDefaultType;

    CanSetConsignment = settings.CustomerConsignment;
    CanSetDropShip = settings.DropShip;
    CanCreateAdjustment = settings.CreateInventoryAdjustmentOnSaleOrder;

    CompanySettingsSupportBackOrder = settings.SaleOrderSupportBackOrder;
    CompanySettingsSupportSkipAllocation = settings.SaleOrderSkipAllocation;
    CompanySettingsAutoAddToExistingItem = settings.AutoAddItemToExistingPO;
    CompanySettingsAutoAddItemToExistingPOAndMergeQty =
      settings.AutoAddItemToExistingPOAndMergeQty;
    CompanySettingsAutomaticallyAllocateFromTheSameLot
      = settings.AutomaticallyAllocateFromTheSameLot;

    AvailableToProductionRequestItemTypes = settings.ProductionLineItemTypes?
                                                    .Select(x
                                                       => (ItemType)x)
                                                    .ToList();

    foreach (var itemViewModel in InputModel.Items)
    {
      // Each item view model comes from the dependency container and is linked back to this view
      // model.
      var itemInfo = DependencyLocatorBase.DependencyContainer
                                          .Resolve<
                                            SaleOrderAllocationManagementItemViewModel>();
      itemInfo.ParentViewModel = this;
      // Results are matched to input lines by InternalUniqueId, not by position.
      var currentResult = result.FirstOrDefault(x
        => x.UniqueId == itemViewModel.InternalUniqueId);

      itemInfo.Model = currentResult;
      itemInfo.ItemViewModel = itemViewModel;
      itemInfo.IsDropShip = itemInfo.ItemViewModel.IsDropShip;
      itemInfo.RequestDelivery = itemInfo.ItemViewModel.RequestDelivery;
      itemInfo.SupportPickUpFlow = settings.SaleOrderSupportVendorPickupFlow;
      itemInfo.IsPickUpItem = itemInfo.ItemViewModel.IsPickUpItem;
      itemInfo.CanReserveFromStorageLocations = !settings.DontAutomaticallyAllocateFromStorageLocation;
      itemInfo.Consignment = itemInfo.ItemViewModel.Consignment;
      itemInfo.CreatePoRequest = itemInfo.ItemViewModel.CanCreatePoRequest;
      itemInfo.Description = itemInfo.ItemViewModel.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text;
      // When the item's default description type is ItemNo the primary description is shown,
      // otherwise the secondary one.
      itemInfo.ItemDefaultDescription = itemInfo.ItemViewModel.Item
                                                .DefaultDescriptionType ==
                                        DefaultItemDescriptionType.ItemNo
        ? itemInfo.ItemViewModel.Item.Description
        : itemInfo.ItemViewModel.Item.SecondaryDescription;
      itemInfo.Rate = itemViewModel.OriginalRate;

      // The line's chosen warehouse wins over its allocation warehouse; an id with no match in
      // AllWarehouses leaves Warehouse null.
      var itemWarehouseId = itemViewModel.Warehouse?.Id
                            ?? itemViewModel.AllocationWarehouseId;

      itemInfo.Warehouse =
        AllWarehouses.FirstOrDefault(x => x.Id == itemWarehouseId);

      itemInfo.AllocationType = _saleOrderAllocationTypeManager.ConvertAllocationType(
        itemInfo.ItemViewModel.AllocationType,
        itemInfo.ItemViewModel.NotReserveAllocationSubType, itemInfo.ItemType);

      // InitItemInfo is started without being awaited, so the item is added to Items and the loop
      // moves on while its Initialize call may still be pending.
      _ = InitItemInfo(itemInfo, currentResult, settings);

      Items.Add(itemInfo);
    }

    // Falls back to the first item, or to null when there are no input lines.
    if (_selectedIndex != -1)
    {
      SelectedItem = Items[_selectedIndex];
    }
    else
    {
      SelectedItem = Items.FirstOrDefault();
    }

    Wait(false);
    return true;
  }

  /// <summary>
  /// Finishes one item: it runs the item's own Initialize, sets the available quantity and
  /// adjustment cost, and copies the purchase order flag and lifecycle from the loaded result. It
  /// also warns about increased quantities on processed lines, may switch the allocation to an
  /// existing purchase order, and fills the vendor list.
  /// </summary>
  protected async Task InitItemInfo(SaleOrderAllocationManagementItemViewModel itemInfo,
    DDE currentResult, CompanySettingsDto settings)
  {
    if (itemInfo is null)
    {
      return;
    }

    await itemInfo.Initialize();

    // Uses the same availability rule as RefreshAllocationInfoInternal: the smaller of on-hand and
    // ordered quantity for quotes or unsaved lines, else the shipping-available quantity.
    if (IsQuote || !itemInfo.Model.SaleOrderItemId.HasValue)
    {
      if (itemInfo.Model.QuantityOnHand > itemInfo.Model.QuantityOnSaleOrder)
      {
        itemInfo.QuantityAvailable = itemInfo.Model.QuantityOnSaleOrder;
      }
      else
      {
        itemInfo.QuantityAvailable = itemInfo.Model.QuantityOnHand;
      }
    }
    else
    {
      itemInfo.QuantityAvailable = itemInfo.Model.ShippingAvailableQty;
    }

    // There is no else branch here, so with other cost types the model keeps the loaded average
    // cost and AdjustmentCost is not set by this method.
    if (InventoryAdjustmentBasedCostType ==
        InventoryAdjustmentBasedCostType.ItemCost)
    {
      itemInfo.Model.ItemAvgCost = itemInfo.ItemViewModel?.Item?.ItemCost
                      ?? itemInfo.Model.ItemAvgCost;
      itemInfo.AdjustmentCost = itemInfo.Model.ItemAvgCost;
    }

    itemInfo.PreventPurchaseOrderRequests =
      currentResult.PreventPurchaseOrderRequests;

    itemInfo.AllocationLifecycle = currentResult.AllocationLifecycle;

    itemInfo.InitStatus();

    // ItemType None counts as a service item for the purchase order rule below.
    var isServiceItem = itemInfo.ItemType.IsServiceType() ||  itemInfo.ItemType == ItemType.None;

    // The warning is set only for processed lines, and only when not continuing to the actions
    // manager.
    if (!InputModel.ContinueToActionsManager &&
        itemInfo.ItemViewModel.IsProcessed)
    {
      if (itemInfo.IncreasedQty > 0)
      {
        itemInfo.WarningMessage = "Please Note.\nOn Qty Increase we can only allocated the new qty after you save the Sales Order. When saving you will be asked from what you will like to do with the increased qty.";
      }
    }

    if (itemInfo.IncreasedQty > 0)
    {
      // The line is moved to an existing purchase order only when its quantity increased, an
      // auto-add setting is on, at least one candidate order exists and the line is saved.
      // Non-service items qualify on those terms alone; service items also need CreatePoRequest
      // and an allocation other than PickupAvailable or PickupAvailableWarehouse.
      if ((CompanySettingsAutoAddToExistingItem ||
           CompanySettingsAutoAddItemToExistingPOAndMergeQty) &&
          itemInfo.AddToExistingPurchaseOrders?.Count > 0 &&
          itemInfo.Model.SaleOrderItemId.HasValue &&
          (!isServiceItem || itemInfo.CreatePoRequest &&
            itemInfo.AllocationType != SaleOrderAllocationManagementAllocationType.PickupAvailable &&
            itemInfo.AllocationType != SaleOrderAllocationManagementAllocationType.PickupAvailableWarehouse))
      {
        // AutoAddItemToExistingPO takes precedence over the merge-quantity setting when both are
        // on.
        if (CompanySettingsAutoAddToExistingItem)
        {
          itemInfo.AllocationType =
            SaleOrderAllocationManagementAllocationType.AddIntoExistingPO;
        }
        else
        {
          itemInfo.AllocationType = SaleOrderAllocationManagementAllocationType
            .AddIntoExistingPoWithMergeQty;
        }

        // An order already marked selected is kept; otherwise the first order whose
        // SaleOrderItemIds include this line's id is marked, and if none does, nothing is
        // selected.
        var firstOrDefault1 = itemInfo.AddToExistingPurchaseOrders?.Where(x => x.Selected)
                                      .FirstOrDefault();

        if (firstOrDefault1 is null)
        {
          var firstOrDefault
            = itemInfo.AddToExistingPurchaseOrders
                      ?.FirstOrDefault(x
                        => x.Model.SaleOrderItemIds.Contains(itemInfo.Model
                          .SaleOrderItemId.Value));
          if (firstOrDefault is not null)
          {
            firstOrDefault.Selected = true;
          }
        }
      }
    }

    // One vendor per distinct VendorId, named after its first row; Vendors is replaced only when
    // there is at least one, so an empty result leaves it as it was.
    var vendors = currentResult?.PurchaseOrderItems
                              .DistinctBy(x => x.VendorId)
                              .Select(x
                                 => new NameDto(x.VendorId, x.Vendor))
                              .ToList();

    if (vendors?.Count > 0)
    {
      itemInfo.Vendors = new ObservableCollection<NameDto>(vendors);
    }
  }

  protected override bool CanSave(BaseChildControl window)
  {
    // With no selected item there is nothing to validate, so saving is allowed.
    if (SelectedItem is null)
      return true;

    return SelectedItem.Validate() == ValidationResult.Successful;
  }

  protected override void Cancel(BaseChildControl window)
  {
    // Clearing the cached input model makes a later read fetch it from ViewParams again.
    _inputModel = null;
    base.Cancel(window);
  }

  /// <summary>
  /// Confirms and commits the selected item's allocation, optionally hands it to the actions
  /// manager, then closes with the resolved lines. It returns false and keeps the window open when
  /// a confirmation is declined or CommitAllocations refuses.
  /// </summary>
  protected override Task<bool> Save(BaseChildControl window)
  {
    // NoAllocation on a service item or an item of type None becomes Available before anything
    // else reads the type.
    if (SelectedItem.AllocationType ==
        SaleOrderAllocationManagementAllocationType.NoAllocation)
    {
      if (SelectedItem.ItemType ==  ItemType.None ||
          SelectedItem.ItemType.IsServiceType())
      {
        SelectedItem.AllocationType = SaleOrderAllocationManagementAllocationType
                                           .Available;
      }
    }

    // needReserve is true when any in-stock row with a positive reserved quantity sits in a store
    // other than the order's warehouse; a null collection counts as no rows.
    var needReserve = (SelectedItem.InStockItems ??
                       new ObservableRangeCollection<
                         SaleOrderAllocationManagementInStockItemViewModel>())
                     .Where(x => x.ReservedQty.GetValueOrDefault() > 0)
                     .Any(x => x.Model.StoreId
                               != InputModel
                                 .WarehouseId);

    if (SelectedItem.AllocationType ==
        SaleOrderAllocationManagementAllocationType.Available && needReserve)
    {
      var result = _messageDialog.Show(
        Res.m_AreYouSureWantToReserveQtyNotFromOrderStore,
        MessageType.Question, MessageBoxButton.YesNo);

      if (result != MessageBoxResult.Yes)
      {
        return Task.FromResult(false);
      }
    }

    // This branch only prepares and opens the actions manager dialog and then falls through to the
    // normal commit and close.
    if (InputModel.ContinueToActionsManager)
    {
      var showActionsMessage =
        SelectedItem.AllocationType ==
        SaleOrderAllocationManagementAllocationType.PickupReservedWarehouse ||
        SelectedItem.AllocationType ==
        SaleOrderAllocationManagementAllocationType.PickupReservedCustomer ||
        SelectedItem.AllocationType ==
        SaleOrderAllocationManagementAllocationType.PickupAvailableCustomer ||
        SelectedItem.AllocationType ==
        SaleOrderAllocationManagementAllocationType.PickupAvailableWarehouse;
      // picked is the quantity before the increase: 10 on the order with an increase of 4 gives 6,
      // and the question is asked when PickedQty is 6 on one of the four pickup types.
      var picked = SelectedItem.QuantityOnSaleOrder -
                   (SelectedItem.IncreasedQty ?? 0);
      if (SelectedItem.IncreasedQty > 0 && SelectedItem.PickedQty == picked &&
          showActionsMessage)
      {
        var result = _messageDialog.Show(
          Res.m_AreYouSureWantToContinueIncreasePickItemOnSaleOrder,
          MessageType.Question, MessageBoxButton.YesNo);

        if (result != MessageBoxResult.Yes)
        {
          return Task.FromResult(false);
        }
      }

      // The actions manager input model is read from ViewParams, filled from the selected item,
      // and stored back under the same key before the dialog opens.
      var inputModel = ViewParams.Get<SaleOrderActionManagerInputModel>(
        "SaleOrderActionManagerInputModel");

      var result1 = ConvertAllocationType(this.SelectedItem);

      inputModel.AllocationType = result1.AllocationType;
      inputModel.NotReserveAllocationSubType = result1.NotReserveAllocationSubType;
      inputModel.InStockReservations = SelectedItem.CreateInStockReservationInfo();

      inputModel.PurchaseOrderReservationInfo = SelectedItem.PurchaseOrderItems?
                                                            .Where(x
                                                               => x.ReservedQty
                                                                  .HasValue)
                                                            .Select(x => new
                                                               QtyModel
                                                              {
                                                                Id = x.Model
                                                                   .PurchaseOrderItemId,
                                                                Qty = x.ReservedQty
                                                              })
                                                            .ToList();
      inputModel.ProductionLineRequestReservationInfo = SelectedItem
                                                       .ProductionLineRequestItems?.
                                                        Where(x => x.ReservedQty
                                                             .HasValue)
                                                       .Select(x => new QtyModel
                                                        {
                                                          Id = x.Model.Id,
                                                          Qty = x.ReservedQty
                                                        })
                                                       .ToList();

      // Only the first selected existing purchase order is passed on.
      inputModel.AddIntoExistingPurchaseOrder = SelectedItem.AddToExistingPurchaseOrders
                                                  ?.Where(x => x.Selected)
                                                   .Select(x => x.Model)
                                                  .FirstOrDefault();

      // Other-warehouse rows with a reserved quantity become transfer reservations carrying
      // warehouse id, name and quantity.
      inputModel.TransferRequestReservationInfo =
        SelectedItem.OtherWarehouseStockItems?.Where(x => x.ReservedQty.HasValue)
                    .Select(x =>
                       new WarehouseQtyModel
                       {
                         WarehouseId = x.Model.WarehouseId,
                         WarehouseName = x.Model.WarehouseName,
                         Qty = x.ReservedQty!.Value
                       }).ToList();

      inputModel.ProductionLineRequestReservationInfo =
        SelectedItem.ProductionLineRequestItems?.Where(x => x.ReservedQty.HasValue)
                    .Select(x => new QtyModel
                     {
                       Id = x.Model.Id,
                       Qty = x.ReservedQty!.Value
                     })
                    .ToList();

      ViewParams["SaleOrderActionManagerInputModel"] = inputModel;

      var title = string.Format(
        Res.t_increaseOrderItemQtyActionManagerTitle, SelectedItem?.ItemName);

      _navigationExplorer.ShowSaleOrderActionsManagerDialog(title);
    }

    // A failed commit keeps this window open even after the actions manager has been shown.
    if (!CommitAllocations())
      return Task.FromResult(false);


    // The cache is cleared before closing; the close result is _resolvedItems, which is still null
    // if no commit wrote a line.
    _inputModel = null;
    _navigationExplorer.CloseWindow(window,
      new CloseParameter { Result = _resolvedItems });

    return Task.FromResult(true);
  }

  /// <summary>
  /// Writes the selected item's choices onto its sale order line and records that line in
  /// _resolvedItems. It acts only for quotes or when some non-assembly-child input line is
  /// unprocessed, partially used or used; otherwise it returns true and writes nothing. It returns
  /// false when there is no selected item, when a non-assembly-child item still has None or
  /// NoAllocation, or when a description is entered but the line has none of the item's default
  /// type.
  /// </summary>
  private bool CommitAllocations()
  {
    if (IsQuote
      || InputModel.Items.Any(x
        => (!x.IsProcessed || x.Status == SaleOrderItemStatus.PartiallyUsed
            || x.Status == SaleOrderItemStatus.Used)
           && !x.IsAssemblyItemChild))
    {
      if (SelectedItem is null)
      {
        return false;
      }

      if (SelectedItem.AllocationType ==
            SaleOrderAllocationManagementAllocationType.None ||
          SelectedItem.AllocationType ==
            SaleOrderAllocationManagementAllocationType.NoAllocation)
      {
        if (!SelectedItem.ItemViewModel.IsAssemblyItemChild)
        {
          this.SelectedItem = SelectedItem;
          return false;
        }
      }

      // line is the input line object itself, so the assignments below change the caller's sale
      // order line directly.
      var line = SelectedItem.ItemViewModel;
      line.IsPickUpItem = SelectedItem.IsPickUpItem;
      line.IsDropShip = SelectedItem.IsDropShip;
      line.Consignment = SelectedItem.Consignment;

      // Header and freight lines keep their own CanCreatePoRequest value.
      if (!line.IsHeader && !line.IsFreightItem)
      {
        line.CanCreatePoRequest = SelectedItem.CreatePoRequest;
      }

      line.RequestDelivery = SelectedItem.RequestDelivery;

      var result = ConvertAllocationType(this.SelectedItem);

      line.AllocationType = result.AllocationType;
      line.NotReserveAllocationSubType = result.NotReserveAllocationSubType;

      // The existing purchase order is kept only for the two add-into-existing types and cleared
      // for every other type, so switching away drops the earlier choice.
      if (result.AllocationType is AllocationType.AddIntoExistingPO or AllocationType.AddIntoExistingPOAndMergeQty)
      {
        line.AddIntoExistingPurchaseOrder = SelectedItem
           .AddToExistingPurchaseOrders?.Where(x => x.Selected)
           .Select(x => x.Model).FirstOrDefault();
      }
      else
      {
        line.AddIntoExistingPurchaseOrder = null;
      }

      line.InStockReservationInfo =
        SelectedItem.CreateInStockReservationInfo();

      line.PurchaseOrderReservationInfo = SelectedItem.PurchaseOrderItems?
                                                      .Where(x => x.ReservedQty
                                                         .HasValue)
                                                      .Select(x => new QtyModel
                                                       {
                                                         Id = x.Model
                                                            .PurchaseOrderItemId,
                                                         Qty = x.ReservedQty
                                                       })
                                                      .ToList();
      line.ProductionLineRequestReservationInfo =
        SelectedItem.ProductionLineRequestItems?.Where(x => x.ReservedQty
           .HasValue)
                    .Select(x => new QtyModel
                     {
                       Id = x.Model.Id,
                       Qty = x.ReservedQty
                     })
                    .ToList();
      line.TransferRequestReservationInfo =
        SelectedItem.OtherWarehouseStockItems?.Where(x => x.ReservedQty.HasValue)
                    .Select(x =>
                       new WarehouseQtyModel
                       {
                         WarehouseId = x.Model.WarehouseId,
                         Qty = x.ReservedQty!.Value,
                         WarehouseName =  x.Model.WarehouseName
                       })
                    .ToList();

      line.Warehouse = SelectedItem.Warehouse;

      // The entered description replaces the text of the line's description whose type matches the
      // item's default description type.
      if (!string.IsNullOrEmpty(SelectedItem.Description))
      {
        var orderItemDescription = line.Descriptions.FirstOrDefault(x
          => x.DescriptionType == line.Item.DefaultDescriptionType);

        if (orderItemDescription is null)
        {
          return false;
        }

        orderItemDescription.Text = SelectedItem.Description;
      }

      // The rate is copied back only when additional charges changed it.
      if (SelectedItem.RateUpdatedByAdditionalCharges)
      {
        line.Rate = SelectedItem.Rate;
      }

      // The Contains check stops the same line from being added twice when the commit runs more
      // than once.
      _resolvedItems ??= [];

      if (!_resolvedItems.Contains(line))
      {
        _resolvedItems.Add(line);
      }
    }

    return true;
  }

  /// <summary>
  /// Commits the current allocation, closes the owner window and then runs the input model's work
  /// order callback for the given line. It stops without closing when the line or callback is
  /// missing or the commit fails. The committed item is SelectedItem, while the callback receives
  /// the passed item's line.
  /// </summary>
  public async Task CreateWorkOrderForLine(
    SaleOrderAllocationManagementItemViewModel item)
  {
    var saleOrderItemModel = item?.ItemViewModel;
    var action = InputModel?.CreateWorkOrderForLineAsync;

    if (saleOrderItemModel is null || action is null)
    {
      return;
    }

    if (!CommitAllocations())
    {
      return;
    }

    _navigationExplorer.CloseOwnerByViewModel(this, null);
    await action(saleOrderItemModel);
  }

  /// <summary>
  /// Maps the dialog's allocation type to the stored AllocationType plus a
  /// NotReserveAllocationSubType. The subtype starts as NoAllocation and changes only in the
  /// pickup, production line request, transfer request and drop ship cases; a type with no case
  /// keeps the result's default AllocationType.
  /// </summary>
  private ConvertAllocationTypeResult ConvertAllocationType(
    SaleOrderAllocationManagementItemViewModel allocationItemViewModel)
  {
    var result = new ConvertAllocationTypeResult()
    {
      NotReserveAllocationSubType = NotReserveAllocationSubType.NoAllocation
    };

    switch (allocationItemViewModel.AllocationType)
    {
      case SaleOrderAllocationManagementAllocationType.None:
        result.AllocationType = AllocationType.None;
        break;
      // PickupAvailable is stored as plain Available with no pickup subtype.
      case SaleOrderAllocationManagementAllocationType.PickupAvailable:
        result.AllocationType = AllocationType.Available;
        break;
      case SaleOrderAllocationManagementAllocationType.BackOrder:
        result.AllocationType = AllocationType.Backorder;
        break;
      case SaleOrderAllocationManagementAllocationType.Available:
        result.AllocationType = AllocationType.Available;
        break;
      case SaleOrderAllocationManagementAllocationType.Reserved:
        result.AllocationType = AllocationType.Reserved;
        break;
      case SaleOrderAllocationManagementAllocationType.IncomingPO:
        result.AllocationType = AllocationType.ReservePO;
        break;
      case SaleOrderAllocationManagementAllocationType.ReservedAvailablePO:
        result.AllocationType = AllocationType.ReservedAvailablePO;
        break;
      case SaleOrderAllocationManagementAllocationType.ReservedOnlyPO:
        result.AllocationType = AllocationType.ReservedOnlyPO;
        break;
      case SaleOrderAllocationManagementAllocationType.Quote:
        result.AllocationType = AllocationType.Quote;
        break;
      case SaleOrderAllocationManagementAllocationType.NoAllocation:
        result.AllocationType = AllocationType.NoAllocation;
        break;
      case SaleOrderAllocationManagementAllocationType.CreateNewPO:
        result.AllocationType = AllocationType.PoRequestNew;
        break;
      case SaleOrderAllocationManagementAllocationType.AddIntoExistingPO:
        result.AllocationType = AllocationType.AddIntoExistingPO;
        break;
      case SaleOrderAllocationManagementAllocationType.AddIntoExistingPoWithMergeQty:
        result.AllocationType = AllocationType.AddIntoExistingPOAndMergeQty;
        break;
      case SaleOrderAllocationManagementAllocationType.CreateInventoryAdjustment:
        result.AllocationType = AllocationType.CreateInventoryAdjustment;
        break;
      // The four pickup variants are all stored as NoAllocation and told apart only by the
      // subtype.
      case SaleOrderAllocationManagementAllocationType.PickupAvailableWarehouse:
        result.AllocationType = AllocationType.NoAllocation;
        result.NotReserveAllocationSubType = NotReserveAllocationSubType.PickupAvailableWarehouse;
        break;
      case SaleOrderAllocationManagementAllocationType.PickupReservedWarehouse:
        result.AllocationType = AllocationType.NoAllocation;
        result.NotReserveAllocationSubType = NotReserveAllocationSubType.PickupReservedWarehouse;
        break;
      case SaleOrderAllocationManagementAllocationType.PickupAvailableCustomer:
        result.AllocationType = AllocationType.NoAllocation;
        result.NotReserveAllocationSubType = NotReserveAllocationSubType.PickupAvailableCustomer;
        break;
      case SaleOrderAllocationManagementAllocationType.PickupReservedCustomer:
        result.AllocationType = AllocationType.NoAllocation;
        result.NotReserveAllocationSubType = NotReserveAllocationSubType.PickupReservedCustomer;
        break;
      // Production line, transfer and drop ship requests keep their own allocation type and also
      // set a pickup subtype.
      case SaleOrderAllocationManagementAllocationType.ProductionLineRequest:
        result.AllocationType = AllocationType.ProductionLineRequest;
        result.NotReserveAllocationSubType = NotReserveAllocationSubType.PickupAvailableWarehouse;
        break;
      case SaleOrderAllocationManagementAllocationType.TransferRequest:
        result.AllocationType = AllocationType.TransferRequest;
        result.NotReserveAllocationSubType = NotReserveAllocationSubType.PickupReservedWarehouse;
        break;
      case SaleOrderAllocationManagementAllocationType.DropShip:
        result.AllocationType = AllocationType.DropShip;
        result.NotReserveAllocationSubType = NotReserveAllocationSubType.PickupReservedCustomer;
        break;
      case SaleOrderAllocationManagementAllocationType.PickupProductionLineRequestOnSite:
        result.AllocationType = AllocationType.PickupProductionLineRequest;
        break;
      case SaleOrderAllocationManagementAllocationType.PickupTransferRequestOnSite:
        result.AllocationType = AllocationType.PickupTransferRequest;
        break;
    }

    return result;
  }

  /// <summary>
  /// Orders grouped rows for automatic allocation according to two settings. Skipping storage
  /// locations puts non-storage rows first, since false sorts before true; same-lot allocation puts
  /// the most recently sold lot first, with earlier Date breaking ties. Rows without a last sold
  /// date come after dated ones in the descending sort. With neither setting the list is returned
  /// unchanged.
  /// </summary>
  private IList<SaleOrderAllocationManagementInStockGroupedItemModel>
    SortStockItems(
      IList<SaleOrderAllocationManagementInStockGroupedItemModel> result,
      CompanySettingsDto settings)
  {

    if (settings.DontAutomaticallyAllocateFromStorageLocation &&
        settings.AutomaticallyAllocateFromTheSameLot)
    {
      // With both settings, a storage row sold yesterday still follows every non-storage row;
      // among non-storage rows, a lot sold yesterday comes before one sold last week.
      return result.OrderBy(x => x.IsStorageLocation)
                   .ThenByDescending(x => x.LotNumberLastSoldDate)
                   .ThenBy(x => x.Date).ToList();
    }

    if (settings.DontAutomaticallyAllocateFromStorageLocation)
    {
      return result.OrderBy(x  => x.IsStorageLocation)
                   .ToList();
    }

    if (settings.AutomaticallyAllocateFromTheSameLot)
    {
      return result.OrderByDescending(x => x.LotNumberLastSoldDate)
                      .ThenBy(x => x.Date).ToList();
    }

    return result;
  }
}
