/*
 * Flat form of a shipping schedule item. Unlike ScheduleShippingItemDto, it holds single ids and
 * names for one ship order, source order, customer, location, warehouse and route instead of
 * lists. It implements ICategoryRelation and exposes UnitOfMeasureId to JSON without a unit
 * object.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using System.Collections.Generic;

namespace OMS.Models.Schedule.Common
{
    public class ScheduleShippingItemInternalDto: NameDto, ICategoryRelation
    {
        public long? ItemId { get; set; }
        public long? SaleOrderItemId { get; set; }
        public string Description { get; set; }
        public string ManufacturerPartNumber { get; set; }
        public decimal Qty { get; set; }
        public long? UnitOfMeasureId { get; set; }

        public long? ShipOrderId { get; set; }
        public string ShipOrderNumber { get; set; }
        /// <summary>
        /// The source order id is read together with SourceOrderType, which names the kind of
        /// business object it points to.
        /// </summary>
        public long? SourceOrderId { get; set; }
        public string SourceOrderNumber { get; set; }
        public BusinessObjectType SourceOrderType { get; set; }
        public long? CustomerId { get; set; }
        public string CustomerName { get; set; }
        public ShipOrderItemStatus ShipOrderItemStatus { get; set; }
        public SaleOrderItemStatus SaleOrderItemStatus { get; set; }

        public long? LocationId { get; set; }
        public string LocationName { get; set; }
        /// <summary>
        /// LocationQty is nullable and separate from Qty, so a row without a location can leave it
        /// null.
        /// </summary>
        public decimal? LocationQty { get; set; }
       
        public long? WarehouseId { get; set; }
        public string WarehouseName { get; set; }

        public long? RouteId { get; set; }
        public string RouteNumber { get; set; }
        /// <summary>
        /// The stop is a nullable decimal rather than an integer.
        /// </summary>
        public decimal? RouteStop { get; set; }

        public PickedStatus ShipOrderItemPickedStatus { get; set; }
        public bool CanPick { get; set; }
        public IList<PackingItemInfo> PackingInfo { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        /// <summary>
        /// Categories is a concrete List, unlike the other collections in this class, which are
        /// IList.
        /// </summary>
        public List<NameDescriptionDto> Categories { get; set; }
    }
}
