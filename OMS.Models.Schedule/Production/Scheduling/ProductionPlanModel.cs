/*
 * Describes one production plan for a single production request: order, customer, description,
 * quantity, performer, zone, date and scheduling type, named by NameDto.
 */
using Newtonsoft.Json;
using OMS.Models.Schedule.Production.Enums;
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Performer;

namespace OMS.Models.Schedule.Production.Scheduling;

public class ProductionPlanModel : NameDto, IContainsPerformer
{
    public long ProductionRequestId { get; set; }
    /// <summary>
    /// OrderId, CustomerId, PlannedQty and PerformerId are left out of JSON, so clients get only
    /// OrderNumber, CustomerName, Qty and Performer.
    /// </summary>
    [JsonIgnore]
    public long? OrderId { get; set; }
    public string OrderNumber { get; set; }

    [JsonIgnore]
    public long? CustomerId { get; set; }
    public string CustomerName { get; set; }

    public string Description { get; set; }
    public decimal Qty { get; set; }
    [JsonIgnore]
    public decimal PlannedQty { get; set; }
    [JsonIgnore]
    public long? PerformerId { get; set; }
    public PerformerDto Performer { get; set; }
    public string ZoneName { get; set; }

    public DateTime Date { get; set; }

    public ProductionSchedulingType SchedulingType { get; set; }
}
