/*
 * Fills an order edit view model in a fixed sequence: users, then either a new order stamped with
 * the signed-in user or a loaded order, warehouses, barcode settings, item rows, the
 * status-to-row-id maps, and finally the counting flags. Item rows come from inventory count
 * requests when any are given, grouped by item and stock location, and a blank row is always
 * appended. The row-id maps and prefill counts are rebuilt between BeginRefresh and EndRefresh,
 * and the pending check that feeds CountingFinished runs after that. FindMoreAllowed reads the
 * order's Items, which Init replaces with fetched rows only when labels print on count start.
 */
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.InventoryCount;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.InventoryCount.Edit;
using OMS.Core.Base.Security;
using OMS.Core.Settings;
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Models.Shared.Item.Item.InventoryCountRequest;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Models.Shared.Base.Filter;
using OMS.Utils;

namespace OMS.ViewModels.InventoryCount.Managers
{
  /// <summary>
  /// Loads inventory count order header data and item grid based on order state.
  /// </summary>
  public class InventoryCountOrderInitManager
  {
    private readonly InventoryCountService _inventoryCountService;
    private readonly SecurityManager _securityManager;
    private readonly UserService _userService;
    private readonly ModulesSettingsStorage _modulesSettingsStorage;
    private readonly WarehouseService _warehouseService;
    private readonly MessageDialog _messageDialog;
    private readonly ItemService _itemService;
    private readonly InventoryLocationService _inventoryLocationService;

    public InventoryCountOrderInitManager(InventoryCountService inventoryCountService,
      SecurityManager securityManager,
      UserService userService,
      ModulesSettingsStorage modulesSettingsStorage,
      WarehouseService warehouseService,
      MessageDialog messageDialog,
      ItemService itemService,
      InventoryLocationService inventoryLocationService)
    {
      _inventoryCountService = inventoryCountService;
      _securityManager = securityManager;
      _userService = userService;
      _modulesSettingsStorage = modulesSettingsStorage;
      _warehouseService = warehouseService;
      _messageDialog = messageDialog;
      _itemService = itemService;
      _inventoryLocationService = inventoryLocationService;
    }

    /// <summary>
    /// Initializes inventory count order header, settings, users, warehouse and item rows.
    /// </summary>
    /// <param name="vm">View model to initialize.</param>
    /// <param name="id">Inventory count order id. Null for new order.</param>
    public async Task<bool> Init(InventoryCountOrderEditViewModel vm, long? id, List<InventoryCountRequestShortDto> inventoryCountRequests = null, InventoryCountPrefillType prefillType = InventoryCountPrefillType.None)
    {
      // Users are loaded first and replace any existing collection, for new and existing orders
      // alike.
      vm.Users = new ObservableRangeCollection<UserListItemDto>(await InitUsers());

      InventoryCountOrderDto order;

      // Null, zero and negative ids all start a new order.
      if (id is null or <= 0)
      {
        order = new InventoryCountOrderDto();

        // The new order is stamped with the signed-in user as creator, and with that user's
        // co-user owner when one is set.
        var currentUser = await _userService.GetDto(_securityManager.CurrentUserId);

        order.CreatedById = currentUser.Id.Value;
        order.CreatedBy = currentUser;

        if (currentUser.CoUserOwnerId != null)
        {
          var coUserOwner = await _userService.GetDto(currentUser.CoUserOwnerId.Value);

          if (coUserOwner != null)
            order.CoUserOwner = UserListItemDto.FromUser(coUserOwner);
        }

        // Generating is offered only for new orders opened with a prefill type.
        vm.IsGeneratingAvailable = prefillType != InventoryCountPrefillType.None;
      }
      else
      {
        // The header load is started before any await so that, when items are also needed, both
        // requests run together under WhenAll.
        var orderHeaderTask = _inventoryCountService.Load(id.Value);
        // Items are fetched only when labels print on count start; otherwise itemsTask stays null
        // and only the header is awaited.
        var itemsTask = vm.PrintLabelOnCountStart ? _inventoryCountService.GetItemsAsync(id.Value) : null;

        if (itemsTask != null)
          await Task.WhenAll(orderHeaderTask, itemsTask);

        order = await orderHeaderTask;

        // A missing order ends Init with false before Model or any later property is set.
        if (order == null)
          return false;

        if (vm.PrintLabelOnCountStart)
        {
          var items = await itemsTask;
          order.Items = items.ToList();
        }
      }

      vm.Model = order;

      // Warehouse
      vm.Warehouses = new ObservableRangeCollection<WarehouseWithLocationDto>(await _warehouseService.SearchByNameWithLocation(new NameFilter()));

      // Items
      vm.BarcodeRecognitionSettings = await vm.GetFormSettings(ViewModelType.InventoryCountEdit);

      // Case-insensitive, so "abc" and "ABC" are the same accepted unknown barcode; the set is
      // reset on every Init.
      vm.AcceptedUnknownBarcodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

      if (inventoryCountRequests?.Any() == true)
      {
        // Requests without an item id are dropped here and again in the row grouping below.
        var inventoryCountRequestsWithItemId = inventoryCountRequests.Where(x => x.ItemId.HasValue).GroupBy(x => x.ItemId.Value);
        // Each distinct item id is asked for once.
        var sellingItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
        {
          Ids = inventoryCountRequestsWithItemId.Select(group => group.Key).ToList()
        });

        var items = new List<InventoryCountOrderItemViewModel>();

        // One row per item and stock location pair: two requests for item 5 at location 1 and one
        // at location 2 give two rows, the first carrying both request ids.
        foreach (var inventoryCountRequestGroup in inventoryCountRequests.Where(x => x.ItemId.HasValue).GroupBy(x => new { x.ItemId, x.StockLocationId }))
        {
          var item = vm.InitItem(null);

          // When the item id is not among the loaded selling items, PrefillFrom receives null.
          var sellingItem = sellingItems.FirstOrDefault(x => x.Id == inventoryCountRequestGroup.Key.ItemId);

          item.PrefillFrom(sellingItem);
          item.InventoryCountRequestIds = inventoryCountRequestGroup.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

          // Counted quantity is the sum of ChangeQty with null as 0: 2, null and 3 give 5.
          item.CountedQty = inventoryCountRequestGroup.Sum(x => x.ChangeQty.GetValueOrDefault());

          if (inventoryCountRequestGroup.Any(x => x.ItemId.HasValue))
          {
            // The group key's item id is copied onto the row model before the row is added.
            item.Model.ItemId = inventoryCountRequestGroup.First(x => x.ItemId.HasValue).ItemId.Value;

            items.Add(item);
          }
        }

        // A blank row follows the prefilled rows, the same single row the other branch starts
        // with.
        await vm.InitializeItems([..items, vm.InitItem(null)]);
      }
      else
        await vm.InitializeItems([vm.InitItem(null)]);

      vm.CountingStatusToRowIds.BeginRefresh();
      PopulateItemRowIdMaps(vm);
      await vm.InitPrefillTypeRowCountAsync(prefillType);
      vm.CountingStatusToRowIds.EndRefresh();

      // Read after EndRefresh, once the maps and prefill counts have been rebuilt.
      var hasPendingRows = vm.CountingStatusToRowIds.ContainsKey(InventoryCountItemStatus.Pending);

      // Locations count as required when the user holds the permission to view inventory
      // locations.
      var locationsRequired = _securityManager.CanUsePermission(OMS.Shared.Common.Enums.UserRoles.CanViewInventoryLocations);
      vm.LocationsRequiredBySecurity = locationsRequired;
      vm.LocationId = order.ScanLocationId;

      // With a scan location and no location permission, counting is finished; with the
      // permission, only if labels are not printed on count start and no row is pending; a
      // CountingFinishedDate finishes it in every case.
      vm.CountingFinished = order.ScanLocationId.HasValue && (!locationsRequired || !vm.PrintLabelOnCountStart && !hasPendingRows) || order.CountingFinishedDate.HasValue;
      vm.SearchSessionAllowed = FindMoreAllowed(order);

      return true;
    }

    /// <summary>
    /// Lists the active users, internal ones included.
    /// </summary>
    private async Task<IList<UserListItemDto>> InitUsers()
    {
      return await _userService.SearchDtoByName(string.Empty, true, true, null);
    }

    private static void PopulateItemRowIdMaps(InventoryCountOrderEditViewModel vm)
    {
      // All five maps are cleared first so ids from an earlier load do not remain.
      vm.ItemRowIdsForPending.Clear();
      vm.ItemRowIdsForCountGiven.Clear();
      vm.ItemRowIdsForFindMore.Clear();
      vm.ItemRowIdsForError.Clear();
      vm.ItemRowIdsForDone.Clear();

      // Rows without an Id are skipped.
      foreach (var item in vm.InventoryCountItems.Where(x => x.Id.HasValue))
        AddRowIdToMap(vm, item.Status, item.Id.Value);
    }

    private static void AddRowIdToMap(InventoryCountOrderEditViewModel vm, InventoryCountItemStatus status, long rowId)
    {
      // Statuses other than these five get no map and are ignored.
      var map = status switch
      {
        InventoryCountItemStatus.Pending => vm.ItemRowIdsForPending,
        InventoryCountItemStatus.CountGiven => vm.ItemRowIdsForCountGiven,
        InventoryCountItemStatus.FindMore => vm.ItemRowIdsForFindMore,
        InventoryCountItemStatus.Error => vm.ItemRowIdsForError,
        InventoryCountItemStatus.Done => vm.ItemRowIdsForDone,
        _ => null
      };

      // Ids already present are skipped, so each id appears at most once per map.
      if (map == null || map.Contains(rowId))
        return;

      map.Add(rowId);
    }

    private static bool FindMoreAllowed(InventoryCountOrderDto order)
    {
      // Find-more needs a listing finished date and no cleanup of not-found items yet.
      if (order.ListingFinishedDate == null || order.NotFoundItemsWereCleanedDate != null)
        return false;

      // A null Items list yields null, which is not equal to false, so it returns false; an empty
      // list, or one with no Pending or FindMore rows, returns true.
      return order.Items?.Any(x => x.Status is InventoryCountItemStatus.Pending or InventoryCountItemStatus.FindMore) == false;
    }
  }
}
