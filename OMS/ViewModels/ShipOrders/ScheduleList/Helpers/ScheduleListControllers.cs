using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Providers;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.EcommerceShippingSchedule.Managers;

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
    /// <summary>
    /// The shipping schedule's bulk actions on ship orders, through the ship order, schedule,
    /// label and print services.
    /// </summary>
    public class ShipOrdersController
    {
        private readonly ShipOrderService _shipOrderService;
        private readonly ShippingScheduleService _shippingScheduleService;
        private readonly CreateLtlLabelManager _createLtlLabelManager;
        private readonly LabelPrintProvider _labelPrintProvider;
        private readonly ShipOrderPrintManager _shipOrderPrintManager;
        private readonly MessageDialog _messageDialog;

        public ShipOrdersController(ShipOrderService shipOrderService, ShippingScheduleService shippingScheduleService,
            CreateLtlLabelManager createLtlLabelManager, LabelPrintProvider labelPrintProvider,
            ShipOrderPrintManager shipOrderPrintManager, MessageDialog messageDialog)
        {
            _shipOrderService = shipOrderService;
            _shippingScheduleService = shippingScheduleService;
            _createLtlLabelManager = createLtlLabelManager;
            _labelPrintProvider = labelPrintProvider;
            _shipOrderPrintManager = shipOrderPrintManager;
            _messageDialog = messageDialog;
        }

        /// <summary>
        /// Merges the ship orders and gives back the schedule rows of the merged orders.
        /// </summary>
        public async Task<IList<ShipOrderScheduleListItemModel>> Merge(IList<long?> shipOrderIds)
        {
            var ids = shipOrderIds.Where(x => x.HasValue).Select(x => x.Value).ToList();
            var mergedIds = await _shipOrderService.MergeShipOrders(ids);
            if (mergedIds.Count == 0)
            {
                return new List<ShipOrderScheduleListItemModel>();
            }

            return await _shippingScheduleService.Search(new ShippingScheduleFilter
            {
                Ids = mergedIds,
                Bucket = ShipOrderSchedulingBucket.All,
                Skip = 0,
                Take = mergedIds.Count
            });
        }

        /// <summary>
        /// Cancels the shipping labels of the rows that have one.
        /// </summary>
        public async Task BulkCancelLabel(IList<ShipOrderScheduleListItemModel> models)
        {
            var ids = models.Where(x => x.HasLabel && x.ShipOrder?.Id != null).Select(x => x.ShipOrder.Id.Value).ToList();
            if (ids.Count == 0)
            {
                return;
            }

            await _createLtlLabelManager.CancelShipmentsAsync(ids);
        }

        /// <summary>
        /// Prints the generic labels of the ship orders.
        /// </summary>
        public async Task BulkPrintGenericLabel(IList<ShippingLabelPrintModel> shipOrders)
        {
            var ids = shipOrders.Select(x => x.ShipOrderId).Distinct().ToList();
            if (ids.Count == 0)
            {
                return;
            }

            await _labelPrintProvider.PrintGenericLabelsByShipOrderIds(ids);
        }

        /// <summary>
        /// Prints the shipping label files of the rows that have one and, unless told not to,
        /// their packing slips.
        /// </summary>
        public async Task PrintLabel(IList<ShipOrderScheduleListItemModel> models, bool doNotPrintPackingSlip)
        {
            var ids = models.Where(x => x.HasLabel && x.ShipOrder?.Id != null).Select(x => x.ShipOrder.Id.Value).ToList();
            if (ids.Count == 0)
            {
                return;
            }

            var shipOrders = await _shipOrderService.List(ids);
            var labelFileIds = shipOrders.Where(x => x.LabelFileId.HasValue).Select(x => x.LabelFileId.Value).ToList();
            if (labelFileIds.Count > 0)
            {
                await _shipOrderPrintManager.PrintExternalReport(null, labelFileIds);
            }

            if (!doNotPrintPackingSlip)
            {
                await _shipOrderPrintManager.PrintReport(null, ids);
            }
        }

        /// <summary>
        /// Sends the shipped notice of the ship orders again. The server sends the notice to the
        /// recipients the orders name; messageNeedsToSendToCustomer false keeps it internal, so it
        /// is sent only for orders that are not customer (sale order) orders.
        /// </summary>
        public async Task ResendShippedMessage(IList<NameDto> shipOrders, IList<BusinessObjectType> sourceTypes, bool messageNeedsToSendToCustomer)
        {
            var ids = shipOrders
                .Select((shipOrder, index) => (shipOrder, type: index < sourceTypes.Count ? sourceTypes[index] : BusinessObjectType.ShipOrder))
                .Where(x => x.shipOrder?.Id != null && (messageNeedsToSendToCustomer || x.type != BusinessObjectType.SaleOrder))
                .Select(x => x.shipOrder.Id.Value)
                .Distinct()
                .ToList();
            if (ids.Count == 0)
            {
                return;
            }

            await _shipOrderService.ResendShippedMessage(ids);
        }
    }

    /// <summary>
    /// Takes the reservations of order rows back.
    /// </summary>
    public class ReserveOrderItemsController
    {
        private readonly ShipOrderService _shipOrderService;
        private readonly MessageDialog _messageDialog;

        public ReserveOrderItemsController(ShipOrderService shipOrderService, MessageDialog messageDialog)
        {
            _shipOrderService = shipOrderService;
            _messageDialog = messageDialog;
        }

        /// <summary>
        /// Un-reserves the ship orders of the rows; orders the server could not un-reserve are
        /// listed to the user.
        /// </summary>
        public async Task UnReserve<T>(IList<T> models) where T : ShipOrderScheduleListItemModel
        {
            var ids = models.Where(x => x.ShipOrder?.Id != null).Select(x => x.ShipOrder.Id.Value).Distinct().ToList();
            if (ids.Count == 0)
            {
                return;
            }

            var results = await _shipOrderService.UnReserveOrders(ids);
            var notUnReserved = results.Where(x => !x.UnReserved).Select(x => x.Number).ToList();
            if (notUnReserved.Count > 0)
            {
                _messageDialog.Show($"Not un-reserved: {string.Join(", ", notUnReserved)}", MessageType.Warning);
            }
        }
    }

    /// <summary>
    /// Creates documents from order rows: the invoices of ship orders.
    /// </summary>
    public class DocumentCreatorController
    {
        private readonly InvoiceService _invoiceService;

        public DocumentCreatorController(InvoiceService invoiceService)
        {
            _invoiceService = invoiceService;
        }

        /// <summary>
        /// Creates the invoices of the ship orders given; each created invoice comes back with the
        /// ship order (pick) it was made from.
        /// </summary>
        public async Task<List<SourceInvoiceCreationResult>> CreateInvoice(IList<ShipOrderSaleOrderSource> sources)
        {
            var ids = sources.Where(x => x.SaleOrderPickId.HasValue).Select(x => x.SaleOrderPickId.Value).Distinct().ToList();
            if (ids.Count == 0)
            {
                return new List<SourceInvoiceCreationResult>();
            }

            var invoices = await _invoiceService.CreateInvoicesByShipOrders(ids);
            return sources.Where(x => x.SaleOrderPickId.HasValue)
                .Select(x => new SourceInvoiceCreationResult
                {
                    SaleOrderPick = new NameDto { Id = x.SaleOrderPickId, Name = x.ShipOrderNumber, BusinessObjectType = BusinessObjectType.ShipOrder },
                    Invoice = invoices
                })
                .ToList();
        }
    }

    /// <summary>
    /// A schedule row read as the sale order source of a ship order (the ship order it ships as
    /// the "sale order pick").
    /// </summary>
    public class ShipOrderSaleOrderSource
    {
        public long? SaleOrderId { get; set; }

        public long? SaleOrderPickId { get; set; }

        public string ShipOrderNumber { get; set; }
    }

    /// <summary>
    /// An invoice created from a ship order: the ship order and the invoices made.
    /// </summary>
    public class SourceInvoiceCreationResult
    {
        public NameDto SaleOrderPick { get; set; }

        public IList<NameDto> Invoice { get; set; } = new List<NameDto>();
    }

    /// <summary>
    /// A ship order whose generic label is printed, with what decides how it prints.
    /// </summary>
    public class ShippingLabelPrintModel
    {
        public long ShipOrderId { get; set; }

        public string ShippingLabelType { get; set; }

        public bool IsDoNotPrintPackingSlip { get; set; }

        public ShipOrderStatus ShipOrderStatus { get; set; }
    }

    /// <summary>
    /// A ship order row with the facility (warehouse) its reservation is made in.
    /// </summary>
    public class ReservationSourceWithOriginFacilityModel
    {
        public ShipOrderScheduleListItemModel Source { get; set; }

        public long? OriginFacilityId { get; set; }
    }

    /// <summary>
    /// Ship orders to send the shipped notice of again.
    /// </summary>
    public class ResendShippedMessageInputModel
    {
        public IList<ShipOrderScheduleListItemModel> ShipOrderModels { get; set; } = new List<ShipOrderScheduleListItemModel>();
    }

    /// <summary>
    /// Which orders the shipped notice is sent again for, after their serial numbers were
    /// checked: all of them, or only those whose serial numbers are complete.
    /// </summary>
    public class CheckItemSerialsResultModel
    {
        public IList<ShipOrderScheduleListItemModel> ShipOrderModels { get; set; } = new List<ShipOrderScheduleListItemModel>();

        public IList<ShipOrderScheduleListItemModel> OrdersWithCompleteSerials { get; set; } = new List<ShipOrderScheduleListItemModel>();

        public bool OnlyOrdersWithCompleteSerials { get; set; }
    }

    /// <summary>
    /// The answer of a confirmation step: whether it was confirmed or skipped, and whether the
    /// next step should be cancelled.
    /// </summary>
    public class ConfirmationResult
    {
        public bool Confirmed { get; set; }

        public bool Result => Confirmed;

        public bool Skipped { get; set; }

        public bool CancelNextAction { get; set; }
    }

    /// <summary>
    /// A value handed back by a confirmation step, with that step's answer (null when nothing
    /// was asked). It reads as the value it carries.
    /// </summary>
    public class ModelWithValidationResult<T>
    {
        public T Model { get; set; }

        public ConfirmationResult ModelWithConfirmationResult { get; set; }

        public static implicit operator T(ModelWithValidationResult<T> result) => result == null ? default : result.Model;
    }

    /// <summary>
    /// The view-parameter key under which a screen records that its generic confirmation was
    /// accepted, so later steps do not ask again.
    /// </summary>
    public static class GenericConfirmMessagePanelValidationKey
    {
        public const string ParameterName = "GenericConfirmMessagePanelValidation";
    }

    /// <summary>
    /// The confirmation steps of a screen: handlers kept by key (steps already confirmed, fired
    /// again instead of asking) and handlers of input (asked with a value, answering with a
    /// result). An input nobody handles gives back null.
    /// </summary>
    public class ConfirmationHost
    {
        private readonly Dictionary<string, Action> _keyed = new Dictionary<string, Action>();
        private readonly Dictionary<(Type, Type), Func<object, Task<object>>> _inputs = new Dictionary<(Type, Type), Func<object, Task<object>>>();

        public void Register(string key, Action handler) => _keyed[key] = handler;

        public void RegisterInput<TInput, TResult>(Func<TInput, Task<TResult>> handler)
        {
            _inputs[(typeof(TInput), typeof(TResult))] = async input => await handler((TInput)input);
        }

        public bool ExistsAndContainsKey(string key) => _keyed.ContainsKey(key);

        public void Fire(string key)
        {
            if (_keyed.TryGetValue(key, out var handler))
            {
                handler();
            }
        }

        public Task<TResult> FireInputWithParameter<TInput, TResult>(TInput input) => Fire<TInput, TResult>(input);

        public async Task<TResult> Fire<TInput, TResult>(TInput input)
        {
            if (!_inputs.TryGetValue((typeof(TInput), typeof(TResult)), out var handler))
            {
                return default;
            }

            return (TResult)await handler(input);
        }
    }

    /// <summary>
    /// Hands a bulk ship of ship orders to the bulk ship screen.
    /// </summary>
    public static class BulkShipOrdersEventHost
    {
        public static Task Fire(BulkShipOrdersEventModel model)
        {
            var viewParams = DependencyLocatorBase.DependencyContainer.Resolve<MireDex.Client.Utils.ViewParams>();
            viewParams["InputModel"] = model.ShipOrderIds;
            viewParams["Warehouses"] = model.OriginFacilityIds;
            DependencyLocatorBase.Resolve<OMS.Navigation.NavigationExplorer>().BulkShipShipOrdersDialog();
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// The ship orders of a bulk ship and the facilities (warehouses) they ship from.
    /// </summary>
    public class BulkShipOrdersEventModel
    {
        public BulkShipOrdersEventModel(IList<long> shipOrderIds, IList<long> originFacilityIds)
        {
            ShipOrderIds = shipOrderIds;
            OriginFacilityIds = originFacilityIds;
        }

        public IList<long> ShipOrderIds { get; }

        public IList<long> OriginFacilityIds { get; }
    }

    /// <summary>
    /// The last answer the list loaded, kept to work on (filter, export) without loading again.
    /// </summary>
    public class ListResponseCache<T>
    {
        public IEnumerable<T> Data { get; set; } = Enumerable.Empty<T>();

        public void Update(Action<ListResponseCache<T>> update) => update(this);
    }

    /// <summary>
    /// Application settings the shipping schedule reads from the program's configuration
    /// (appSettings).
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// The id of the Web API's service account ("WebApiUserId"); null when it is not set.
        /// </summary>
        public static long? WebApiUserId =>
            long.TryParse(ConfigurationManager.AppSettings["WebApiUserId"], out var id) ? id : null;
    }

    /// <summary>
    /// The tenants the program runs for with their own shipping rules, by the "Tenant" setting
    /// of the program's configuration.
    /// </summary>
    public static class TenantResources
    {
        private static string Tenant => ConfigurationManager.AppSettings["Tenant"] ?? string.Empty;

        private static bool Is(string tenant) => string.Equals(Tenant, tenant, StringComparison.OrdinalIgnoreCase);

        public static bool IsZalreza => Is("Zalreza");

        public static bool IsPZ => Is("PZ");

        public static bool IsMelvoRa => Is("MelvoRa");

        public static bool IsRaltaRo => Is("RaltaRo");

        public static bool IsValdeVik => Is("ValdeVik");
    }
}

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
    /// <summary>
    /// Refreshes the schedule after rows changed on the server: the list is reloaded (its rows
    /// come back with the list), and ship order statuses are recomputed.
    /// </summary>
    public class ScheduleRefreshDataService
    {
        private readonly System.Func<System.Threading.Tasks.Task> _reload;
        private readonly OMS.Schedule.Shipping.Services.ShippingScheduleService _shippingScheduleService;

        public ScheduleRefreshDataService(System.Func<System.Threading.Tasks.Task> reload, OMS.Schedule.Shipping.Services.ShippingScheduleService shippingScheduleService)
        {
            _reload = reload;
            _shippingScheduleService = shippingScheduleService;
        }

        /// <summary>
        /// Reloads the list when any row key (an id as bytes) was given.
        /// </summary>
        public void RefreshData(System.Collections.Generic.IList<byte[]> rowKeys)
        {
            if (rowKeys == null || rowKeys.Count == 0)
            {
                return;
            }

            _ = _reload();
        }

        public async System.Threading.Tasks.Task UpdateStatuses(System.Collections.Generic.IList<long> shipOrderIds)
        {
            if (shipOrderIds.Count == 0)
            {
                return;
            }

            await _shippingScheduleService.UpdateStatuses(shipOrderIds);
        }
    }
}
