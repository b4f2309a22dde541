/*
 * Lists the inventory transactions of one item, 100 per page, optionally narrowed by warehouse,
 * unit of measure and an in-stock-only switch. The item, warehouse and unit ids come from an
 * InventoryHistoryFilter passed as the "InputParameter" view parameter and are copied into Filter
 * both when it is initialised and before each search. Each loaded page is wrapped in row view
 * models; rows added by container load or request orders then receive SLT order names from one
 * bulk call to the container load order service. Nine columns are registered with the column
 * selector under the "InventoryTransactionHistory" key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using MireDex.Common.Extensions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Item;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Item.InventoryTransactionHistory {
  public class InventoryTransactionHistoryListViewModel : ListViewModel<InventoryTransactionHistoryItemDto,
    InventoryHistoryFilter, InventoryTransactionHistoryListItemViewModel> {
    private bool _onlyInStock;
    private readonly ContainerLoadOrderService _containerLoadOrderService;

    public InventoryTransactionHistoryListViewModel(ViewParams viewParams, ItemService service,
      ContainerLoadOrderService containerLoadOrderService,
      NavigationManager navigationManager, Utils.Helpers.Messenger.Messenger messenger,
      ColumnSelectorViewModel columnSelector)
      : base(viewParams, service,
        navigationManager, messenger) {
      _containerLoadOrderService = containerLoadOrderService;
      ColumnSelector = columnSelector;
    }

    public long ItemId { get; set; }
    public long? WarehouseId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    protected override long Take => 100;

    public override string NoItemsMessage => OMS.Resources.Dictionary.l_transactionsNotFound;

    protected override void InitViewParamsInternal() {
      base.InitViewParamsInternal();

      // Without the parameter, ItemId keeps its default of 0 and the warehouse and unit ids stay
      // null.
      if (ViewParams.HasValue<InventoryHistoryFilter>("InputParameter")) {
        var filter = ViewParams.Get<InventoryHistoryFilter>("InputParameter");
        ItemId = filter.ItemId;
        WarehouseId = filter.WarehouseId;
        UnitOfMeasureId = filter.UnitOfMeasureId;
      }
    }

    /// <summary>
    /// SetProperty raises the change notification; the value reaches Filter only when
    /// ApplySearchParams runs for the next search.
    /// </summary>
    public bool OnlyInStock { get => _onlyInStock; set => SetProperty(ref _onlyInStock, value); }

    protected override async Task ActionAfterLoad(bool concat,
      IEnumerable<InventoryTransactionHistoryListItemViewModel> concatItems) {
      // If concatItems were a lazy projection, enumerating it twice could yield different
      // instances; one array keeps the base step and UpdateSltAsync working on the same rows, and
      // an array passed in is reused without copying.
      var items = concatItems as InventoryTransactionHistoryListItemViewModel[] ?? concatItems.ToArray();
      await base.ActionAfterLoad(concat, items);
      // Runs after the base step and only over the rows of this load, so earlier pages are not
      // queried again.
      await UpdateSltAsync(items);
    }

    protected override IEnumerable<InventoryTransactionHistoryListItemViewModel> MapSearchResultToItems(
      IEnumerable<InventoryTransactionHistoryItemDto> items) {
      // Built eagerly, so the returned rows are fixed instances rather than a deferred projection.
      var list = new List<InventoryTransactionHistoryListItemViewModel>();
      foreach (var item in items) {
        var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<InventoryTransactionHistoryListItemViewModel>();

        viewModel.Model = item;
        list.Add(viewModel);
      }

      return list;
    }

    protected override void InitFilterParams() {
      base.InitFilterParams();
      // The same ids are copied again in ApplySearchParams; only that step also sets OnlyInStock.
      Filter.ItemId = ItemId;
      Filter.UnitOfMeasureId = UnitOfMeasureId;
      Filter.WarehouseId = WarehouseId;
    }

    /// <summary>
    /// Each column is a freshly resolved selector item mapped by name, some by literal and some by
    /// DTO property name; the result is whatever ColumnSelector.Init returns for this list's key.
    /// </summary>
    protected override async Task<bool> InitColumnPicker() {
      var items = new List<ColumnSelectorItemViewModel>();
      var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      item.Map("Source");
      items.Add(item);

      item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      item.Map("AssignedTo");
      items.Add(item);

      item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      item.Map(nameof(InventoryTransactionHistoryItemDto.Qty));
      items.Add(item);

      item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      item.Map("Allocated");
      items.Add(item);

      item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      item.Map("Returned");
      items.Add(item);

      item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      item.Map("Shipped");
      items.Add(item);

      item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      item.Map("Inventory location");
      items.Add(item);

      item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      item.Map("Type");
      items.Add(item);

      item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
      item.Map(nameof(InventoryTransactionHistoryItemDto.Date));
      items.Add(item);

      return await ColumnSelector.Init(items, "InventoryTransactionHistory");
    }

    protected override void ApplySearchParams() {
      base.ApplySearchParams();
      Filter.ItemId = ItemId;
      Filter.UnitOfMeasureId = UnitOfMeasureId;
      Filter.WarehouseId = WarehouseId;
      Filter.OnlyInStock = OnlyInStock;
    }

    private async Task UpdateSltAsync(IEnumerable<InventoryTransactionHistoryListItemViewModel> items) {
      // Keeps only rows added by container load or request orders and turns each into an order id,
      // item id and business object type triple; DistinctBy drops repeated triples, so three rows
      // from request order 7 for the same item become one request entry.
      var inventoryItemsByOrder = items
        .Where(x => x.AddedByType.IsIn(InventoryAddedByType.ContainerLoad, InventoryAddedByType.RequestOrder))
        .Select(x => new ItemOrderTypeModel {
          Id = x.AddedById,
          ItemId = x.ItemId,
          Type = x.AddedByType.ToBusinessObjectType()
        })
        .DistinctBy(m => new { m.Id, m.ItemId, m.Type })
        .ToList();
      // The bulk result is grouped into pairs keyed by RequestOrderId, each value being the
      // entries cast to NameDto.
      var ormByOrder = (await _containerLoadOrderService.LoadSLTNumbersByOrderBulk(inventoryItemsByOrder))
        .MakePairs(x => x.RequestOrderId, x => (NameDto)x);

      foreach (var sltValuePair in ormByOrder) {
        // Matches on AddedById alone, so every newly loaded row with that id is updated.
        foreach (var containerLoadOrderInventoryItem in items.Where(x => x.AddedById == sltValuePair.Key)) {
          // Rows whose AddedById has no matching key keep their current SltOrders, which is the
          // empty list for new rows.
          containerLoadOrderInventoryItem.SltOrders = sltValuePair.Value;
        }
      }
    }
  }
}
