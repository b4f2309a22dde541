/*
 * Describes one production-line scheduling entry: an optional work order and request, the item,
 * ordered and scheduled quantities, customers and sale orders, the assigned performer, tags,
 * descriptions, priority and schedule date.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Performer;
using OMS.Models.Shared.Tags;

namespace OMS.Models.Schedule.Common
{
    public class ProductionLineSchedulingInfoDto : BaseDto
    {
        public long? WorkOrderId { get; set; }
        public string WorkOrderNumber { get; set; }

        public long? RequestId { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }

        public decimal? OrderedQty { get; set; }

        /// <summary>
        /// The list properties start as empty lists, so readers can enumerate them without a null
        /// check unless a caller sets them to null.
        /// </summary>
        public IList<NameDto> Customers { get; set; } = new List<NameDto>();
        public IList<NameDto> SaleOrders { get; set; } = new List<NameDto>();
        public IList<long> SaleOrderItemIds { get; set; } = new List<long>();

        public PerformerDto Performer { get; set; }
        public IList<OrderTagDto> Tags { get; set; } = new List<OrderTagDto>();
        public IList<OrderDescriptionDto> Descriptions { get; set; } = new List<OrderDescriptionDto>();
        public int? Priority { get; set; }
        public decimal? Qty { get; set; }
        public DateTime? ScheduleDate { get; set; }
    }
}
