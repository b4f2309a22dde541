/*
 * Carries one production line scheduling entry: work order, item, ordered and scheduled
 * quantities, priority, performer, schedule date, tags, descriptions and the customers and sale
 * orders it serves.
 */
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Performer;
using System;
using System.Collections.Generic;

namespace OMS.Domain.Models.Schedule.Production
{
    public class ProductionLineSchedulingInfoModel : BaseDto
    {
        public long? WorkOrderId { get; set; }
        public string WorkOrderNumber { get; set; }
        public string ItemName { set; get; }
        public string ItemDescription { get; set; }
        public decimal? OrderedQty { get; set; }
        /// <summary>
        /// The collection properties start as empty lists, so a new instance can be read or
        /// appended to without null checks unless a caller sets one to null.
        /// </summary>
        public IList<NameDto> Customers { get; set; } = new List<NameDto>();
        public IList<NameDto> SaleOrders { get; set; } = new List<NameDto>();
        /// <summary>
        /// Computed on each read; it also returns false when SaleOrders has been set to null,
        /// instead of failing.
        /// </summary>
        public bool HasLinkedSaleOrders => SaleOrders != null && SaleOrders.Count > 0;
        public IList<long> SaleOrderItemIds { get; set; } = new List<long>();
        public PerformerDto Performer { get; set; }
        public int? Priority { get; set; }
        public decimal? Qty { get; set; }
        public DateTime? ScheduleDate { get; set; }
        public IList<TagModel> Tags { get; set; } = new List<TagModel>();
        public IList<OrderDescriptionModel> Descriptions { get; set; } = new List<OrderDescriptionModel>();

        // Read by the production line scheduling: the machine sub-type of the line, whether it is
        // the packing stage and the extra packing it adds.
        public OMS.Models.Shared.Dictionaries.DynamicDictionary.DynamicDictionaryItemDto MachineSubType { get; set; }
        public bool NeedPackaging { get; set; }
        public int AdditionalPacking { get; set; }
    }
}
