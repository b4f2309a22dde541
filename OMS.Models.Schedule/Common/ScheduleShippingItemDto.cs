/*
 * Shipping schedule item row that can span several ship orders. It holds quantities, statuses and
 * picking flags, and lists of the ship orders, sale orders, customers, locations, packing info,
 * notes and categories involved. As an IUnitOfMeasured, it exposes the unit as a UnitOfMeasureDto
 * while the raw id stays out of JSON. ShipOrder is computed from ShipOrders on every read and is
 * null when that list is null or empty.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Schedule.Common
{
    public class ScheduleShippingItemDto : NameDto, IUnitOfMeasured
    {
        public string Description { get; set; }
        public string ManufacturerPartNumber { get; set; }
        public decimal Qty { get; set; }
        public decimal AvailableQty { get; set; }
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        /// <summary>
        /// The lot the item is picked from; null when it is not lot numbered.
        /// </summary>
        public long? LotId { get; set; }

        /// <summary>
        /// The first of the row's ship orders.
        /// </summary>
        [JsonIgnore]
        public ScheduleShippingItemShipOrderDto ShipOrder => ShipOrders?.FirstOrDefault();

        public IList<NameDto> LinkedOrders { get; set; }
        public IList<NameDto> Customers { get; set; }
        public ShipOrderItemStatus ShipOrderItemStatus { get; set; }
        public SaleOrderItemStatus SaleOrderItemStatus { get; set; }
        public bool CanPick { get; set; }
        public PickedStatus ShipOrderItemPickedStatus { set; get; }

        public IList<ShortLocationDto> Locations { get; set; }

        /// <summary>
        /// Ship order and sale order ids are IList&lt;long?&gt;, so they can hold null entries.
        /// Ship order item ids are plain long values.
        /// </summary>
        public IList<long?> ShipOrderIds { get; set; }
        public IList<ScheduleShippingItemShipOrderDto> ShipOrders { get; set; }
        public IList<long> ShipOrderItemIds { get; set; }
        public IList<long?> SaleOrderIds { get; set; }

        public IList<PackingItemInfo> PackingInfo { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public IList<NameDescriptionDto> Categories { get; set; }
    }
}
