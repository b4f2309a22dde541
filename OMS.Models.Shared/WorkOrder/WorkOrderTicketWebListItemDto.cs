using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.WorkOrder.Logs;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.WorkOrder
{
    /// <summary>
    /// A ticket row for web lists. It carries the request and work order, the item and its unit,
    /// the produce, complete and receive quantities, logs, and the sale orders and customers the
    /// ticket serves. UnitOfMeasureId and SaleOrderItemIds are marked JsonIgnore, so the JSON
    /// carries the UnitOfMeasure object and the SaleOrders and Customers lists instead.
    /// </summary>
    public class WorkOrderTicketWebListItemDto : IdModel, IUnitOfMeasured
    {
        public long? RequestId { get; set; }
        public long WorkOrderId { get; set; }
        public string WorkOrderNumber { get; set; }
        public string TicketNumber { get; set; }
        public long ItemId { get; set; }
        public string ItemName { get; set; }
        public string Description { get; set; }
        public WorkOrderTicketStatus Status { get; set; }
        public decimal? ToProduceQty { get; set; }
        public decimal? ToCompleteQty { get; set; }
        public decimal? ReceiveQty { get; set; }
        public long? WorkOrderProductionFlowId { get; set; }
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public decimal? WorkOrderUnitOfMeasureCoef { get; set; }
        public IList<WorkOrderTicketLogDto> Logs { get; set; }
        /// <summary>
        /// These three lists start empty rather than null, so code can add to them on a new
        /// instance without checking for null first.
        /// </summary>
        [JsonIgnore]
        public IList<long> SaleOrderItemIds { get; set; } = new List<long>();
        public IList<NameDto> SaleOrders { get; set; } = new List<NameDto>();
        public IList<NameDto> Customers { get; set; } = new List<NameDto>();
        public bool AllowPrintCompleteLabel { get; set; }
        public string Note { get; set; }
    }
}
