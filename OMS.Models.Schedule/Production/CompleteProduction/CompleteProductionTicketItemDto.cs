/*
 * Describes one production ticket to complete: its work order, ticket and flow names, the item,
 * ticket, scheduled, completed and received quantities, date, performer, priority, status, logs,
 * sale orders and customers.
 */
using OMS.Models.Shared.Dictionaries;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.WorkOrder.Logs;
using OMS.Models.Shared.Performer;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Schedule.Production.CompleteProduction
{
    public class CompleteProductionTicketItemDto : BaseDto, IContainsPerformer
    {
        public long? RequestId { get; set; }
        public long WorkOrderId { get; set; }
        public string WorkOrderNumber { get; set; }
        public string TicketNumber { get; set; }
        public string TicketFlowName { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public decimal TicketQty { get; set; }

        public decimal ScheduleQty { get; set; }
        public decimal CompletedQty { get; set; }
        public decimal? ReceiveQty { get; set; }
        public DateTime Date { get; set; }

        /// <summary>
        /// Left out of JSON; clients get the Performer object instead.
        /// </summary>
        [JsonIgnore]
        public long? PerformerId { get; set; }
        public PerformerDto Performer { get; set; }

        /// <summary>
        /// Computed on each read from Customers: names A and B give "A; B", while a null or empty
        /// list gives an empty string. It has no setter.
        /// </summary>
        public string CustomerName
        {
            get
            {
                if (Customers is { Count: > 0 })
                {
                    return String.Join("; ", Customers.Select(x => x.Name));
                }

                return String.Empty;
            }
        }

        public int Priority { get; set; }

        public WorkOrderTicketStatus Status { get; set; }

        public IList<WorkOrderTicketLogDto> Logs { get; set; } = new List<WorkOrderTicketLogDto>();

        public bool LastProductionFlowTicket { get; set; }

        /// <summary>
        /// Starts as true, so a ticket needs receiving unless a caller sets this to false.
        /// </summary>
        public bool NeedReceive { get; set; } = true;

        public long SchedulingId { get; set; }

        public IList<NameDto> SaleOrders { get; set; } = new List<NameDto>();
        public IList<NameDto> Customers { get; set; } = new List<NameDto>();
    }
}
