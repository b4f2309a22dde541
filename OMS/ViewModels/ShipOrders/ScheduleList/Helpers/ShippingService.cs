using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Orders.ShipOrder;

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
    /// <summary>
    /// The shipping schedule's splits of scheduled orders into pick orders and its re-sync steps,
    /// through the ship order service, with the run's progress reported as it goes.
    /// </summary>
    public class ShippingService
    {
        private readonly ShipOrderService _shipOrderService;

        public ShippingService(ShipOrderService shipOrderService)
        {
            _shipOrderService = shipOrderService;
        }

        public Task<ShipOrderDeliverySplitDto> SplitScheduledOrders(List<long> saleOrderIds, List<long> shipOrderIds,
            WarehouseDto warehouse, DriverListDto driver, bool groupByShipOrder = true)
        {
            return _shipOrderService.SplitScheduledOrders(saleOrderIds, shipOrderIds, warehouse?.Id, driver?.Id, groupByShipOrder);
        }

        public Task<IList<SplitSavedOrderDto>> SplitSave(IList<SplitScheduledOrderDto> orders, long? warehouseId, long? driverId,
            bool deletePickOrders = false, IList<NameDto> selectedShipOrders = null)
        {
            return _shipOrderService.SplitSave(new SplitSaveContract
            {
                Orders = orders,
                WarehouseId = warehouseId,
                DriverId = driverId,
                DeleteExistingPickOrders = deletePickOrders,
                SelectedShipOrders = selectedShipOrders
            });
        }

        public Task<bool> SyncPackList(string orderNumber) => _shipOrderService.SyncPackList(orderNumber);

        /// <summary>
        /// Reports the next step of a re-sync run with its message.
        /// </summary>
        public Task AsyncUpdateSyncProgress(ProgressState progress, string message)
        {
            progress?.Step(message);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Prints the schedule's documents after bulk runs. This version's delivery note is the
    /// packing slip, so the delivery notes are the packing slips printed (and saved as PDF where
    /// the packing slip printer is a PDF printer).
    /// </summary>
    public class PrintPreviewHelper
    {
        private readonly ShipOrderPrintManager _shipOrderPrintManager;

        public PrintPreviewHelper(ShipOrderPrintManager shipOrderPrintManager)
        {
            _shipOrderPrintManager = shipOrderPrintManager;
        }

        /// <summary>
        /// Prints the documents of the objects: the packing slips of ship orders.
        /// </summary>
        public async Task Print(IEnumerable<long> ids, OMS.Shared.Common.Enums.BusinessObjectType type)
        {
            var list = new List<long>(ids);
            if (list.Count == 0 || type != OMS.Shared.Common.Enums.BusinessObjectType.ShipOrder)
            {
                return;
            }

            await _shipOrderPrintManager.PrintReport(null, list);
        }

        public Task PrintInTranzitAndSaveDeliveryNotePdf(IList<long> shipOrderIds) => Print(shipOrderIds, OMS.Shared.Common.Enums.BusinessObjectType.ShipOrder);

        public Task SaveForPrintAndDeliveryNotePdf(IList<long> shipOrderIds) => Print(shipOrderIds, OMS.Shared.Common.Enums.BusinessObjectType.ShipOrder);
    }

    /// <summary>
    /// Turns a schedule row into the reference the server acts on.
    /// </summary>
    public static class ViewModelReferenceEntityExtension
    {
        public static ShipOrderReferenceModel ConvertToSmallModel(OMS.Models.Schedule.Shipping.ShipOrderScheduleListItemModel item)
        {
            return new ShipOrderReferenceModel
            {
                Id = item.Id,
                ShipOrderId = item.ShipOrder?.Id,
                SourceOrderId = item.SourceOrder?.Id,
                SourceOrderType = item.SourceOrderType,
                CustomerId = item.Customer?.Id,
                WarehouseId = item.WarehouseId
            };
        }
    }

    /// <summary>
    /// What saving a schedule row does by default.
    /// </summary>
    public enum ViewModelConvertDefaultOperations
    {
        /// <summary>
        /// The row's ship order is created in the shipping module (from its source order).
        /// </summary>
        SaveShipOrderInModule = 0,
    }

    /// <summary>
    /// Product settings of the tenant the program runs for, from the program's configuration.
    /// </summary>
    public static class TenantSettings
    {
        public static TenantProductSettings ProductSettings { get; } = new TenantProductSettings();
    }

    public class TenantProductSettings
    {
        /// <summary>
        /// The "HideAndRenameBulkPickButton" setting: the bulk pick button is hidden and bulk ship
        /// picks orders with nothing left to pick itself.
        /// </summary>
        public bool HideAndRenameBulkPickButton =>
            bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["HideAndRenameBulkPickButton"], out var value) && value;
    }

    /// <summary>
    /// Lists of values the schedule's bulk actions check against.
    /// </summary>
    public class ListParameterAggregator
    {
        /// <summary>
        /// The statuses in which a ship order cannot be deleted from the schedule as it is (it has
        /// left, or is leaving, the warehouse).
        /// </summary>
        public IList<OMS.Shared.Common.Enums.ShipOrders.ShipOrderStatus> GrantShippingDeleteUnavailabilityOrders { get; } =
            new List<OMS.Shared.Common.Enums.ShipOrders.ShipOrderStatus>
            {
                OMS.Shared.Common.Enums.ShipOrders.ShipOrderStatus.Shipped,
                OMS.Shared.Common.Enums.ShipOrders.ShipOrderStatus.InTransit,
                OMS.Shared.Common.Enums.ShipOrders.ShipOrderStatus.Completed,
                OMS.Shared.Common.Enums.ShipOrders.ShipOrderStatus.Invoiced,
            };
    }

    /// <summary>
    /// A row kept selected by its id, short name and type.
    /// </summary>
    public class ListEntityModel
    {
        public ListEntityModel(long? id, string shortName, OMS.Shared.Common.Enums.BusinessObjectType? type)
        {
            Id = id;
            ShortName = shortName;
            Type = type;
        }

        public long? Id { get; }

        public string ShortName { get; }

        public OMS.Shared.Common.Enums.BusinessObjectType? Type { get; }
    }

    /// <summary>
    /// Closes the editors of orders that a bulk shipping run opened (printed).
    /// </summary>
    public static class ShippingHoldOpenOrderCloseHelper
    {
        public static Task CloseRecentlyOpenedOrdersAsync(IList<long> shipOrderIds)
        {
            if (shipOrderIds == null || shipOrderIds.Count == 0)
            {
                return Task.CompletedTask;
            }

            var navigationManager = OMS.ViewModels.Core.Locators.DependencyLocatorBase.Resolve<OMS.ViewModels.Core.Navigation.NavigationManager>();
            foreach (var viewModel in navigationManager.GetOpenViewModels())
            {
                if (viewModel is OMS.ViewModels.ShipOrders.Edit.ShipOrderViewModel editor && editor.Id.HasValue && shipOrderIds.Contains(editor.Id.Value))
                {
                    navigationManager.CloseOwnerByViewModel(editor);
                }
            }

            return Task.CompletedTask;
        }
    }
}
