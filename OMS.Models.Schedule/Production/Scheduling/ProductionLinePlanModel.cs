/*
 * Describes one plan on a production line: the production request and ticket, work order and its
 * status, customer, item description, quantity, performer, zone, date, scheduling type, priority,
 * flow type, machine sub-type and extra packing. It is named by NameDto and exposes its performer
 * through IContainsPerformer.
 */
using Newtonsoft.Json;
using OMS.Models.Schedule.Production.Enums;
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Performer;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Schedule.Production.Scheduling;

public class ProductionLinePlanModel : NameDto, IContainsPerformer
{
    public long ProductionRequestId { get; set; }
    public string TicketName { get; set; }

    public long? WorkOrderId { get; set; }
    public string WorkOrderNumber { get; set; }
    public WorkOrderStatus WorkOrderStatus { get; set; }

    public long? CustomerId { get; set; }
    public string CustomerName { get; set; }

    public string Description { get; set; }
    public decimal Qty { get; set; }
    /// <summary>
    /// PlannedQty and PerformerId are kept out of JSON; clients get Qty and the Performer object.
    /// </summary>
    [JsonIgnore]
    public decimal PlannedQty { get; set; }
    [JsonIgnore]
    public long? PerformerId { get; set; }
    public PerformerDto Performer { get; set; }
    public string ZoneName { get; set; }

    public DateTime Date { get; set; }

    public ProductionSchedulingType SchedulingType { get; set; }
    public int Priority { get; set; }

    /// <summary>
    /// The kind of production flow the plan belongs to.
    /// </summary>
    public OMS.Shared.Common.Enums.ProductionFlowType ProductionFlowType { get; set; }

    /// <summary>
    /// The machine sub-type of the plan's line and the extra packing it adds.
    /// </summary>
    public OMS.Models.Shared.Dictionaries.DynamicDictionary.DynamicDictionaryItemDto MachineSubType { get; set; }

    /// <summary>
    /// A plain int, separate from MachineSubType; nothing in this class derives one from the other.
    /// </summary>
    public int AdditionalPacking { get; set; }
}
