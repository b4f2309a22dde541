using OMS.Domain.Models.SaleOrders;
using OMS.Managers.Core;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.ViewModels.SaleOrder.PointOfSale;

namespace OMS.ViewModels.SaleOrder.Edit.Commands.Init.PointOfSale
{
    /// <summary>
    /// Holds the sale order service used when reloading an existing point-of-sale order.
    /// </summary>
    public class InitExistingPointOfSaleCommand : AsyncCommandBase<PointOfSaleViewModel, bool>
    {
        private readonly SaleOrderService _saleOrderService;
        private readonly WarehouseService _warehouseService;
        private readonly ItemService _itemService;

        public InitExistingPointOfSaleCommand(SaleOrderService saleOrderService, WarehouseService warehouseService, ItemService itemService)
        {
            _saleOrderService = saleOrderService;
            _warehouseService = warehouseService;
            _itemService = itemService;
        }

        /// <summary>
        /// Readies an order taken off hold for the screen: it takes the customer it was held for,
        /// when known, and the preset now selected. The pickup localization is the store's and
        /// is not copied onto the order.
        /// </summary>
        public Task<SaleOrderModel> PrepareModel(SaleOrderModel model, CustomerShortDto customer, PointOfSaleViewModel viewModel, uint? preset, WarehousePickupLocalization pickupLocalization)
        {
            if (customer != null)
            {
                model.Customer = customer;
            }

            model.PresetId = preset;
            return Task.FromResult(model);
        }

        /// <summary>
        /// Puts the order on the point-of-sale screen: the order with its store (loaded by id when
        /// none is given), a line for each of its items, then the items asked for by id, each added
        /// as a new line. The pickup localization is the store's and is not shown on the order.
        /// </summary>
        public async Task<bool> DoInternal(PointOfSaleViewModel viewModel, long warehouseId, WarehouseDto warehouse, SaleOrderModel model, WarehousePickupLocalization pickupLocalization, params long?[] requestedItemIds)
        {
            model.WarehouseId ??= warehouseId;
            model.Warehouse ??= warehouse ?? await _warehouseService.Get(warehouseId);
            viewModel.Model = model;

            var lines = new List<PointOfSaleItemViewModel>();
            foreach (var orderItem in model.OrderItems ?? new List<SaleOrderItemModel>())
            {
                var line = viewModel.AddNewEmptyOrderItem(false);
                line.Model = orderItem;
                lines.Add(line);
            }

            viewModel.OrderItems = new ObservableRangeCollection<PointOfSaleItemViewModel>(lines);

            var itemIds = requestedItemIds?.Where(x => x.HasValue).Select(x => x!.Value).ToList() ?? new List<long>();
            if (itemIds.Count > 0)
            {
                var sellingItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
                {
                    Ids = itemIds,
                    UomType = UnitOfMeasureBusinessObjectType.PointOfSale,
                    CustomerId = model.Customer?.Id,
                    WarehouseId = model.Warehouse?.Id
                });

                foreach (var sellingItem in sellingItems)
                {
                    await viewModel.SelectItem(sellingItem);
                }
            }

            viewModel.CalculateTotalAmount();
            return true;
        }
    }
}
